// Stand-in for the Azure Mobile Apps client (Microsoft.Azure.Mobile.Client) and the service behind
// it, which are not here. The service's tables are kept in the folder the client is made with (the
// "cloud"), one JSON file a table holding an array of records, so that installations that name one
// folder share them. The service gives each record a new "version" whenever it is written, refuses a
// change that carries another version than the one it holds (412, or 409 for an id it has), and
// marks a deleted record "deleted" instead of dropping it. While another installation writes a
// table, its file is locked and the client waits for it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceClient
    {
        private readonly string _folder;

        public MobileServiceClient(string mobileAppUri)
        {
            _folder = mobileAppUri;
        }

        public MobileServiceTable GetTable(string tableName)
        {
            return new MobileServiceTable(Path.Combine(_folder, tableName + ".json"), tableName);
        }
    }

    /// <summary>
    /// One table of the service.
    /// </summary>
    public class MobileServiceTable
    {
        private readonly string _fileName;

        public MobileServiceTable(string fileName, string tableName)
        {
            _fileName = fileName;
            TableName = tableName;
        }

        public string TableName { get; }

        /// <summary>
        /// Every record of the table, the deleted ones too.
        /// </summary>
        public Task<JArray> ReadAsync() => WithTableAsync(records => records);

        public Task<JObject> InsertAsync(JObject item) => WriteAsync(item, (records, held) =>
        {
            if (held != null)
                throw Refused(HttpStatusCode.Conflict, held);
            records.Add(item = (JObject)item.DeepClone());
            return item;
        });

        public Task<JObject> UpdateAsync(JObject item) => ChangeAsync(item, held => held.Replace(item = (JObject)item.DeepClone()), () => item);

        public Task<JObject> DeleteAsync(JObject item) => ChangeAsync(item, held => held["deleted"] = true, null);

        public Task<JObject> UndeleteAsync(JObject item) => ChangeAsync(item, held => held["deleted"] = false, null);

        /// <summary>
        /// Changes the record the service holds when the item carries its version, and gives it
        /// back with a new version.
        /// </summary>
        private Task<JObject> ChangeAsync(JObject item, Action<JObject> change, Func<JObject> changed)
        {
            return WriteAsync(item, (records, held) =>
            {
                if (held == null)
                    throw Refused(HttpStatusCode.NotFound, null);
                if ((string)held["version"] != (string)item["version"])
                    throw Refused(HttpStatusCode.PreconditionFailed, held);
                change(held);
                return changed?.Invoke() ?? held;
            });
        }

        private Task<JObject> WriteAsync(JObject item, Func<JArray, JObject, JObject> write)
        {
            return WithTableAsync(records =>
            {
                var result = write(records, records.OfType<JObject>().FirstOrDefault(r => (string)r["id"] == (string)item["id"]));
                result["version"] = Guid.NewGuid().ToString("N");
                return (JObject)result.DeepClone();
            }, true);
        }

        private static MobileServiceInvalidOperationException Refused(HttpStatusCode status, JObject held)
        {
            var response = new HttpResponseMessage(status)
            {
                Content = new StringContent(new JObject { ["item"] = held }.ToString())
            };
            return new MobileServiceInvalidOperationException($"The service refused the change ({(int)status}).", response);
        }

        /// <summary>
        /// Runs the work on the table's records with its file locked, waiting while another holds
        /// it; the records are written back when the work changes them.
        /// </summary>
        private async Task<T> WithTableAsync<T>(Func<JArray, T> work, bool write = false)
        {
            while (true)
            {
                FileStream file;
                try
                {
                    file = new FileStream(_fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException e) when (File.Exists(_fileName) && !(e is FileNotFoundException || e is DirectoryNotFoundException))
                {
                    await Task.Delay(100);
                    continue;
                }
                using (file)
                {
                    var text = new StreamReader(file).ReadToEnd();
                    var records = text.Length == 0 ? new JArray() : JArray.Parse(text);
                    var result = work(records);
                    if (write)
                    {
                        file.SetLength(0);
                        file.Position = 0;
                        using (var writer = new StreamWriter(file))
                            writer.Write(records.ToString(Formatting.Indented));
                    }
                    return result;
                }
            }
        }
    }

    /// <summary>
    /// A change to one record, pushed to the service through the sync handler.
    /// </summary>
    public class MobileServiceTableOperation : IMobileServiceTableOperation
    {
        private readonly MobileServiceTable _table;
        private readonly JObject _item;

        public MobileServiceTableOperation(MobileServiceTable table, MobileServiceTableOperationKind kind, JObject item)
        {
            _table = table;
            _item = item;
            Kind = kind;
        }

        public string TableName => _table.TableName;

        public MobileServiceTableOperationKind Kind { get; }

        public Task<JObject> ExecuteAsync()
        {
            switch (Kind)
            {
                case MobileServiceTableOperationKind.Insert:
                    return _table.InsertAsync(_item);
                case MobileServiceTableOperationKind.Delete:
                    return _table.DeleteAsync(_item);
                case MobileServiceTableOperationKind.Undelete:
                    return _table.UndeleteAsync(_item);
                default:
                    return _table.UpdateAsync(_item);
            }
        }

        public Task<JObject> GetTableItem() => Task.FromResult(_item);
    }
}
