/*
 * Keeps the map-type and zoom rows. Load hands raw database bytes to the native database service,
 * then reads the rows back through the database service into a shared bag. Save reads the rows
 * again and writes them to a binary file. If Load fails, PopulateList builds a DataTable of
 * built-in rows plus the database rows and publishes it in mapTypeZooms. The bag and the table are
 * static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OMN3;
using System.IO;
using Microsoft.WindowsAzure.MobileServices;
using TelreTra.Interfaces;
using Xamarin.Forms;
using Stream = System.IO.Stream;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using TelreTra.DataObject;
using TelreTra.Managers;

namespace TelreTra.Maps
{
    public static class MapTypes
    {
	    public static List<Tuple<int, int, string, string>> AllowedMapTypes;
        /// <summary>
        /// Load's success path leaves this untouched; PopulateList sets it after Load has failed.
        /// </summary>
        public static DataTable mapTypeZooms = null;
        /// <summary>
        /// Each Load or Save call fills it afresh with the database rows.
        /// </summary>
        static readonly ConcurrentBag<MtzDataDb> mapTypeZoomslist = new ConcurrentBag<MtzDataDb>();
        /// <summary>
        /// Set while Load(byte[]) runs; a call that arrives while it is true returns at once
        /// without loading. Both the normal end and the catch block reset it.
        /// </summary>
        static bool _loading = false;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Load(string filePath)
        {
            // The whole file is read into memory and handed on as one byte array; a missing file
            // throws here, outside the try in Load(byte[]), so the caller gets the exception.
            byte[] fileBytes = File.ReadAllBytes(filePath);
            Load(fileBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static  void  Load(byte[] data)
        {
            try
            {
                if (_loading)
                    return;
                _loading = true;
                var nativeDatabaseService = DependencyService.Resolve<IDatabaseServiceNative>();
                nativeDatabaseService.SaveBytes(data);
                var databaseService = DependencyService.Resolve<IDatabaseService>();
                databaseService.Init();
                var mapTypeZoomRows = databaseService.GetlistMapZoom();
                // Clearing first means the bag holds only this call's rows; if an exception comes
                // partway through the loop, the rows copied so far stay in it.
                mapTypeZoomslist.Clear();
                // Each row's twelve fields are copied one by one into a new MtzDataDb; a field
                // added to MtzDataDb has to be added here, in Save and in PopulateList to be
                // carried along.
                foreach (MtzDataDb t in mapTypeZoomRows)
                {
                    using (var mapTypeZoom = new MtzDataDb())
                    {
                        mapTypeZoom.Id = t.Id;
                        mapTypeZoom.MapTypeId = t.MapTypeId;
                        mapTypeZoom.Zoom = t.Zoom;
                        mapTypeZoom.PkgDownload = t.PkgDownload;
                        mapTypeZoom.MIN_SIZE = t.MIN_SIZE;
                        mapTypeZoom.MAX_SIZE = t.MAX_SIZE;
                        mapTypeZoom.SIZE = t.SIZE;
                        mapTypeZoom.ShortName = t.ShortName;
                        mapTypeZoom.Name = t.Name;
                        mapTypeZoom.MapTypeName = t.MapTypeName;
                        mapTypeZoom.PkgHistoric = t.PkgHistoric;
                        mapTypeZoom.PkgNewer = t.PkgNewer;


                        mapTypeZoomslist.Add(mapTypeZoom);
                    }
                }
                _loading = false;
            }
            catch (Exception ex)
            {
                // Reset before logging and the fallback, so a later Load call is not turned away.
                _loading = false;
                LogHelper.ProcessException(ex, LogType.GeneralException, "Error loading maps");
                // The built-in table is built instead, so mapTypeZooms gets the built-in rows
                // together with whatever the database service returns.
                PopulateList();
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static  void Save(string filePath)
        {
            try
            {
                // Save reads the rows itself and does not depend on Load having run.
                var databaseService = DependencyService.Resolve<IDatabaseService>();
                databaseService.Init();
                var mapTypeZoomRows = databaseService.GetlistMapZoom();
                // The same copy loop as Load, so the bag holds the database rows once when it is
                // written.
                mapTypeZoomslist.Clear();
                foreach (MtzDataDb t in mapTypeZoomRows)
                    {
                        using (var mapTypeZoom = new MtzDataDb())
                        {
                            mapTypeZoom.Id = t.Id;
                            mapTypeZoom.MapTypeId = t.MapTypeId;
                            mapTypeZoom.Zoom = t.Zoom;
                            mapTypeZoom.PkgDownload = t.PkgDownload;
                            mapTypeZoom.MIN_SIZE = t.MIN_SIZE;
                            mapTypeZoom.MAX_SIZE = t.MAX_SIZE;
                            mapTypeZoom.SIZE = t.SIZE;
                            mapTypeZoom.ShortName = t.ShortName;
                            mapTypeZoom.Name = t.Name;
                            mapTypeZoom.MapTypeName = t.MapTypeName;
                            mapTypeZoom.PkgHistoric = t.PkgHistoric;
                            mapTypeZoom.PkgNewer = t.PkgNewer;


                            mapTypeZoomslist.Add(mapTypeZoom);
                        }
                    }

                using (var file = File.Create(filePath))
                using (var writer = new BinaryWriter(file))
                {
                    // Layout: the row count as an int, then for each row Id, MapTypeId, Zoom,
                    // Name, ShortName, PkgDownload, MIN_SIZE, MAX_SIZE, SIZE, PkgHistoric,
                    // PkgNewer and MapTypeName. Each value uses the BinaryWriter overload for its
                    // type, so a reader must take them in exactly this order.
                    writer.Write(mapTypeZoomslist.Count);

                    for (int m = 0; m < mapTypeZoomslist.Count; ++m)
                    {
                        // A ConcurrentBag keeps no insertion order, so the rows need not be
                        // written in the order the database returned them.
                        MtzDataDb mtz = mapTypeZoomslist.ToArray()[m];
                        writer.Write(mtz.Id);
                        writer.Write(mtz.MapTypeId);
                        // Zoom is held as text and written as a float parsed with the invariant
                        // culture, e.g. "53.5" becomes 53.5f on any locale. Text that is not a
                        // number throws; the catch below logs it, and the file keeps what was
                        // already written.
                        writer.Write(float.Parse(mtz.Zoom,System.Globalization.CultureInfo.InvariantCulture));
                        writer.Write(mtz.Name);

                        writer.Write(mtz.ShortName);
                        writer.Write(mtz.PkgDownload);
                        writer.Write(mtz.MIN_SIZE);
                        writer.Write(mtz.MAX_SIZE);
                        writer.Write(mtz.SIZE);

                        writer.Write(mtz.PkgHistoric);
                        writer.Write(mtz.PkgNewer);
                        writer.Write(mtz.MapTypeName);
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the caller gets no sign that the save failed.
                LogHelper.ProcessException(ex, LogType.GeneralException,
                    "Se ha producido un error al guardar los mapas" );
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PopulateList()
        {
            try
            {
                // Rows.Add and the index assignments below rely on this column order: a value's
                // position picks its column.
                using (DataTable mapTypeTable = BuildDataTable
                (
                    "Id", typeof (int),
                    "MapTypeId", typeof (int),
                    "Zoom", typeof (float),
                    "Name", typeof (string),
                    "PkgDownload", typeof (string),
                    "MIN_SIZE", typeof (float),
                    "MAX_SIZE", typeof (float),
                    "SIZE", typeof (float),
                    "ShortName", typeof (string),
                    "PkgHistoric", typeof (string),
                    "PkgNewer", typeof (string),
                    "MapTypeName", typeof (string)
                ))
                {


                    // Android gets two built-in rows and every other platform gets fifteen; the
                    // database rows are added after either set.
                    if (Device.RuntimePlatform != Device.Android)
                    {

                        // Values follow the column order Id, MapTypeId, Zoom, Name, PkgDownload,
                        // MIN_SIZE, MAX_SIZE, SIZE, ShortName, PkgHistoric, PkgNewer, MapTypeName.
                        // The DataTable converts each number to its column type, e.g. 50.0 to a
                        // float Zoom.
                        mapTypeTable.Rows.Add(7, 7,50.0,"Ordnance Survey Six-inch 1st Ed. 1888-1913 (Great Britain)", "briretia-77gb.sqlitedb", 27730432,   293952512, 0, "OSM6-1st Ed. 1888-1913 (Great Britain)", "", "", "");
                        mapTypeTable.Rows.Add(7, 7,53.5,"Perú - Erosiones 1:10.000 (1993 - 2002)", "briretia-77pere.sqlitedb", 0,   4208640, 0,   "ERESIONES PERÚ (1993 - 2002)", "", "", "");
                        mapTypeTable.Rows.Add(8, 8, 50.0, "IGN Ecuador 50 cm (2002-2005)", "briretia-82ecige.sqlitedb",  0,   471841792, 0, "IGNEC50(2002&2004)", "", "", "");
                        mapTypeTable.Rows.Add(8, 8, 51.8, "IGN Ecuador 10 cm (2002-2005)", "briretia-82ecige.sqlitedb",  0,   471841792,  0,
                        "IGNEC10(2002&2004)", "", "", "");
                       mapTypeTable.Rows.Add(8, 8, 54.3, "Base IGN Ecuador", "briretia-82ecige.sqlitedb",  0,  471841792,   0,
                       "IGNECBASE", "", "", "");
                       mapTypeTable.Rows.Add(8, 8, 52.0, "Historial IGN Ecuador", "briretia-82ecige.sqlitedb", 0  , 471841792,
                        0, "IGNECHISTORIAL", "", "", "");

                        mapTypeTable.Rows.Add(5, 10, 53.0, "2009 Orthophotomap Datanova Ecuador (19 cm)",  "briretia-510ecdanova.sqlitedb", 0,  10457096192, 0,  "ECDANOVA19_UPA", "", "", "");


                        mapTypeTable.Rows.Add(52, 10, 0.0,  "Mapa Historial Iguarapinagako Ecuador",  "briretia-510ecigh.sqlitedb", 0,  398698496, 0,  "ECIGH", "", "", "");


                        mapTypeTable.Rows.Add(53, 510, 0.0,  "51.6 (Iguarapinagako 2011 Ecuador)",  "briretia-510ecigosm.sqlitedb", 0,  398547988, 0,  "ESIGORI2011", "", "", "");


                        mapTypeTable.Rows.Add(53, -0, 0.0,  "2011 Orthophotomap Iguarapinagako Ecuador (40 cm)",  "briretia-510ecigosb.sqlitedb", 0,  19147456512, 0,  "ECIGORI40_UPB", "", "", "");


                        mapTypeTable.Rows.Add(55, 11, 0.0,  "2011 Orthophotomap Iguarapinagako Ecuador (10 cms)",  "briretia-511ecigosb.sqlitedb", 0,  19147456512, 0,  "ECIGORI10_UPB", "", "", "");


                        mapTypeTable.Rows.Add(56, 11, 0.0,  "Mapa satelital Esri Landsat 2011 Iguarapinagako Ecuador",  "briretia-511ecigobd.sqlitedb", 0,  69206016, 0,  "ECIGO_LANDSAT", "", "", "");


                        mapTypeTable.Rows.Add(5, 11, 0.0,  "e511202011165334.sqlitedb",  "e511202011165334.sqlitedb", 0,  286800384, 0,  "MapaCarreteras", "", "", "");


                        mapTypeTable.Rows.Add(5, 11, 0.0,  "e511202011165334.sqlitedb",  "e511202011165334.sqlitedb", 0,  886804184, 0,  "MapaCarreteras ", "", "", "");


                        mapTypeTable.Rows.Add(5, 11, 0.0,  "e511202011165334.sqlitedb",  "e511202011165334.sqlitedb", 0,  886804184, 0,  "MapaCarreteras prueba", "", "", "");
                    }
                    else
                    {
                        mapTypeTable.Rows.Add(66, 66, 0.0, "Fénix", "briretia-76gbfenix.sqlitedb", 0, 2055995904, 0,
                            "Mapa Fenix", "", "", "");
                        mapTypeTable.Rows.Add(7, 7, 50.0, "Mapa Ok one cm pérdida", "briretia-77pere.sqlitedb", 0, 4208640, 0,
                            "ERESIONES PERÚ", "", "", "");
                    }
                    var databaseService = DependencyService.Resolve<IDatabaseService>();
                    databaseService.Init();
                    var mapTypeZoomRows = databaseService.GetlistMapZoom();
                    foreach (MtzDataDb t in mapTypeZoomRows)
                    {
                        // Indices 0 to 11 follow the column order of BuildDataTable's arguments,
                        // so these assignments depend on that list not being reordered.
                        DataRow mapTypeRow = mapTypeTable.NewRow();
                        mapTypeRow[0] = t.Id;
                        mapTypeRow[1] = t.MapTypeId;
                        mapTypeRow[2] = t.Zoom;
                        mapTypeRow[3] = t.Name;
                        mapTypeRow[4] = t.PkgDownload;
                        mapTypeRow[5] = t.MIN_SIZE;
                        mapTypeRow[6] = t.MAX_SIZE;
                        mapTypeRow[7] = t.SIZE;
                        mapTypeRow[8] = t.ShortName;
                        mapTypeRow[9] = t.PkgHistoric;
                        mapTypeRow[10] = t.PkgNewer;
                        mapTypeRow[11] = t.MapTypeName;
                        mapTypeTable.Rows.Add(mapTypeRow);
                    }
                    // AcceptChanges marks every row as unchanged, so change tracking on the table
                    // sees only edits made after this point.
                    mapTypeTable.AcceptChanges();
                    // Assigned only at the end of the try; if anything above throws, mapTypeZooms
                    // keeps its previous value.
                    mapTypeZooms = mapTypeTable;
                }
            }
            catch (Exception ex)
            {
                LogHelper.ProcessException(ex, LogType.GeneralException, "Se ha producido un error al llenar el listado" );
            }
        }

        /// <summary>
        /// A table whose columns are given as name and type pairs, in order.
        /// </summary>
        private static DataTable BuildDataTable(params object[] columns)
        {
            var table = new DataTable();
            // Arguments come in name and type pairs, e.g. ("Id", typeof(int), "Zoom",
            // typeof(float)) gives two columns. An odd count throws at the last name, and a name
            // that is not a string or a type that is not a Type throws on the cast.
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            return table;
        }
    }
}
