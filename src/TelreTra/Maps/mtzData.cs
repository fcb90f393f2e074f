using System;
using System.Globalization;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace TelreTra.Maps
{
    #region not in use (editing program)
    /// <summary>
    /// Every column is held as a string; MtzData converts the numeric ones to float.
    /// </summary>
    public class MtzDataDb : IDisposable
    {
        //"MapTypeID" integer NOT NULL, 
        public string MapTypeID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        //"name" VARCHAR(255) DEFAULT NULL, 
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string Scale { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string TileFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        //"MapDatum" VARCHAR(255) DEFAULT NULL, 
        public string MapDatum { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        //"ShortName" VARCHAR(255) DEFAULT NULL, 
        public string ShortName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        //"countryID" VARCHAR(255) DEFAULT NULL, 
        public string countryID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        //"MapTypeZoomID" VARCHAR(255) DEFAULT NULL, MapTypeID1 DOUBLE PRECISION DEFAULT NULL, "Zoom" DOUBLE PRECISION DEFAULT NULL, "TileSide" DOUBLE PRECISION DEFAULT NULL, "CmPerPixel" DOUBLE PRECISION DEFAULT NULL, "PkgSize" DOUBLE PRECISION DEFAULT NULL, "CmTileSide" DOUBLE PRECISION DEFAULT NULL, "Cartographer", VARCHAR(32) DEFAULT NULL, 
        public string MapTypeZoomID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// MtzData takes MapType from this field, not from MapTypeID.
        /// </summary>
        public string MapTypeID1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Zoom { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string TileSide { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string CmPerPixel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string PkgSize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string CmTileSide { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Cartographer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The row's id and map type as numbers, over MapTypeZoomID and MapTypeID.
        /// </summary>
        [SQLite.Ignore]
        public int Id { get => int.TryParse(MapTypeZoomID, out var id) ? id : 0; set => MapTypeZoomID = value.ToString(); }
        [SQLite.Ignore]
        public int MapTypeId { get => int.TryParse(MapTypeID, out var id) ? id : 0; set => MapTypeID = value.ToString(); }

        public string MapTypeName { get; set; }
        public string PkgDownload { get; set; }
        public string PkgHistoric { get; set; }
        public string PkgNewer { get; set; }
        public float MIN_SIZE { get; set; }
        public float MAX_SIZE { get; set; }
        public float SIZE { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MtzDataDb()
        { }

        /// <summary>
        /// A row holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }


    }
    #endregion

    /// <summary>
    /// Numeric zoom metadata for one map type, converted once from the string record.
    /// </summary>
    public struct MtzData
    {
        public readonly float TileSide { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public readonly string MapType { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public readonly float Zoom { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public readonly float PkgSize { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public readonly float CmPerPixel { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MtzData(MtzDataDb aMtzDataDb)
        {
            // The database holds dot-decimal text, so it is parsed with the invariant culture
            // whatever the device's locale. A badly formed string throws FormatException; a null
            // string throws InvalidCastException.
            PkgSize = (float)Convert.ChangeType(aMtzDataDb.PkgSize, typeof(float), CultureInfo.InvariantCulture);
            CmPerPixel = (float)Convert.ChangeType(aMtzDataDb.CmPerPixel, typeof(float), CultureInfo.InvariantCulture);
            MapType = aMtzDataDb.MapTypeID1;
            Zoom = (float)Convert.ChangeType(aMtzDataDb.Zoom, typeof(float), CultureInfo.InvariantCulture);
            TileSide = (float)Convert.ChangeType(aMtzDataDb.TileSide, typeof(float), CultureInfo.InvariantCulture);
        }
    }
}
