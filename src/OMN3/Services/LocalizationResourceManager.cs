using System.Globalization;
using OMN3.Resources;

namespace OMN3.Services
{
    /// <summary>
    /// Looks texts up in the app's resources in the chosen culture; a text the resources do not
    /// hold is shown as it is.
    /// </summary>
    public class LocalizationResourceManager
    {
        public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

        public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentUICulture;

        public string this[string text] =>
            string.IsNullOrEmpty(text) ? text : AppResources.ResourceManager.GetString(text, CultureInfo) ?? text;
    }
}
