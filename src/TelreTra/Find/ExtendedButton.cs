using System.ComponentModel;

using Xamarin.Forms;

namespace TelreTra.Find
{
    /// <summary>
    /// Button carrying an arbitrary bindable Tag object, so a handler can tell buttons apart.
    /// </summary>
    public class ExtendedButton
        :Button
    {
        #region properties
        #region object
        public static readonly BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(ExtendedButton), null);
        #endregion
        #endregion
        #region accessors
        #region object
        [Bindable(true)]
        public object Tag
        {
            // Tag is write-only here; the value is stored only in TagProperty.
            set { SetValue(TagProperty, value); }
        }
        #endregion
        #endregion
    }
}
