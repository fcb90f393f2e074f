using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(OMN3.Utils.TotalMemory))]

namespace OMN3.Utils
{
    /// <summary>
    /// The memory the machine makes available to the program.
    /// </summary>
    public class TotalMemory : IGetTotalMemory
    {
        public int GetMemory()
        {
            return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        }
    }
}
