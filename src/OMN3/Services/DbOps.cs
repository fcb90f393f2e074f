/*
 * Answers the icon library's database queries through one shared SQLite connection that is opened
 * on first use. Every query goes through Locked. Locked runs the query synchronously under a lock
 * on that connection and returns a task that has already completed, so callers that await these
 * methods do the work on their own thread. FindSKImage looks in FindIconDb first and falls back to
 * the icon pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMN3.Abstractions;
using SkiaSharp;
using SQLite;
using TelreTra.DataObject;
using TelreTra.Map.Tiles;
using Xamarin.Forms;

[assembly: Dependency(typeof(OMN3.Services.DbOps))]
namespace OMN3.Services
{
    /// <summary>
    /// Queries on the app's local database at App.DBPath, where the icon library is kept.
    /// </summary>
    public class DbOps : IDbOps
    {
        /// <summary>
        /// Lazy with its default thread-safety mode runs Open only once, even when several threads
        /// ask for the connection at the same time.
        /// </summary>
        private static readonly Lazy<SQLiteConnection> _connection = new Lazy<SQLiteConnection>(Open);

        /// <summary>
        /// Creates the three tables when they are missing, so any query sees them. IconDb uses
        /// CreateFlags.ImplicitPK for its key.
        /// </summary>
        private static SQLiteConnection Open()
        {
            var connection = new SQLiteConnection(App.DBPath);
            connection.CreateTable<Melvatra>();
            connection.CreateTable<FavouriteDb>();
            connection.CreateTable<IconDb>(CreateFlags.ImplicitPK);
            return connection;
        }

        private static Task<T> Locked<T>(Func<SQLiteConnection, T> aAction)
        {
            var connection = _connection.Value;
            // The lock keeps queries on the shared connection one at a time. The result is wrapped
            // in a completed task; nothing runs in the background.
            lock (connection)
                return Task.FromResult(aAction(connection));
        }

        public Task<string> GetField(string aSql, string[] aArgs) => Locked(c => c.ExecuteScalar<string>(aSql, aArgs));

        public Task<bool> GetExists(string aSql, string aArg) => Locked(c => c.QueryScalars<string>(aSql, aArg).Count > 0);

        public Task<IconDb> FindIconDb(string aName) => Locked(c => c.Table<IconDb>().Where(i => i.Name == aName).FirstOrDefault());

        public Task<int> ExecuteAsync(string aSql, params object[] aArgs) => Locked(c => c.Execute(aSql, aArgs));

        public Task<int> InsertOrReplaceAsync(object aRow) => Locked(c => c.InsertOrReplace(aRow));

        public Task<List<T>> QueryAsync<T>(string aSql, params object[] aArgs) where T : new() => Locked(c => c.Query<T>(aSql, aArgs));

        /// <summary>
        /// Icons are the only images kept (aTable "MelvatraIcon"): the IconDb record of that name,
        /// else the icon file of that name.
        /// </summary>
        public async Task<SKImage> FindSKImage(string aTable, string aName)
        {
            // Stored bytes come first. The pool's file is tried only when there is no record or
            // the record has no bytes.
            var iconDb = await FindIconDb(aName).ConfigureAwait(false);
            if (iconDb?.IconBytes != null)
                return SKImage.FromEncodedData(iconDb.IconBytes);

            // A null bitmap from the pool gives null.
            using (var bitmap = await IconPool.GetCompleteImage(aName).ConfigureAwait(false))
                return bitmap == null ? null : SKImage.FromBitmap(bitmap);
        }
    }
}
