// Stand-in for SfRadialMenu of Syncfusion's Xamarin radial menu (Syncfusion.XForms.RadialMenu): a
// Forms content view that shows its items while it is open; tapping an item runs the item's command
// and closes the menu.
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Syncfusion.XForms.RadialMenu
{
    public class SfRadialMenu : ContentView
    {
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfRadialMenu), false,
                propertyChanged: (b, o, n) => ((SfRadialMenu)b).OnIsOpenChanged((bool)n));

        private readonly StackLayout _itemsLayout = new StackLayout { IsVisible = false };
        private TaskCompletionSource<bool> _closed;

        public SfRadialMenu()
        {
            Content = _itemsLayout;
            Items.CollectionChanged += (s, e) =>
            {
                _itemsLayout.Children.Clear();
                foreach (var item in Items)
                {
                    item.Menu = this;
                    _itemsLayout.Children.Add(item);
                }
            };
        }

        public ObservableCollection<SfRadialMenuItem> Items { get; } = new ObservableCollection<SfRadialMenuItem>();

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Closed: the items are not shown.
        /// </summary>
        public bool IsHidden
        {
            get => !IsOpen;
            set => IsOpen = !value;
        }

        /// <summary>
        /// The height of the menu's centre, from which the items open.
        /// </summary>
        public double InnerCanvasHeightRequest { get; set; }

        /// <summary>
        /// Whether the menu shows a button in its centre to go back from a sub-menu.
        /// </summary>
        public bool ShowNavigationButton { get; set; }

        /// <summary>
        /// Opens the menu; the task ends when the menu closes.
        /// </summary>
        public Task ShowAsync()
        {
            IsOpen = true;
            return _closed.Task;
        }

        public void Close()
        {
            IsOpen = false;
        }

        private void OnIsOpenChanged(bool isOpen)
        {
            _itemsLayout.IsVisible = isOpen;
            if (isOpen)
            {
                _closed = new TaskCompletionSource<bool>();
            }
            else
            {
                _closed?.TrySetResult(true);
            }
        }
    }
}
