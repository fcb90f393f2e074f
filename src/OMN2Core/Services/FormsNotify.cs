using System.Resources;
using OMN3.Resources;

namespace OMN2Core.Services
{
    /// <summary>
    /// Reads texts the app carries in its resources.
    /// </summary>
    public class FormsNotify
    {
        /// <summary>
        /// The resource text of that name, or null when there is none.
        /// </summary>
        public string ReadTextFromEmbeddedResource(string aName)
        {
            return new ResourceManager(typeof(AppResources)).GetString(aName);
        }
    }
}
