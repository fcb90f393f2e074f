/*
 * Opens or closes a node of the GPX tree by setting the item's expanded flag.
 */
using OMN2Core.GPX;

namespace RENVAVAN.ViewModels
{
    public static class TreeViewItemExtensions
    {
        public static void Expand(this TreeViewItemBase aItem)
        {
            aItem.IsExpanded = true;
        }

        public static void Collapse(this TreeViewItemBase aItem)
        {
            aItem.IsExpanded = false;
        }
    }
}
