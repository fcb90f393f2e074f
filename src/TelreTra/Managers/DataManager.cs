using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace TelreTra.Managers
{
    /// <summary>
    /// The records read from the map server, by table name and by the user they were read for.
    /// </summary>
    public class DataManager
    {
        private static readonly DataManager Instance = new DataManager();

        private readonly ConcurrentDictionary<string, ConcurrentDictionary<int, IList>> _tables =
            new ConcurrentDictionary<string, ConcurrentDictionary<int, IList>>();

        public static DataManager GetInstance() => Instance;

        public void Put(string table, int userId, IList records) =>
            _tables.GetOrAdd(table, _ => new ConcurrentDictionary<int, IList>())[userId] = records;

        public IEnumerable<KeyValuePair<int, IList>> SelectAll(string table) =>
            _tables.TryGetValue(table, out var groups) ? groups : new ConcurrentDictionary<int, IList>();
    }
}
