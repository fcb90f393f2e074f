// Stand-in for SfPopupLayout of Syncfusion's Xamarin popup (Syncfusion.XForms.PopupLayout): a Forms
// content view that holds a popup, its PopupView, which is open or closed; opening and closing raise
// Opened and Closed.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false,
                propertyChanged: (b, o, n) => ((SfPopupLayout)b).OnIsOpenChanged((bool)n));

        public SfPopupLayout()
        {
            PopupView = new PopupView { Parent = this };
        }

        public event EventHandler Opened;

        public event EventHandler Closed;

        /// <summary>
        /// The popup shown over the layout while it is open.
        /// </summary>
        public PopupView PopupView { get; }

        /// <summary>
        /// What the popup shows.
        /// </summary>
        public View View
        {
            get => PopupView.Content;
            set => PopupView.Content = value;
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
        /// Opens the popup with its top left corner at x, y of the layout.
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
            PopupView.IsVisible = isOpen;
            (isOpen ? Opened : Closed)?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The popup of an SfPopupLayout: a content view, visible while the popup is open.
    /// </summary>
    public class PopupView : ContentView
    {
        public PopupView()
        {
            IsVisible = false;
        }
    }
}
