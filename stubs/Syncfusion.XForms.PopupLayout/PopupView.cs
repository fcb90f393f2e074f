// Stand-in for PopupView of Syncfusion's Xamarin popup (Syncfusion.XForms.PopupLayout): the popup of
// an SfPopupLayout, a header title, the body its ContentTemplate makes, and an accept button (also a
// decline button with AppearanceMode.TwoButton), named AcceptButton and DeclineButton. A button runs
// its command, then closes the popup.
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class PopupView : ContentView
    {
        private readonly SfPopupLayout _layout;
        private readonly Label _header = new Label { FontAttributes = FontAttributes.Bold };
        private readonly Button _accept = new Button { StyleId = "AcceptButton", Text = "OK" };
        private readonly Button _decline = new Button { StyleId = "DeclineButton", Text = "Cancel", IsVisible = false };
        private readonly StackLayout _footer;
        private AppearanceMode _appearanceMode;

        internal PopupView(SfPopupLayout layout)
        {
            _layout = layout;
            _footer = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _accept, _decline } };
            Content = new StackLayout { Children = { _header, Body, _footer } };
            _accept.Clicked += (s, e) => Answer(AcceptCommand);
            _decline.Clicked += (s, e) => Answer(DeclineCommand);
        }

        public string HeaderTitle
        {
            get => _header.Text;
            set => _header.Text = value;
        }

        public bool ShowHeader
        {
            get => _header.IsVisible;
            set => _header.IsVisible = value;
        }

        public bool ShowFooter
        {
            get => _footer.IsVisible;
            set => _footer.IsVisible = value;
        }

        public AppearanceMode AppearanceMode
        {
            get => _appearanceMode;
            set
            {
                _appearanceMode = value;
                _decline.IsVisible = value == AppearanceMode.TwoButton;
            }
        }

        public string AcceptButtonText
        {
            get => _accept.Text;
            set => _accept.Text = value;
        }

        public string DeclineButtonText
        {
            get => _decline.Text;
            set => _decline.Text = value;
        }

        public ICommand AcceptCommand { get; set; }

        public ICommand DeclineCommand { get; set; }

        /// <summary>
        /// Makes the body anew each time the popup opens.
        /// </summary>
        public DataTemplate ContentTemplate { get; set; }

        internal ContentView Body { get; } = new ContentView();

        private void Answer(ICommand command)
        {
            command?.Execute(null);
            _layout.Dismiss();
        }
    }
}
