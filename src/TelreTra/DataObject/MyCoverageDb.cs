/*
 * Pairs an integer Id, written to JSON as "id" through JsonProperty, with coverage data held as a
 * raw byte array.
 */
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using Microsoft.WindowsAzure.MobileServices;


namespace TelreTra.DataObject
{
    public class MyCoverageDb
    {
        int _id;
        byte[] _myCoverageBytes;

        [JsonProperty(PropertyName = "id")]
        public int Id { get => _id; set => _id = value; }
        public byte[] MyCoverageBytes { get => _myCoverageBytes; set => _myCoverageBytes = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyCoverageDb() : base()
        { }
    }
}
