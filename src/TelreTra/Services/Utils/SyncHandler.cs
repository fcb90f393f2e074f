/*
 * Handles each table operation the offline sync pushes: it runs the operation and returns the
 * result as a JObject. When the server rejects an operation with
 * MobileServiceInvalidOperationException, GpxDb inserts, updates and undeletes return the local
 * item. A GpxDb delete archives the server's copy when the error response carries one, and
 * otherwise reports deleted true. Other tables and operation kinds return null, and other
 * exceptions propagate.
 */
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelreTra.DataObject;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TelreTra.Services.Utils
{
    class SyncHandler : IMobileServiceSyncHandler
    {
        public async Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation)
        {
            // Serializes the result and parses it back to get a JObject.
            async Task<JObject> OperationAsync() => JObject.Parse(JsonConvert.SerializeObject(await operation.ExecuteAsync()));

            try
            {
                return await OperationAsync();
            }
            catch (MobileServiceInvalidOperationException e)
            {
                if (operation.TableName == "GpxDb")
                    switch (operation.Kind)
                    {
                        case MobileServiceTableOperationKind.Insert:
                        case MobileServiceTableOperationKind.Update:
                        case MobileServiceTableOperationKind.Undelete:
                            {
                                // Returning the local item instead of rethrowing keeps this error
                                // from propagating.
                                return JObject.Parse((await operation.GetTableItem()).ToString());
                            }
                        case MobileServiceTableOperationKind.Delete:
                            {
                                var result = JObject.Parse("{\"deleted\":true}");

                                // Takes the item property of the error response body; a body
                                // without it leaves gpx null and the default result in place.
                                var serverItem = JToken.Parse(await e.Response.Content.ReadAsStringAsync())["item"];
                                var gpx = serverItem == null ? null : JsonConvert.DeserializeObject<GpxDb>(serverItem.ToString());
                                // FilterMatched gpx on cloud to archive it

                                if (gpx != null)
                                {
                                    // The archive result, serialized and parsed, replaces the
                                    // default deleted result.
                                    result = JObject.Parse(await Task.Run(async () =>
                                    {
                                        return JsonConvert.SerializeObject(await gpx.ArchiveAsync());
                                    }));
                                }
                                return result;
                            }
                        default:
                            return null;
                    }

                return null;
            }
        }
    }
}
