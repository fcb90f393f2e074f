using System;
using OMN3.ViewModels.MyMaps;

namespace OMN3.Interfaces
{
    public interface IPrintService
    {
        /// <summary>
        /// The print's settings and progress.
        /// </summary>
        PrintingViewModel PrintingVM { get; }

        /// <summary>
        /// Prints the map, telling the callback each page printed and the percentage done.
        /// </summary>
        void PrintMap(Action<int, int> callback);

        /// <summary>
        /// Opens the print window.
        /// </summary>
        void EnableKRT2Printer();
    }
}
