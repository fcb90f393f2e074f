/*
 * Applies a light or dark theme by replacing the application's whole resource dictionary, and
 * keeps the choice under the "Theme" setting. LoadTheme applies the stored theme at start-up, and
 * SaveTheme stores a new one and applies it. ThemeChanged subscribers are notified after every
 * swap.
 */
using System;
using Xamarin.Forms;
using OMN3;
using OMN3.Services;
using Microsoft.Extensions.DependencyInjection;

namespace OMN3.ThemeResources
{
    public class ThemeManager
    {
        public enum Themes
        {
            Light,
            Dark
        }

        public static ThemeChangedDelegate ThemeChanged;

        /// <summary>
        /// Loads and applies the given theme
        /// </summary>
        /// <param name="theme"></param>
        public static void ChangeTheme(Themes theme)
        {
            // Does nothing, and raises no event, when there is no Forms application yet.
            if (Application.Current == null) return;

            switch (theme)
            {
                case Themes.Dark:
                    Application.Current.Resources = new DarkTheme();
                    break;
                case Themes.Light:
                    Application.Current.Resources = new LightTheme();
                    break;
                // Values outside the enum fall back to Light.
                default:
                    Application.Current.Resources = new LightTheme();
                    break;
            }
            
            if (ThemeChanged != null)
                ThemeChanged();
        }

        public static void LoadTheme()
        {
            ChangeTheme(CurrentTheme);
        }

        /// <summary>
        /// The theme kept in the settings.
        /// </summary>
        public static Themes CurrentTheme
        {
            get
            {
                var settingService = Startup.ServiceProvider.GetRequiredService<IJsonSettingsService>();
                // A missing setting gives "Dark". A stored value that doesn't parse, such as
                // "Blue", leaves theme at default(Themes), which is Light. Needs Startup.Init to
                // have run.
                Enum.TryParse(settingService.GetSetting("Theme", "Dark"), out Themes theme);
                return theme;
            }
        }

        /// <summary>
        /// Keeps the theme in the settings and applies it.
        /// </summary>
        public static void SaveTheme(Themes theme)
        {
            // ToString writes "Light" or "Dark", which CurrentTheme parses back.
            Startup.ServiceProvider.GetRequiredService<IJsonSettingsService>().SetSetting("Theme", theme.ToString());
            ChangeTheme(theme);
        }
    }
}
