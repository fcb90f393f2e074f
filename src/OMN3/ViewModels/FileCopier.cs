using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Copies maps' folders from one map root to another, keeping their place under the root.
    /// </summary>
    public class FileCopier
    {
        private readonly string _source;
        private readonly string _destination;

        public FileCopier(string aSource, string aDestination)
        {
            _source = aSource;
            _destination = aDestination;
        }

        /// <summary>
        /// Told the percentage done and the file being copied; returning false stops the copy.
        /// </summary>
        public Func<int, string, bool> Callback { get; set; }

        /// <summary>
        /// True when every file of the maps was copied; false when the copy was stopped.
        /// </summary>
        public bool Copy(IEnumerable<LocalMap> aMaps)
        {
            var files = aMaps
                .Select(m => new DirectoryInfo(Path.Combine(_source, m.FileName)))
                .Where(d => d.Exists)
                .SelectMany(d => d.EnumerateFiles("*", SearchOption.AllDirectories))
                .ToList();

            for (int i = 0; i < files.Count; i++)
            {
                var relative = Path.GetRelativePath(_source, files[i].FullName);
                if (Callback != null && !Callback(i * 100 / files.Count, relative))
                    return false;

                var target = Path.Combine(_destination, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                files[i].CopyTo(target, true);
            }

            Callback?.Invoke(100, "");
            return true;
        }
    }
}
