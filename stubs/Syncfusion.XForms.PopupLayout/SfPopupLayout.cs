// Stand-in for SfPopupLayout of Syncfusion's Xamarin popup (Syncfusion.XForms.PopupLayout): a Forms
// content view with a popup, its PopupView. Opening the popup shows it as a modal page over the
// page of the element the layout is given as its Parent, else over the application's main page; its buttons run their commands and close it. Opening and closing raise
// Opened and Closed.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false,
                propertyChanged: (b, o, n) => ((SfPopupLayout)b).OnIsOpenChanged((bool)n));

        private ContentPage _page;

        public SfPopupLayout()
        {
            PopupView = new PopupView(this);
        }

        public event EventHandler Opened;

        public event EventHandler Closed;

        public PopupView PopupView { get; }

        private VisualElement _view;

        /// <summary>
        /// What the popup shows between its header and its buttons: a view, or a page's content.
        /// </summary>
        public VisualElement View
        {
            get => _view;
            set
            {
                _view = value;
                PopupView.Body.Content = value as View ?? (value as ContentPage)?.Content;
            }
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public void Show()
        {
            IsOpen = true;
        }

        /// <summary>
        /// Opens the popup with its top left corner at x, y.
        /// </summary>
        public void ShowPopup(double x, double y)
        {
            PopupView.TranslationX = x;
            PopupView.TranslationY = y;
            IsOpen = true;
        }

        public void Dismiss()
        {
            IsOpen = false;
        }

        private void OnIsOpenChanged(bool isOpen)
        {
            var navigation = (Parent as NavigableElement)?.Navigation ?? Application.Current?.MainPage?.Navigation;
            if (isOpen)
            {
                if (PopupView.ContentTemplate != null)
                {
                    View = (View)PopupView.ContentTemplate.CreateContent();
                }

                _page = new ContentPage { Title = PopupView.HeaderTitle, Content = PopupView };
                navigation?.PushModalAsync(_page);
                Opened?.Invoke(this, EventArgs.Empty);
                return;
            }

            if (navigation != null && navigation.ModalStack.LastOrDefault() == _page)
            {
                navigation.PopModalAsync();
            }

            if (_page != null)
            {
                _page.Content = null;
                _page = null;
            }

            Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum AppearanceMode
    {
        OneButton,
        TwoButton
    }
}
