// Stand-in for the Realm database package (Realms), which is not served here: a realm is an object
// store kept in memory and saved as JSON to the file at its path; a write runs as one transaction,
// after which the subscribers of a changed collection are told which rows came in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading;

namespace Realms
{
    /// <summary>
    /// One open handle on the store at a path; every handle on the same path sees the same objects.
    /// </summary>
    public class Realm : IDisposable
    {
        private static readonly Dictionary<string, RealmStore> _stores = new Dictionary<string, RealmStore>();
        private readonly RealmStore _store;
        private int _version;
        private bool _disposed;

        private Realm(RealmStore aStore)
        {
            _store = aStore;
            _version = aStore.Version;
        }

        public static Realm GetInstance(string databasePath)
        {
            string path = Path.GetFullPath(databasePath);
            lock (_stores)
            {
                if (!_stores.TryGetValue(path, out var store))
                    _stores[path] = store = new RealmStore(path);
                return new Realm(store);
            }
        }

        public IQueryable<T> All<T>() where T : RealmObject => new RealmResults<T>(_store);

        public void Write(Action action)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(Realm));
            _store.Write(action);
        }

        public T Add<T>(T item) where T : RealmObject
        {
            _store.Add(item);
            return item;
        }

        public void RemoveAll<T>() where T : RealmObject => _store.RemoveAll(typeof(T));

        /// <summary>
        /// Brings the handle to the latest state; true when there were writes since it last looked.
        /// </summary>
        public bool Refresh()
        {
            bool changed = _version != _store.Version;
            _version = _store.Version;
            return changed;
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    /// <summary>
    /// The live rows of one class in a realm.
    /// </summary>
    public interface IRealmCollection<T> : IReadOnlyList<T>
    {
    }

    /// <summary>
    /// What a write changed in a collection: the indices of the rows it added.
    /// </summary>
    public class ChangeSet
    {
        public ChangeSet(int[] insertedIndices)
        {
            InsertedIndices = insertedIndices;
        }

        public int[] InsertedIndices { get; }
    }

    public delegate void NotificationCallbackDelegate<T>(IRealmCollection<T> sender, ChangeSet changes, Exception error);

    public static class CollectionExtensions
    {
        /// <summary>
        /// Calls back after every write that adds or removes rows of the collection, with the rows as
        /// that write left them, on the subscriber's synchronization context when it has one.
        /// </summary>
        public static IDisposable SubscribeForNotifications<T>(this IQueryable<T> results, NotificationCallbackDelegate<T> callback)
        {
            var store = ((RealmResults<T>)results).Store;
            return store.Subscribe(typeof(T), (aRows, aInserted) =>
                callback(new RealmResults<T>(store, aRows), new ChangeSet(aInserted), null));
        }
    }

    /// <summary>
    /// The rows of a class: the live ones, or those a write left.
    /// </summary>
    internal class RealmResults<T> : IRealmCollection<T>, IQueryable<T>
    {
        private readonly List<RealmObject> _rows;

        internal RealmResults(RealmStore aStore, List<RealmObject> aRows = null)
        {
            Store = aStore;
            _rows = aRows;
        }

        internal RealmStore Store { get; }

        private List<RealmObject> Rows => _rows ?? Store.Rows(typeof(T));

        public T this[int index] => (T)(object)Rows[index];

        public int Count => Rows.Count;

        public Type ElementType => typeof(T);

        public Expression Expression => Rows.Cast<T>().AsQueryable().Expression;

        public IQueryProvider Provider => Rows.Cast<T>().AsQueryable().Provider;

        public IEnumerator<T> GetEnumerator() => Rows.Cast<T>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class RealmStore
    {
        private readonly string _path;
        private readonly object _lock = new object();
        private readonly List<(Type Type, Action<List<RealmObject>, int[]> Callback, SynchronizationContext Context)> _subscribers =
            new List<(Type, Action<List<RealmObject>, int[]>, SynchronizationContext)>();
        private Dictionary<Type, List<RealmObject>> _objects = new Dictionary<Type, List<RealmObject>>();
        private Dictionary<Type, List<RealmObject>> _before;

        internal RealmStore(string aPath)
        {
            _path = aPath;
            if (!File.Exists(aPath))
                return;
            var saved = JsonSerializer.Deserialize<Dictionary<string, List<JsonElement>>>(File.ReadAllText(aPath));
            foreach (var rows in saved)
            {
                var type = Type.GetType(rows.Key, true);
                _objects[type] = rows.Value.Select(x => (RealmObject)x.Deserialize(type)).ToList();
            }
        }

        internal int Version { get; private set; }

        /// <summary>
        /// A copy of the rows of a class as they are now.
        /// </summary>
        internal List<RealmObject> Rows(Type aType)
        {
            lock (_lock)
                return _objects.TryGetValue(aType, out var rows) ? rows.ToList() : new List<RealmObject>();
        }

        internal void Write(Action aAction)
        {
            var told = new List<(Action<List<RealmObject>, int[]> Callback, SynchronizationContext Context, List<RealmObject> Rows, int[] Inserted)>();
            lock (_lock)
            {
                if (_before != null)
                    throw new InvalidOperationException("The realm is already in a write transaction.");
                _before = _objects.ToDictionary(x => x.Key, x => x.Value.ToList());
                try
                {
                    aAction();
                }
                catch
                {
                    _objects = _before;
                    _before = null;
                    throw;
                }
                foreach (var subscriber in _subscribers)
                {
                    var before = _before.TryGetValue(subscriber.Type, out var rows) ? rows : new List<RealmObject>();
                    var after = _objects.TryGetValue(subscriber.Type, out rows) ? rows : new List<RealmObject>();
                    var inserted = Enumerable.Range(0, after.Count).Where(i => !before.Contains(after[i])).ToArray();
                    if (inserted.Length > 0 || before.Any(x => !after.Contains(x)))
                        told.Add((subscriber.Callback, subscriber.Context, after.ToList(), inserted));
                }
                _before = null;
                Version++;
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonSerializer.Serialize(
                    _objects.ToDictionary(x => x.Key.AssemblyQualifiedName, x => x.Value.Cast<object>().ToList())));
            }
            foreach (var change in told)
            {
                if (change.Context == null)
                    change.Callback(change.Rows, change.Inserted);
                else
                    change.Context.Post(_ => change.Callback(change.Rows, change.Inserted), null);
            }
        }

        internal void Add(RealmObject aItem)
        {
            lock (_lock)
            {
                InTransaction();
                var type = aItem.GetType();
                if (!_objects.ContainsKey(type))
                    _objects[type] = new List<RealmObject>();
                _objects[type].Add(aItem);
            }
        }

        internal void RemoveAll(Type aType)
        {
            lock (_lock)
            {
                InTransaction();
                _objects.Remove(aType);
            }
        }

        internal IDisposable Subscribe(Type aType, Action<List<RealmObject>, int[]> aCallback)
        {
            var subscriber = (aType, aCallback, SynchronizationContext.Current);
            lock (_lock)
                _subscribers.Add(subscriber);
            return new Unsubscriber(() =>
            {
                lock (_lock)
                    _subscribers.Remove(subscriber);
            });
        }

        private void InTransaction()
        {
            if (_before == null)
                throw new InvalidOperationException("Cannot modify managed objects outside of a write transaction.");
        }

        private class Unsubscriber : IDisposable
        {
            private readonly Action _action;

            public Unsubscriber(Action aAction)
            {
                _action = aAction;
            }

            public void Dispose() => _action();
        }
    }
}
