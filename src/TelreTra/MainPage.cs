using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace TelreTra
{
    /// <summary>
    /// The parts of the main window that the GPX code updates: the point list, and the header and
    /// footer texts. The home page hands its views in.
    /// </summary>
    public static class MainPage
    {
        public static RootView CurrentRootView { get; set; } = new RootView();

        public static TextItem TextSubHeaderVersion { get; set; }

        public static IList<string> HeaderCntStats { get; set; }

        public static IList<string> FooterInfoItems { get; set; }

        public static TextItem FooterInfo { get; set; }

        public static RootView GetCurrentRootView()
        {
            return CurrentRootView;
        }

        public class RootView
        {
            /// <summary>
            /// The list of the selected collection's points.
            /// </summary>
            public View OListView { get; set; }
        }

        /// <summary>
        /// A line of text that a label of the window shows.
        /// </summary>
        public class TextItem : INotifyPropertyChanged
        {
            private string _text;

            public event PropertyChangedEventHandler PropertyChanged;

            public string Text => _text;

            public void SetText(string aText)
            {
                _text = aText;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
            }
        }
    }
}
