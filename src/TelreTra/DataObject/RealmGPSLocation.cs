/*
 * Defines two Realm-stored records that share the same position fields. RealmGPSLocation is keyed
 * by a unique integer Id and carries a user id, while RealmTrackpoint has a Count and no primary
 * key. Each class names its nested RealmHelper in its Woven attribute, and Realm uses that
 * IRealmObjectHelper when copying an instance into a realm. Every member is marked Preserve so the
 * Xamarin linker keeps what Realm reaches at run time.
 */
using System;
using Xamarin.Forms;
using Realms;

namespace TelreTra.DataObject
{
    [Preserve(AllMembers = true)]
    [Woven(typeof(RealmGPSLocation.RealmHelper))]
    public class RealmGPSLocation : RealmObject
    {
        /// <summary>
        /// PrimaryKey makes Id unique in the realm, so adding a second location with the same Id
        /// fails unless the add is an update.
        /// </summary>
        [PrimaryKey]
        [Preserve]
        [WovenProperty]
        public int Id { get; set; }
        [Preserve]
        [WovenProperty]
        public string Name { get; set; }
        /// <summary>
        /// The id of the user whose device took the fix.
        /// </summary>
        [Preserve]
        [WovenProperty]
        public string DatabaseId { get; set; }
        [Preserve]
        [WovenProperty]
        public double Accuracy { get; set; }
        [Preserve]
        [WovenProperty]
        public double Altitude { get; set; }
        [Preserve]
        [WovenProperty]
        public double Heading { get; set; }
        [Preserve]
        [WovenProperty]
        public double Latitude { get; set; }
        [Preserve]
        [WovenProperty]
        public double Longitude { get; set; }
        [Preserve]
        [WovenProperty]
        public double Speed { get; set; }
        [Preserve]
        [WovenProperty]
        public DateTimeOffset Timestamp { get; set; }
        [Preserve]
        [WovenProperty]
        public double AltitudeAccuracy { get; set; }
        /// <summary>
        /// Realm needs this public parameterless constructor to build instances when reading stored
        /// locations back.
        /// </summary>
        [Preserve()]
        public RealmGPSLocation()
        {
        }
       
        /// <summary>
        /// The helper named by the Woven attribute, whose CopyToRealm Realm calls when an unmanaged
        /// instance is added.
        /// </summary>
        class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
        {
            [Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
            }
           
           
            [Preserve]
            public RealmHelper()
            {
            }
        }
    }
    [Preserve(AllMembers = true)]
    [Woven(typeof(RealmTrackpoint.RealmHelper))]
    public class RealmTrackpoint : RealmObject
    {
        /// <summary>
        /// Without a PrimaryKey here, two trackpoints with the same Count can both be stored.
        /// </summary>
        [Preserve]
        [WovenProperty]
        public int Count { get; set; }
        [Preserve]
        [WovenProperty]
        public string Name { get; set; }
        [Preserve]
        [WovenProperty]
        public double Accuracy { get; set; }
        [Preserve]
        [WovenProperty]
        public double Altitude { get; set; }
        [Preserve]
        [WovenProperty]
        public double Heading { get; set; }
        [Preserve]
        [WovenProperty]
        public double Latitude { get; set; }
        [Preserve]
        [WovenProperty]
        public double Longitude { get; set; }
        [Preserve]
        [WovenProperty]
        public double Speed { get; set; }
        [Preserve]
        [WovenProperty]
        public DateTimeOffset Timestamp { get; set; }
        [Preserve]
        [WovenProperty]
        public double AltitudeAccuracy { get; set; }
        /// <summary>
        /// Kept so that Realm can create trackpoints when it reads them back.
        /// </summary>
        [Preserve()]
        public RealmTrackpoint()
        {
            
        }
      
        class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
        {
            [Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
            }
           
            [Preserve]
            public RealmHelper()
            {
            }
        }
    }
}
