using System.Reflection;
using Xamarin.Forms;

[assembly: Dependency(typeof(OMN3.Utils.AppVersion))]

namespace OMN3.Utils
{
    /// <summary>
    /// The version of the program's assembly.
    /// </summary>
    public class AppVersion : IAppVersion
    {
        public string GetVersion()
        {
            return typeof(AppVersion).Assembly.GetName().Version.ToString();
        }
    }
}
