/*
 * Pairs a user's integer id with an expiry DateTime; both are plain settable properties.
 */
using System;
using System.Runtime.CompilerServices;

using SQLite;

using ALVATIA.Grids;

namespace TelreTra.DataObject
{
    public class MyMapsBytes
    {
        int _userId;

        public int UserId { get => _userId; set => _userId = value; }
        public DateTime Expires { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyMapsBytes() : base()
        { }
    }
}
