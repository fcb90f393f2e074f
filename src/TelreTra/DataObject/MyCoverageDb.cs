using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using Microsoft.WindowsAzure.MobileServices;


namespace TelreTra.DataObject
{
    /// <summary>
    /// Cloud record of a user's coverage as raw bytes. Id is sent as JSON "id" for the Azure Mobile
    /// Apps table.
    /// </summary>
    public class MyCoverageDb
    {
        int _id;
        byte[] _myCoverageBytes;

        [JsonProperty(PropertyName = "id")]
        public int Id { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public byte[] MyCoverageBytes { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyCoverageDb() : base()
        { }
    }
}
