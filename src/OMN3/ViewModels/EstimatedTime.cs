using System.Runtime.CompilerServices;
using TelreTra.DataObject;

namespace OMN3.ViewModels
{
    public partial class EstimatedTime
    {
        public bool Dirty
        {
            get => _dirty;
            set => SetValue(value, ref _dirty);
        }

        public string Id
        {
            get => _id;
            set => SetValue(value, ref _id);
        }

        /// <summary>
        /// Name skips SetValue, so changing it raises no change notification.
        /// </summary>
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Speed, Ascent and Descent are the rates used to estimate times. Each change goes through
        /// SetValue, so it can be observed.
        /// </summary>
        public double Speed
        {
            get => _speed;
            set => SetValue(value, ref _speed);
        }

        public double Ascent
        {
            get => _ascent;
            set => SetValue(value, ref _ascent);
        }

        public double Descent
        {
            get => _descent;
            set => SetValue(value, ref _descent);
        }

        double _ascent;
        double _descent;
        string _name;
        double _speed;
        bool _dirty;
        string _id;
    }
}
