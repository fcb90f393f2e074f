// Stand-in for the Realm database package (Realms), which is not served here: the base class of
// stored objects and the attributes its weaver puts on them.
using System;

namespace Realms
{
    /// <summary>
    /// An object that a realm stores.
    /// </summary>
    public class RealmObject
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class WovenAttribute : Attribute
    {
        public WovenAttribute(Type helperType)
        {
            HelperType = helperType;
        }

        public Type HelperType { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class WovenPropertyAttribute : Attribute
    {
    }
}

namespace Realms.Weaving
{
    /// <summary>
    /// The helper the weaver writes for each stored class.
    /// </summary>
    public interface IRealmObjectHelper
    {
        void CopyToRealm(RealmObject instance, bool update, bool skipDefaults);
    }
}
