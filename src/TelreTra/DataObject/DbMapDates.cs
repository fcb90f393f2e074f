/*
 * Defines four SQLite table rows. DbMapDates stores dates under an auto-numbered Id. DbProcessed
 * stores one string Value per string Key. DbTile stores a tile image as bytes under a SubQuad key,
 * with a version, a processed count and a size. DbTileVersion carries the same key, version and
 * size without the image.
 */
using System;
using System.Runtime.CompilerServices;

using ALVATIA.Grids.GPs;

using TelreTra.Grids;

using SQLite;

namespace TelreTra.DataObject
{
    [Table("DbMapDates")]
    public class DbMapDates
    {
        Int32 _id;

        /// <summary>
        /// SQLite assigns Id when a row is inserted, so a new DbMapDates can leave it at 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public Int32 Id { get => _id; set => _id = value; }
        public DateTime Date { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbMapDates() : base()
        { }
    }

    [Table("DbProcessed")]
    public class DbProcessed
    {
        string _key;
        string _value;

        /// <summary>
        /// Key is the primary key, so each Key maps to exactly one Value row.
        /// </summary>
        [PrimaryKey]
        public string Key { get => _key; set => _key = value; }
        public string Value { get => _value; set => _value = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbProcessed() : base()
        { }
    }

    [Table("DbTile")]
    public class DbTile
    {
        string _subQuad;
        /// <summary>
        /// Version and Processed are UInt16, so each holds 0 to 65535.
        /// </summary>
        UInt16 _version;
        UInt16 _processed;
        Int32 _size;
        byte[] _image;

        [PrimaryKey]
        public string SubQuad { get => _subQuad; set => _subQuad = value; }
        public UInt16 Version { get => _version; set => _version = value; }
        public UInt16 Processed { get => _processed; set => _processed = value; }
        public Int32 Size { get => _size; set => _size = value; }
        /// <summary>
        /// The image bytes are held in the row itself, so loading a DbTile loads the whole image.
        /// </summary>
        public byte[] Image { get => _image; set => _image = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbTile() : base()
        { }
    }

    /// <summary>
    /// Reading rows of this table gives a tile's version and size without touching any image bytes.
    /// </summary>
    [Table("DbTileVersion")]
    public class DbTileVersion
    {
        string _subQuad;
        UInt16 _version;
        Int32 _size;

        [PrimaryKey]
        public string SubQuad { get => _subQuad; set => _subQuad = value; }
        public UInt16 Version { get => _version; set => _version = value; }
        public Int32 Size { get => _size; set => _size = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbTileVersion() : base()
        { }
    }
}
