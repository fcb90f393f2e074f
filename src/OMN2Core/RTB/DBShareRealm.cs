using System.IO;
using Realms;

namespace OMN2Core.RTB
{
    /// <summary>
    /// Opens a notes store: the default one in the app's data folder, or the one at a path.
    /// </summary>
    public static class DBShareRealm
    {
        public static Realm ConnectWithDB()
        {
            return ConnectWithDB(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "notes.realm"));
        }

        public static Realm ConnectWithDB(string aPath)
        {
            return Realm.GetInstance(aPath);
        }
    }
}
