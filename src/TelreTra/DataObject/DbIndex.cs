using System;
using System.Runtime.CompilerServices;

using SQLite;

namespace TelreTra.DataObject
{
    /// <summary>
    /// SQLite-net table DbIndex. Quad is the primary key, so there is one row per quad, and a
    /// second insert with the same Quad fails.
    /// </summary>
    [Table("DbIndex")]
    public class DbIndex
    {
        string _quad;
        Int32 _size;
        Int32 _maxVersion;

        [PrimaryKey]
        public string Quad { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Int32 Size { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Int32 MaxVersion { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbIndex() : base()
        { }
    }
}
