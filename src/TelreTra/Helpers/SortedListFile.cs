using System;
using System.IO;
using System.Runtime.CompilerServices;
using TelreTra.Find;

namespace TelreTra.Helpers
{
    /// <summary>
    /// Class to optimize the search of places in the file only using 4 letters of the complete set of characters. With this
    /// mechanism a user will be able to get faster results.
    /// </summary>
    public class SortedListFile : IDisposable
    {
        // The name of the file. 
        private string fileName;

        // The _ lock
        private readonly object Lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="SortedListFile"/> class.
        /// </summary>
        /// <param name="fileName">File name.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortedListFile(string fileName)
        {
            // Only stores the name; the file is not opened here.
            this.fileName = fileName;
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get => fileName;

            protected set => fileName = value;
        }

        /// <summary>
        /// Holds no resources, so this does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
    }
}
