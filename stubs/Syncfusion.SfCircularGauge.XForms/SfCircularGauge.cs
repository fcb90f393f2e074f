// Stand-in for SfCircularGauge of Syncfusion's Xamarin gauges (Syncfusion.SfCircularGauge.XForms): a
// Forms view holding its scales, each running from StartValue to EndValue with a range pointer and
// needle pointers at their values.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfCircularGauge.XForms
{
    public class SfCircularGauge : View
    {
        public ObservableCollection<Scale> Scales { get; } = new ObservableCollection<Scale>();
    }

    public class Scale
    {
        public double StartValue { get; set; }

        public double EndValue { get; set; }

        public bool ShowTicks { get; set; }

        public bool ShowLabels { get; set; }

        /// <summary>
        /// The pointer that fills the scale from StartValue to its value.
        /// </summary>
        public RangePointer RangePointer { get; set; }

        public ObservableCollection<ScalePointer> Pointers { get; } = new ObservableCollection<ScalePointer>();
    }

    public enum PointerType
    {
        Needle
    }

    public class ScalePointer
    {
        public PointerType Type { get; set; }

        public double Value { get; set; }
    }

    public class RangePointer
    {
        public double Value { get; set; }

        public bool EnableAnimation { get; set; }
    }
}
