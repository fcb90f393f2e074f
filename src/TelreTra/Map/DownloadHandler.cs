/*
 * Each handler opens its own SQLite connection on the app's database path and creates the
 * CachedRectangle table if it is missing. Instances come from Create, and Dispose closes the
 * connection.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace TelreTra.Map
{
    /// <summary>
    /// Puts the areas of held map data into the program's database and reads them back.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        private readonly SQLiteConnection _connection;

        private DownloadHandler()
        {
            _connection = new SQLiteConnection(OMN3.App.DBPath);
            _connection.CreateTable<CachedRectangle>();
        }

        public static DownloadHandler Create()
        {
            return new DownloadHandler();
        }

        public void DownloadRectangleInfo(CachedRectangle aRectangle)
        {
            // An Id of 0 marks a rectangle not yet stored. Insert gives it its auto-increment key,
            // so later saves update that row.
            if (aRectangle.Id == 0)
                _connection.Insert(aRectangle);
            else
                _connection.Update(aRectangle);
        }

        public List<CachedRectangle> Rectangles()
        {
            return _connection.Table<CachedRectangle>().ToList();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
