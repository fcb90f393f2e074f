/*
 * Holds a file name length limit and a serialization binder that resolves types by their name
 * alone.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace TelreTra.Models.Legacy
{
    [Serializable()]
    public static class MapPackage
    {
        public const int MaxFileNameSize = 256;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteHeaderAndIndices(Stream stream, Melvatra_conversion_Tool.MapPackageHeader header, Melvatra_conversion_Tool.Indices indices)
        {
        }

        public class IgnoreAssemblyBinder : SerializationBinder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public IgnoreAssemblyBinder() { }

            /// <summary>
            /// The assembly name is ignored; Type.GetType with a plain name searches only the
            /// calling assembly and the core library, and returns null when nothing matches.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
                => Type.GetType(typeName);
        }
    }
}
