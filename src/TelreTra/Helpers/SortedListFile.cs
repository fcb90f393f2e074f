using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        /// Writes the places to the file sorted on the first four letters of their first name,
        /// behind a header whose index gives where the places of each prefix start.
        /// </summary>
        public void Write(IEnumerable<Place> places)
        {
            var entries = places.Select(place =>
            {
                var index = new SortedFileIndex();
                index.MakeFourLetters(place);
                return (Index: index, Place: place);
            }).OrderBy(e => e.Index.FourFirstCharacters, StringComparer.Ordinal)
              .ThenBy(e => e.Place.Name, StringComparer.Ordinal).ToList();

            var indices = new List<SortedFileIndex>();
            using (var body = new MemoryStream())
            {
                var bodyWriter = new BinaryWriter(body);
                foreach (var entry in entries)
                {
                    if (indices.Count == 0 || indices[indices.Count - 1].FourFirstCharacters != entry.Index.FourFirstCharacters)
                    {
                        entry.Index.Offset = (int)body.Position;
                        indices.Add(entry.Index);
                    }
                    new SortedFilePlaceEntry { Place = entry.Place }.WriteToStream(bodyWriter);
                }
                bodyWriter.Flush();

                lock (Lock)
                    using (var file = File.Create(fileName))
                    {
                        var writer = new BinaryWriter(file);
                        new SortedFileHeader { Version = SortedFileHeader.LastVersion, NumPlaces = entries.Count, Indices = indices.ToArray() }.WriteToStream(writer);
                        writer.Flush();
                        body.WriteTo(file);
                    }
            }
        }

        /// <summary>
        /// Finds the places whose name starts with the text, compared in upper case with accents
        /// folded; only the places under the index entries for the text's first letters are read.
        /// </summary>
        public List<Place> Search(string text)
        {
            var key = new SortedFileIndex();
            key.MakeFourLetters(new Place { Name = text });
            var wanted = CharHelper.FoldAccents(text).ToUpperInvariant();
            var found = new List<Place>();

            lock (Lock)
                using (var reader = new BinaryReader(File.OpenRead(fileName)))
                {
                    var indices = SortedFileHeader.ReadFromStream(reader).Indices;
                    var start = reader.BaseStream.Position;
                    for (int i = 0; i < indices.Length; i++)
                    {
                        if (!indices[i].FourFirstCharacters.StartsWith(key.FourFirstCharacters, StringComparison.Ordinal))
                            continue;

                        var end = i + 1 < indices.Length ? start + indices[i + 1].Offset : reader.BaseStream.Length;
                        reader.BaseStream.Position = start + indices[i].Offset;
                        while (reader.BaseStream.Position < end)
                        {
                            var place = SortedFilePlaceEntry.ReadFromStream(reader).Place;
                            if (CharHelper.FoldAccents(place.Name).ToUpperInvariant().StartsWith(wanted, StringComparison.Ordinal))
                                found.Add(place);
                        }
                    }
                }

            return found;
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
