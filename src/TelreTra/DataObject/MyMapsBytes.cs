using System;
using System.Runtime.CompilerServices;

using SQLite;

using ALVATIA.Grids;

namespace TelreTra.DataObject
{
    /// <summary>
    /// A per-user maps record with an expiry time.
    /// </summary>
    public class MyMapsBytes
    {
        int _userId;

        public int UserId { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public DateTime Expires { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyMapsBytes() : base()
        { }
    }
}
