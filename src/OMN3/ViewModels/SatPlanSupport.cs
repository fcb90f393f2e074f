using System.Collections.Generic;
using System.Linq;
using RENVAVAN.ViewModels;

namespace OMN3.ViewModels
{
    public static class SatPlanSupport
    {
        /// <summary>
        /// The GPX files among the items and in their folders, however deep.
        /// </summary>
        public static IEnumerable<GpxFile> GetAllGpxFile(IEnumerable<object> aItems)
        {
            foreach (var item in aItems ?? Enumerable.Empty<object>())
            {
                if (item is GpxFile file)
                    yield return file;
                else if (item is GpxFolder folder)
                    foreach (var child in GetAllGpxFile(folder.Elements))
                        yield return child;
            }
        }
    }
}
