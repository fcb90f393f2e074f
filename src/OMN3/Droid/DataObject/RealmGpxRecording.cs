/*
 * Realm record with an integer primary key, an owner id and a creation time; Preserve keeps the
 * members and constructor from being linked away.
 */
using System;
using Realms;

namespace OMN3.Droid.DataObject
{
    public class RealmGpxRecording : RealmObject
    {
        [PrimaryKey, Preserve]
        public int Id { get; set; }
        
        [Preserve]
        public string DatabaseId { get; set; }

        [Preserve]
        public DateTimeOffset Created { get; set; }

        [Preserve]
        public RealmGpxRecording() { }
    }
}
