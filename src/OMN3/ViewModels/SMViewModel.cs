using System;
using System.Collections.ObjectModel;
using OMN3.Commands;
using OMN3.Extensions;
using OMN3.Resources;
using ALVATIA.Models;
using OMN3.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class SMViewModel : BaseViewModel
    {
        private WpStyle _currentWpStyle;
        private LineStyle _currentLineStyle;

        private ObservableCollection<string> _transparencyObs;
        private ObservableCollection<string> _transparencyObsFont;
        private ObservableCollection<string> _transparencyObsBackground;

        private ObservableCollection<string> _font;
        private ObservableCollection<string> _fontSize;
        private int _size;

        /// <summary>
        /// Every setter from here on writes into CurrentLineStyle or CurrentWpStyle, so both must
        /// be set before any binding pushes a value.
        /// </summary>
        public Color LineColor
        {
            set
            {
                var color = value;
                CurrentLineStyle.LineColor.SetFromXFColor(color);
                UpdateStyleLineUI();
            }
        }

        public Color TextColor
        {
            set
            {
                var color = value;
                CurrentWpStyle.FontColor.SetFromXFColor(color);
                UpdateStyleWpUI();
            }
        }

        public Color BackgroundColor
        {
            set
            {
                CurrentWpStyle.BackgroundColor.SetFromXFColor(value);
                UpdateStyleWpUI();
            }
        }

        /// <summary>
        /// Edits the default line and waypoint styles until others are chosen.
        /// </summary>
        public SMViewModel()
        {
            _currentLineStyle = MelvatraStyleManager.LineStyles[MelvatraStyleManager.DefaultLineStyleName];
            _currentWpStyle = MelvatraStyleManager.WpStyles[MelvatraStyleManager.DefaultWpStyleName];

            _transparencyObs = new ObservableCollection<string>();
            _transparencyObsFont = new ObservableCollection<string>();
            _transparencyObsBackground = new ObservableCollection<string>();

            FillTranparencyCollection(_transparencyObs);
            TransparencyObsFont = _transparencyObsFont;
            // Both properties are given the font collection.
            TransparencyObsBackground = _transparencyObsFont;

            _font = new ObservableCollection<string>();
            _fontSize = new ObservableCollection<string>();


            // A second fill on the same collection, so it holds every entry twice.
            FillTranparencyCollection(_transparencyObs);
        }

        public Command CommandTextColor { get; set; }

        public RelayCommand NewLineCommand { get; internal set; }

        public RelayCommand NewWpCommand { get; internal set; }

        public RelayCommand DeleteLineCommand { get; internal set; }

        public RelayCommand DeleteWpCommand { get; internal set; }

        public ObservableCollection<string> Font
        {
            set => _font = value;
        }

        public string FontSelected
        {
            set 
            {
                if (value != null)
                {
                    CurrentWpStyle.Font = value;
                    UpdateStyleWpUI();
                }
            }
        }

        public bool UseBackground
        {
            set
            {
                CurrentWpStyle.BackgroundUse = value;
                UpdateStyleWpUI();
            }
        }

        public ObservableCollection<string> FontSize
        {
            set => _fontSize = value;
        }

        public string FontSizeSelected
        {
            set
            {
                if (value != null)
                {
                    // Convert.ToInt32 throws FormatException on a non-numeric string, and the
                    // style stays unchanged.
                    CurrentWpStyle.FontSize = Convert.ToInt32(value);
                    UpdateStyleWpUI();
                }
            }
        }

        // transparency
        public ObservableCollection<string> TransparencyObs
        {
            set
            {
                _transparencyObs = value;
            }
        }

        public ObservableCollection<string> TransparencyObsFont
        {
            set
            {
                _transparencyObsFont = value;
            }
        }

        public ObservableCollection<string> TransparencyObsBackground
        {
            set
            {
                _transparencyObsBackground = value;
            }
        }

        public string TransparencySelected
        {
            set
            {
            }
        }

        public string TransparencySelectedFont
        {
            set
            {
                if (value != null && int.TryParse(value.Replace('%', ' '), out int check))
                {
                    UpdateStyleLineUI();
                }
            }
        }

        public string TransparencySelectedBackground
        {
            set
            {
                if(! String.IsNullOrEmpty(value))
                {
                    if(value == "Text Only")
                    {
                        // The "Text Only" choice bypasses number parsing and sets the background
                        // alpha to zero.
                        CurrentWpStyle.BackgroundAlpha = 0;
                    }
                    else
                    {
                       // Takes a fraction from the selected string and inverts it onto a 0-255
                       // alpha, so a higher selection gives a more transparent background; e.g.
                       // 0.2 gives 255 - 51 = 204.
                       CurrentWpStyle.BackgroundAlpha = (byte)(255.0 - (SharedDefinitions.ConvertStringToDouble(value) * 255.0));
                    }
                    UpdateStyleWpUI();
                }
            }
        }

        //Styles

        public ObservableCollection<WpStyle> WpStylesObs { get; } = new ObservableCollection<WpStyle>();

        public ObservableCollection<LineStyle> LineStylesObs { get; } = new ObservableCollection<LineStyle>();

        public bool MarkersTick
        {
            set
            {
                CurrentLineStyle.MarkersTick = value; 
                UpdateStyleLineUI();
            }
        }

        public bool MarkersArrow
        {
            set
            {
                CurrentLineStyle.MarkersArrow = value;
                UpdateStyleLineUI();
            }
        }

        public int LineWidth
        {
            set
            {
                // Convert.ToByte throws OverflowException outside 0-255, and the style stays
                // unchanged.
                CurrentLineStyle.LineWidth = Convert.ToByte(value);
                UpdateStyleLineUI();
            }
        }

        public LineStyle CurrentLineStyle => _currentLineStyle;

        public WpStyle CurrentWpStyle => _currentWpStyle;

        public int WpSize
        {
            set
            {
                CurrentWpStyle.Size = value;
                UpdateStyleWpUI();
            }

        }

        public bool ShowIcon
        {
            set
            {
                CurrentWpStyle.ShowIcon = value;
                UpdateStyleWpUI();
            }
        }

        public bool ShowName
        {
            set
            {
                CurrentWpStyle.ShowName = value;
                UpdateStyleWpUI();


            }
        }

        public bool ShowComment
        {
            set
            {
                CurrentWpStyle.ShowComment = value;
                UpdateStyleWpUI();
            }
        }

        public bool ShowDescription
        {
            set
            {
                CurrentWpStyle.ShowDescription = value;
                UpdateStyleWpUI();
            }
        }

        /// <summary>
        /// Adds "0 %", then 20 to 100 in steps of 20, then "100%", giving seven entries.
        /// </summary>
        private void FillTranparencyCollection(ObservableCollection<string> aCollection)
        {
            aCollection.Add("0 %");
            for (int ii = 20; ii <= 100; ii += 20)
            {
                aCollection.Add(ii.ToString() + " %");
            }

            aCollection.Add("100%");
            return;
        }


        /// <summary>
        /// Sets the red, green and blue channels of all three colours to 128; alpha and the other
        /// style fields keep their values.
        /// </summary>
        public void Reset()
        {
            CurrentLineStyle.LineColor.A128R = 128;
            CurrentLineStyle.LineColor.A128G = 128;
            CurrentLineStyle.LineColor.A128B = 128;

            CurrentWpStyle.FontColor.A128R = 128;
            CurrentWpStyle.FontColor.A128G = 128;
            CurrentWpStyle.FontColor.A128B = 128;

            CurrentWpStyle.BackgroundColor.A128R = 128;
            CurrentWpStyle.BackgroundColor.A128G = 128;
            CurrentWpStyle.BackgroundColor.A128B = 128;
        }

        /// <summary>
        /// Writes the line style to the app property store on the main thread, then starts a save
        /// that is not awaited, so the save can begin before the properties are written.
        /// </summary>
        public void UpdateStyleLineUI()
        {
            // Set the UI
            MainThread.BeginInvokeOnMainThread( () =>
            {
                Application.Current.Properties["LINE-COLOR"] = CurrentLineStyle.LineColor.GetColorHex();
                CurrentLineStyle.LineColor.SaveAsHex("LINE-COLOR-HEX");

                Application.Current.Properties["LINE-TRACKPTS"] = CurrentLineStyle.MarkersArrow ? "true" : "false";

                Application.Current.Properties["LINE-TICK"] = CurrentLineStyle.MarkersTick ? "true" : "false";

                Application.Current.Properties["LINE-WIDTH"] = CurrentLineStyle.LineWidth;

            });
            // The returned task is discarded, so a failed save is never reported to the caller.
            _ = LineStyle.SaveAsync(CurrentLineStyle);

        }

        /// <summary>
        /// Writes the waypoint style to the app property store on the main thread, then starts a
        /// save that is not awaited.
        /// </summary>
        public void UpdateStyleWpUI()
        {
            // Set the UI
            MainThread.BeginInvokeOnMainThread(() =>
           {
            CurrentWpStyle.FontColor.SaveAsHex("TEXT-COLOR");
               CurrentWpStyle.BackgroundColor.SaveAsHex("BACKGROUND-COLOR");

               Application.Current.Properties["TEXT-SIZE"] = CurrentWpStyle.Size;
               Application.Current.Properties["TEXT-SIGN"] = CurrentWpStyle.ShowIcon ? "true" : "false";
               Application.Current.Properties["TEXT-NAME"] = CurrentWpStyle.ShowName ? "true" : "false";
               Application.Current.Properties["TEXT-COMMENT"] = CurrentWpStyle.ShowComment ? "true" : "false";
               Application.Current.Properties["TEXT-DESCR"] = CurrentWpStyle.ShowDescription ? "true" : "false";
               Application.Current.Properties["TEXT-USE-BACKGROUND"] = CurrentWpStyle.BackgroundUse ? "true" : "false";
               // This runs after the Size write to the same key, so "TEXT-SIZE" ends up holding
               // FontSize.
               Application.Current.Properties["TEXT-SIZE"] = CurrentWpStyle.FontSize;
               Application.Current.Properties["TEXT-FORMAT-GENERAL"] = CurrentWpStyle.Font;



           });
            _ = WpStyle.SaveAsync(CurrentWpStyle);
        }
    }
}
