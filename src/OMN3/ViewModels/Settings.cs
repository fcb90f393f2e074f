/*
 * Reads and writes the user's display and map data settings through Xamarin.Essentials
 * Preferences, each under a key from the Keys constants, and returns a default whenever no value
 * is stored. Flag formats are stored as ints and cast back, so a toggle reads the current set,
 * flips the given bits and writes the whole set back. The map root getter adds a trailing
 * separator when it is missing, and distance formatting converts metres to the unit StaticSettings
 * names before printing.
 */
using System.Globalization;
using ALVATIA.Grids;
using OMN3.Util;
using OMN3Example.Services.Utils;
using Xamarin.Essentials;
using Keys = OMN3.Const.Settings;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The user's display and map data settings, kept in Preferences.
    /// </summary>
    public static partial class Settings
    {
        private const CoordinateFlaggedType DefaultPositionFormat = CoordinateFlaggedType.Grid | CoordinateFlaggedType.AddLetterPair;

        public static CoordinateFlaggedType PositionFormatG => (CoordinateFlaggedType)Preferences.Get(Keys.PositionFormatG, (int)DefaultPositionFormat);

        public static CoordinateFlaggedType PositionFormatI => (CoordinateFlaggedType)Preferences.Get(Keys.PositionFormatI, (int)DefaultPositionFormat);

        public static CoordinateFlaggedType PositionFormatF => (CoordinateFlaggedType)Preferences.Get(Keys.PositionFormatF, (int)CoordinateFlaggedType.Grid);

        /// <summary>
        /// Turns the flag of the Great Britain position format on when off, off when on.
        /// </summary>
        public static void ToggleG(CoordinateFlaggedType aFlag)
        {
            // XOR flips only the bits passed in: with Grid|AddLetterPair stored, toggling
            // AddLetterPair leaves Grid, and toggling it again restores the pair.
            Preferences.Set(Keys.PositionFormatG, (int)(PositionFormatG ^ aFlag));
        }

        public static void ToggleI(CoordinateFlaggedType aFlag)
        {
            Preferences.Set(Keys.PositionFormatI, (int)(PositionFormatI ^ aFlag));
        }

        public static AppDataColorType KeepHoverColour
        {
            // The default combines both the primary and the secondary colour flags.
            get => (AppDataColorType)Preferences.Get(Keys.KeepHoverColour, (int)(AppDataColorType.PrimaryColour | AppDataColorType.SecondaryColour));
            set => Preferences.Set(Keys.KeepHoverColour, (int)value);
        }

        public static bool KeepEditColour
        {
            get => Preferences.Get(Keys.KeepEditColour, true);
            set => Preferences.Set(Keys.KeepEditColour, value);
        }

        public static bool KeepColour
        {
            get => Preferences.Get(Keys.KeepColour, true);
            set => Preferences.Set(Keys.KeepColour, value);
        }

        public static bool KeepSelectedEntityColour
        {
            get => Preferences.Get(Keys.KeepSelectedEntityColour, true);
            set => Preferences.Set(Keys.KeepSelectedEntityColour, value);
        }

        public static bool MovingMapData
        {
            // Unlike the Keep settings, this one defaults to false.
            get => Preferences.Get(Keys.MovingMapData, false);
            set => Preferences.Set(Keys.MovingMapData, value);
        }

        /// <summary>
        /// The folder the map data is kept in, ending in a separator.
        /// </summary>
        public static string ValidateMapRoot
        {
            get
            {
                // With no folder stored, the default is a "Tiles" folder under the app data
                // directory.
                var root = Preferences.Get(Keys.TileIODir, AppDir.Default(FileSystem.AppDataDirectory));
                // The trailing separator lets callers append file names directly, and a stored
                // path that already ends in one comes back unchanged.
                return root.EndsWith(System.IO.Path.DirectorySeparatorChar) ? root : root + System.IO.Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// A distance in metres in the user's distance unit, e.g. 5000 as "5 km" or "3.11 mi".
        /// </summary>
        public static string FormatDistanceDisplay(double aMetres)
        {
            // For example, 5000 m gives 5000 / 1609.344 = 3.1069, shown as "3.11 mi", or 5000 /
            // 0.3048 = 16404.199, shown as "16404.2 ft".
            switch (StaticSettings.DistanceUnit)
            {
                case GDDistanceUnit.Feet:
                    return Format(aMetres / 0.3048, "ft");
                case GDDistanceUnit.Metres:
                    return Format(aMetres, "m");
                // Both nautical mile units print the same way, at 1852 m to the mile.
                case GDDistanceUnit.NauticalMiles:
                case GDDistanceUnit.NauticalMilesDecimal:
                    return Format(aMetres / 1852.0, "NM");
                case GDDistanceUnit.Miles:
                    return Format(aMetres / 1609.344, "mi");
                // Any unit not listed above falls back to kilometres.
                default:
                    return Format(aMetres / 1000.0, "km");
            }
        }

        private static string Format(double aValue, string aUnit)
        {
            // "0.##" keeps at most two decimals and drops trailing zeros, so 3.0 prints as "3".
            // The invariant culture keeps a dot as the decimal separator on any device locale.
            return aValue.ToString("0.##", CultureInfo.InvariantCulture) + " " + aUnit;
        }
    }
}
