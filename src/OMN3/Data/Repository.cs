using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using OMN3.Abstractions;
using Xamarin.Forms;

namespace OMN3.Data
{
    /// <summary>
    /// Reads the rows of a local table as T, each column set on the property of its name. A table
    /// that was never written reads as empty.
    /// </summary>
    public class Repository<T> where T : new()
    {
        private readonly IDbOps _dbOps = DependencyService.Get<IDbOps>();

        /// <summary>
        /// Every row of aTable; aStatus names what the read loads.
        /// </summary>
        public async Task<MobileServiceCollection<T, T>> ReadAll(string aTable, EstimatedTimeDataLoaderStatus aStatus)
        {
            var rows = new MobileServiceCollection<T, T>();
            if (await TableExists(aTable))
            {
                foreach (var row in await _dbOps.QueryAsync<T>($"select * from \"{aTable}\""))
                    rows.Add(row);
            }

            return rows;
        }

        /// <summary>
        /// The row of aTable whose Id is aId, or the default when there is none.
        /// </summary>
        public async Task<T> Read(string aId, string aTable)
        {
            if (!await TableExists(aTable))
                return default;

            return (await _dbOps.QueryAsync<T>($"select * from \"{aTable}\" where Id = ?", aId)).FirstOrDefault();
        }

        private Task<bool> TableExists(string aTable)
        {
            return _dbOps.GetExists("select name from sqlite_master where type = 'table' and name = ?", aTable);
        }
    }
}
