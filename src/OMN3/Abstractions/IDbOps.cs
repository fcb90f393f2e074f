using System.Collections.Generic;
using System.Threading.Tasks;
using SkiaSharp;
using TelreTra.DataObject;

namespace OMN3.Abstractions
{
    /// <summary>
    /// Queries on the app's local database; SQL takes its values as ? parameters.
    /// </summary>
    public interface IDbOps
    {
        /// <summary>
        /// The first column of the first row, or null when there is none.
        /// </summary>
        Task<string> GetField(string aSql, string[] aArgs);

        /// <summary>
        /// Whether the query gives any row.
        /// </summary>
        Task<bool> GetExists(string aSql, string aArg);

        /// <summary>
        /// The image of that name, or null when there is none.
        /// </summary>
        Task<SKImage> FindSKImage(string aTable, string aName);

        Task<IconDb> FindIconDb(string aName);

        Task<int> ExecuteAsync(string aSql, params object[] aArgs);

        Task<int> InsertOrReplaceAsync(object aRow);

        /// <summary>
        /// The rows the query gives, each column set on the property of its name.
        /// </summary>
        Task<List<T>> QueryAsync<T>(string aSql, params object[] aArgs) where T : new();
    }
}
