/*
 * Extends the Xamarin.Forms button with a bindable Tag that holds any object, null by default, so
 * extra data can travel with a button through bindings.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace TelreTra.Find
{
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
            // The value lives in the bindable property store, so bindings and styles see the same
            // value.
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }
        #endregion
        #endregion
    }
}
