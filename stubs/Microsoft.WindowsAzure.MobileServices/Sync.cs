// Stand-in for the offline sync part of the Azure Mobile Apps client (Microsoft.Azure.Mobile.Client),
// which is not served here: the handler a sync context hands each pushed table operation to.
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public enum MobileServiceTableOperationKind
    {
        Insert,
        Update,
        Delete,
        Undelete
    }

    /// <summary>
    /// A change to one record of a table, waiting to be pushed to the server.
    /// </summary>
    public interface IMobileServiceTableOperation
    {
        string TableName { get; }

        MobileServiceTableOperationKind Kind { get; }

        /// <summary>
        /// Sends the change to the server and gives back the record the server kept.
        /// </summary>
        Task<JObject> ExecuteAsync();

        /// <summary>
        /// The record as the local table holds it.
        /// </summary>
        Task<JObject> GetTableItem();
    }

    public interface IMobileServiceSyncHandler
    {
        /// <summary>
        /// Pushes one operation; the record returned is kept in the local table.
        /// </summary>
        Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation);
    }
}
