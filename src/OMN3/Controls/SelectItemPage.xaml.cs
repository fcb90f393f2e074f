/*
 * A page that pops itself off the navigation stack when an item is tapped or when the user
 * cancels; ItemSelectedEventArgs carries a chosen item as a string.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.Controls
{
    public partial class SelectItemPage : ContentPage
    {
        public SelectItemPage (string[] items)
        {
        }

        /// <summary>
        /// Any tapped item closes the page, the same as cancelling.
        /// </summary>
        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            this.ClosePage();
        }

        public void OnCancel(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        public void ClosePage()
        {
            // Remove this page from the navigation stack.
            Navigation.PopAsync();
        }
    }

    public class ItemSelectedEventArgs : EventArgs
    {
        public string Item { set; get; }
    }
}
