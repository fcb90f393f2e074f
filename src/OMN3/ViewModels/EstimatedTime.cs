using System.Runtime.CompilerServices;
using TelreTra.DataObject;

namespace OMN3.ViewModels
{
    public partial class EstimatedTime
    {
        public bool Dirty
        {
            get => _dirty;
            set => SetProperty(ref _dirty, value);
        }

        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// Name skips SetProperty, so changing it raises no change notification.
        /// </summary>
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Speed, Ascent and Descent are the rates used to estimate times. Each change goes through
        /// SetProperty, so it can be observed.
        /// </summary>
        public double Speed
        {
            get => _speed;
            set => SetProperty(ref _speed, value);
        }

        public double Ascent
        {
            get => _ascent;
            set => SetProperty(ref _ascent, value);
        }

        public double Descent
        {
            get => _descent;
            set => SetProperty(ref _descent, value);
        }

        double _ascent;
        double _descent;
        string _name;
        double _speed;
        bool _dirty;
        string _id;
    }
}
