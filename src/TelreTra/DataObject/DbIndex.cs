/*
 * Defines a SQLite table row, keyed by a unique Quad string, that records a size and the highest
 * version number held for that quad.
 */
using System;
using System.Runtime.CompilerServices;

using SQLite;

namespace TelreTra.DataObject
{
    [Table("DbIndex")]
    public class DbIndex
    {
        string _quad;
        Int32 _size;
        Int32 _maxVersion;

        /// <summary>
        /// As the primary key, Quad allows one row per distinct string.
        /// </summary>
        [PrimaryKey]
        public string Quad { get => _quad; set => _quad = value; }
        public Int32 Size { get => _size; set => _size = value; }
        public Int32 MaxVersion { get => _maxVersion; set => _maxVersion = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbIndex() : base()
        { }
    }
}
