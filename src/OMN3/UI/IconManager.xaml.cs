/*
 * Shows the icon chooser as a radial menu with one entry per icon group of an
 * IconManagerViewModel. ShowMenu builds each menu into a fresh grid and sends it through
 * MessagingCenter under "gridCreated", and the constructor's subscription puts it into menuHost.
 * Picking a group sets the folder index. A change to Folders or that index rebuilds the menu once
 * OnBindingContextChange has hooked the view model. Picking an icon records it and, unless the
 * command choice is None, makes it Result and closes the page.
 */
using System;
using System.Linq;
using OMN3.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.RadialMenu;
using System.ComponentModel;
using OMN3.ViewModels;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconManager : ContentPage, IModalResult
    {
        public IconManager()
        {
            // Subscribed before ShowMenu runs because MessagingCenter hands the grid to
            // subscribers during Send; the menuHost check drops a grid that arrives before
            // InitializeComponent has created that element.
            MessagingCenter.Subscribe<string, Grid>(this, "gridCreated", (aSender, aGrid) =>
            {
                if (menuHost != null)
                    menuHost.Content = aGrid;
            });
            InitializeComponent();

            // ShowMenu reads IconVM.IconOptionGroups straight away, so the XAML must set a binding
            // context of type IconManagerViewModel.
            IconVM = this.BindingContext as IconManagerViewModel;
            
            ShowMenu(IconVM);
        }

        public IconManagerViewModel IconVM { get; private set; }

        /// <summary>
        /// The icon chosen, once one is; null when the page closed without one.
        /// </summary>
        public object Result { get; private set; }

        /// <summary>
        /// Async void: exceptions from ShowAsync are not observed by the caller. The viewModel parameter
        /// is ignored; IconVM is read instead.
        /// </summary>
        private async void ShowMenu(INotifyPropertyChanged viewModel)
        {
            var menu = new SfRadialMenu();
            // Each item's command passes the group itself as sender with null event args, which
            // ItemSelected takes as a folder choice; "#" is prepended, so Colour holds hex digits
            // only, e.g. "FF8800" becomes "#FF8800".
            foreach (var g in IconVM.IconOptionGroups)
            {
                var item = new SfRadialMenuItem()
                {
                    Text = g.Title,
                    IconSource = g.Image,
                    IconColor = Color.Black,
                    BackgroundColor = Color.FromHex("#"+g.Colour),
                    TextColor = Color.Black,
                    StyleId = g.Title,
                    IconWidthRequest = 20,
                    IconHeightRequest = 20,
                    Command = new Command(o => ItemSelected(g, null))
                };

                menu.Items.Add(item);
            }
            menu.InnerCanvasHeightRequest = 50;
            menu.ShowNavigationButton = false;
            
            var layout = new Grid()
            {
                BackgroundColor = Color.FromHex("#80808080"),
                Padding = 0,
                Margin = 0,
                InputTransparent = false
            };
            
            layout.Children.Add(menu);
                
            // Each call sends a new grid, so a rebuild replaces the whole menu in menuHost rather
            // than updating it.
            MessagingCenter.Send<string, Grid>("GridCreated","gridCreated", layout);
                        
            await menu.ShowAsync();
        }
        
        private void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item must be a Command, otherwise itemCommand is null and Execute throws.
            Command itemCommand = e.Item as Command;
            itemCommand.Execute("");
        }

        private void ItemLongTapped(object sender, ItemTappedEventArgs e)
        {
        }

        private void PickerUnfocused(object sender, EventArgs e)
        {
            Command itemCommand = ((Picker)sender).SelectedItem as Command;
            itemCommand?.Execute("");
        }

        /// <summary>
        /// A menu entry shows its folder's icons; an icon chosen in the list is the page's result
        /// and closes it.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender is IconOptionGroup group)
            {
                // Matches the folder whose DirectoryName equals the group title; with no match
                // FirstOrDefault gives null and IndexOf gives -1.
                IconVM.SelectedFolderIndexValue = IconVM.Folders.IndexOf(IconVM.Folders.FirstOrDefault(f => f.DirectoryName == group.Title));
                return;
            }

            if (e?.SelectedItem is MelvatraIcon icon)
            {
                IconVM.SelectedIcon = icon;
                // With SelectCommandEnum.None the icon is only marked as selected and the page
                // stays open.
                if (IconVM.SelectedCommandChoice == SelectCommandEnum.None)
                    return;
                Result = icon;
                IconVM.Select(icon);
                Close();
            }
        }


        public void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Leaves the way the page came in: a pop when other pages sit below it on the navigation
        /// stack, else a modal pop, else closing the icon manager window resolved from App.
        /// </summary>
        private async void Close()
        {
            if (Navigation.NavigationStack.Count > 1)
                await Navigation.PopAsync();
            else if (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
            else
                App.Resolve<TelreTra.Interfaces.CoreWindows.IIconManagerWindow>().Close();
        }

        /// <summary>
        /// Gives the chosen icon to whoever it is chosen for.
        /// </summary>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            IconVM.SelectCommand.Execute(null);
        }


        private void OnBindingContextChange(object sender, EventArgs e)
        {
            IconVM = this.BindingContext as IconManagerViewModel;
            if (IconVM == null)
                return;
            // Only changes to Folders or SelectedFolderIndexValue rebuild the menu; other property
            // changes are ignored.
            IconVM.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == nameof(IconManagerViewModel.Folders) || a.PropertyName == nameof(IconManagerViewModel.SelectedFolderIndexValue))
                    ShowMenu(IconVM);
            };

            ShowMenu(IconVM);
        }
    }
}
