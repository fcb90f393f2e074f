/*
 * A page with a Syncfusion data grid of waypoints, kept in step with GPXManager, whose static
 * members hold the shared GPX state. Selection flows both ways. A GPXManager selection
 * notification moves the grid. A grid selection or long press writes GPXManager.selectedIndex and
 * SelectedBreadCrumb and can raise MaptzEvent with MoveToPosRequired. Column widths come from
 * GPXManager's check flags in RefreshColumns. That runs when the grid loads, when a column check
 * box changes, and whenever GPXManager calls its RefreshGEColumns delegate. Taps and long presses
 * show one shared popup held in App._GIS.XG.POPView, with an InfoPanel as its content.
 */
using ALVATIA.Map;
using OMN3.ViewModels;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfPopupLayout.XForms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GridColumn = Syncfusion.SfDataGrid.XForms.GridColumn;
using GridItemsSourceChangedEventArgs = Syncfusion.SfDataGrid.XForms.GridItemsSourceChangedEventArgs;
using GridResizingEventArgs = Syncfusion.SfDataGrid.XForms.GridResizingEventArgs;
using GridSelectionChangedEventArgs = Syncfusion.SfDataGrid.XForms.GridSelectionChangedEventArgs;
using GridTappedEventArgs = Syncfusion.SfDataGrid.XForms.GridTappedEventArgs;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GEGrid : ContentPage
    {
        #region Constructors ****************************************************

        /// <summary>
        /// BasePage is shared and filled only once. When it is available, the page gets a
        /// translucent dark background; otherwise it uses plain white. The grid lists the loaded
        /// points through a GEGridViewModel, and its context menu is made with it.
        /// </summary>
        public GEGrid()
        {
            try
            {
                this.InitializeComponent();
                this.Title = "General Edit";

                // BasePage is filled only while it is still null, so a page built later reuses the
                // navigation found by the first.
                if (Patterns.BasePage == null)
                {
                    Patterns.BasePage = Statics.GetBasePage().Navigation;
                }

                // Checked again because the lookup above can leave BasePage null, and then the
                // page falls back to white.
                if (Patterns.BasePage == null)
                {
                    BackgroundColor = Color.White;
                }
                else
                {
                    // Black with alpha 108 of 255, so roughly 42% opaque.
                    BackgroundColor = Color.FromRgba(0, 0, 0, 108);
                }

                // The GPX manager's selection notification moves the grid selection. Nothing in
                // the shown code unsubscribes.
                GPXManager.GPXSelectionEventUpdate += GPXManager_GPXSelectionEventUpdate;
                // GPXManager holds a single delegate, so it refreshes the columns of the most
                // recently constructed grid page.
                GPXManager.RefreshGEColumns = RefreshColumns;
                var viewModel = new GEGridViewModel { PageSize = 1000 };
                BindingContext = viewModel;
                viewModel.Reset();
                // This replaces any earlier popup in App._GIS.XG.POPView, so the tap handlers
                // normally find it non-null and reuse this 50-high one.
                CreateContextMenu();
            }
            catch (Exception ex)
            {
                // A failure during construction is swallowed after DebugFooter, so the page can
                // appear with only the steps before the failing one done.
                Statics.DebugFooter();
            }
        }

        #endregion Constructors ****************************************************

        #region GE panels *******************************************************

        private void GPXManager_GPXSelectionEventUpdate()
        {
            try
            {
                // The shared index is copied into the grid before the refresh draws it; any
                // exception drops the update silently.
                DataGrid.SelectedIndex = GPXManager.selectedIndex;
                MoveGridToSelectedWaypoint();
                DataGrid.Refresh();
            }
            catch (Exception ex)
            {
                return;
            }
        }

        private void MoveGridToSelectedWaypoint()
        {
        }

        private void DataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                // The grid is redrawn only when the selection gained an item, not when one was
                // only removed.
                if (e.AddedItems.Count > 0)
                {
                    DataGrid.Refresh();
                }

                // With grouping active, the event's row index is mapped to a record index through
                // ResolveToRecordIndex; without groups, the grid's SelectedIndex is used as it is.
                if (DataGrid.GroupColumnDescriptions.Count > 0)
                {
                    GPXManager.selectedIndex = DataGrid.ResolveToRecordIndex(e.RowColumnIndex.RowIndex);
                }
                else
                {
                    GPXManager.selectedIndex = DataGrid.SelectedIndex;
                }

                // An index outside the waypoint list ends the handler before any record lookup;
                // for example, -1 returns here.
                if ((GPXManager.selectedIndex < 0) |
                    (GPXManager.selectedIndex >= GPXManager.Waypoints.Count))
                {
                    return;
                }

                // The Id comes from the grid record at that index, not from GPXManager.Waypoints,
                // so the selection follows the grid's current sort order.
                GPXManager.SelectItemById(((Waypoint)DataGrid.View.Records[GPXManager.selectedIndex].Data).Id);

                try
                {
                    // The map moves only when showing records on the map is checked and the record
                    // at that index is still selected.
                    if (GPXManager.ChkShowRecordsOnMap)
                    {
                        if (GPXManager.selectedIndex >= 0 && GPXManager.selectedIndex < DataGrid.View.Records.Count)
                        {
                            if (DataGrid.View.Records[GPXManager.selectedIndex].IsSelected == true)
                            {
                                Waypoint waypoint = (Waypoint)DataGrid.View.Records[GPXManager.selectedIndex].Data;

                                GPXManager.SelectedBreadCrumb = waypoint;
                                GPXManager.SelectedBreadCrumb.IsDirty = false;

                                // moveToPosition reads true for MoveToPosRequired handlers and is
                                // false again once the event returns.
                                GPXManager.moveToPosition = true;
                                if (GPXManager.MaptzEvent != null)
                                {
                                    GPXManager.MaptzEvent(MaptzEventType.MoveToPosRequired);
                                }

                                GPXManager.moveToPosition = false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Statics.DebugFooter();
                }
            }
            catch (Exception ex)
            {
                Statics.DebugFooter();
            }
        }

        //.Note  Handle column resizing
        private void DataGrid_ColumnResizing(object sender, GridResizingEventArgs e)
        {
        }

        //.Note  Handle tapped
        private void DataGrid_GridTapped(object sender, GridTappedEventArgs e)
        {
            // A new InfoPanel is built on every tap, but it is used only if the shared popup has
            // to be created.
            InfoPanel contextMenu = new InfoPanel();

            try
            {
                if (OMN3.Droid.App._GIS.XG.POPView == null)
                {
                    OMN3.Droid.App._GIS.XG.POPView = new SfPopupLayout();
                    OMN3.Droid.App._GIS.XG.POPView.View = contextMenu;
                    OMN3.Droid.App._GIS.XG.POPView.Parent = this;
                    OMN3.Droid.App._GIS.XG.POPView.WidthRequest = 200;
                    OMN3.Droid.App._GIS.XG.POPView.HeightRequest = 100;
                }

                if (OMN3.Droid.App._GIS.XG.POPView != null)
                {
                    // Opens the shared popup at the tap's X and Y.
                    OMN3.Droid.App._GIS.XG.POPView.ShowPopup(e.X, e.Y);
                }
            }
            catch (Exception ex)
            {
                Statics.DebugFooter();
            }
        }

        private void DismissMenu()
        {
        }

        //.Note  Handle DataGrid Long Press
        private void DataGrid_GridLongPressed(object sender, GridLongPressedEventArgs e)
        {
            InfoPanel contextMenu = new InfoPanel();

            try
            {
                // The same lazy creation as the tap handler, sized 200 by 100.
                if (OMN3.Droid.App._GIS.XG.POPView == null)
                {
                    OMN3.Droid.App._GIS.XG.POPView = new SfPopupLayout();
                    OMN3.Droid.App._GIS.XG.POPView.View = contextMenu;
                    OMN3.Droid.App._GIS.XG.POPView.Parent = this;
                    OMN3.Droid.App._GIS.XG.POPView.WidthRequest = 200;
                    OMN3.Droid.App._GIS.XG.POPView.HeightRequest = 100;
                }

                // Only the Y of the press picks the row; the selected index and the waypoint are
                // both read from that one row.
                if (OMN3.Droid.App._GIS.XG.POPView != null)
                {
                    // Get the index of the row based on selected point
                    int rowIndex = DataGrid.ResolveToRowIndex((int)e.Point.Y);
                    // The selected index is a record's, as the grid's selection takes it.
                    GPXManager.selectedIndex = DataGrid.ResolveToRecordIndex(rowIndex);

                    // Get the record entity based on row index
                    Waypoint waypoint = (Waypoint)DataGrid.GetRecordEntryAtRowIndex(rowIndex);

                    // Unlike a selection change, a long press moves the map whether or not showing
                    // records on the map is checked.
                    GPXManager.SelectedBreadCrumb = waypoint;
                    GPXManager.SelectedBreadCrumb.IsDirty = false;

                    GPXManager.moveToPosition = true;
                    if (GPXManager.MaptzEvent != null)
                    {
                        GPXManager.MaptzEvent(MaptzEventType.MoveToPosRequired);
                    }

                    GPXManager.moveToPosition = false;

                    // The popup opens only after the map request has returned.
                    OMN3.Droid.App._GIS.XG.POPView.ShowPopup(e.Point.X, e.Point.Y);
                }
            }
            catch (Exception ex)
            {
                Statics.DebugFooter();
            }
        }

        /// <summary>
        /// Unlike the tap handlers, this always builds a new popup, 200 by 50, and overwrites the
        /// shared one.
        /// </summary>
        public void CreateContextMenu()
        {
            InfoPanel contextMenu = new InfoPanel();

            OMN3.Droid.App._GIS.XG.POPView = new SfPopupLayout();
            OMN3.Droid.App._GIS.XG.POPView.View = contextMenu;
            OMN3.Droid.App._GIS.XG.POPView.Parent = this;
            OMN3.Droid.App._GIS.XG.POPView.WidthRequest = 200;
            OMN3.Droid.App._GIS.XG.POPView.HeightRequest = 50;
        }

        private void DataGrid_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
        {
        }

        /// <summary>
        /// The columns follow the column choice once the grid is laid out.
        /// </summary>
        private void DataGrid_GridLoaded(object sender, GridLoadedEventArgs e)
        {
            RefreshColumns();
        }

        private void ExecuteLoadMoreCommand()
        {
        }

        /// <summary>
        /// Columns are never removed; an unchecked group is narrowed to width 5. The grid needs at
        /// least 13 columns. Column 0 follows ChkIndex, 1–2 ChkReferenceGPS, 3–5
        /// ChkRelativePosition, 6–8 ChkAbsolutePosition, 9–10 ChkEditingActive and 11 ChkTimeGPS.
        /// </summary>
        public void RefreshColumns()
        {
            if (GPXManager.ChkIndex)
            {
                DataGrid.Columns[0].Width = 40;
            }
            else
            {
                DataGrid.Columns[0].Width = 5;
            }

            if (GPXManager.ChkTimeGPS)
            {
                DataGrid.Columns[11].Width = 80;
            }
            else
            {
                DataGrid.Columns[11].Width = 5;
            }

            // For example, with ChkReferenceGPS set and ChkRelativePosition clear, columns 1 and 2
            // get 75 and 110, while columns 3 to 5 get 5 each.
            if (GPXManager.ChkReferenceGPS)
            {
                DataGrid.Columns[1].Width = 75;
                DataGrid.Columns[2].Width = 110;
            }
            else
            {
                DataGrid.Columns[1].Width = 5;
                DataGrid.Columns[2].Width = 5;
            }
            if (GPXManager.ChkRelativePosition)
            {
                DataGrid.Columns[3].Width = 50;
                DataGrid.Columns[4].Width = 60;
                DataGrid.Columns[5].Width = 90;
            }
            else
            {
                DataGrid.Columns[3].Width = 5;
                DataGrid.Columns[4].Width = 5;
                DataGrid.Columns[5].Width = 5;
            }

            if (GPXManager.ChkAbsolutePosition)
            {
                DataGrid.Columns[6].Width = 80;
                DataGrid.Columns[7].Width = 100;
                DataGrid.Columns[8].Width = 135;
            }
            else
            {
                DataGrid.Columns[6].Width = 5;
                DataGrid.Columns[7].Width = 5;
                DataGrid.Columns[8].Width = 5;
            }

            if (GPXManager.ChkEditingActive)
            {
                DataGrid.Columns[9].Width = 70;
                DataGrid.Columns[10].Width = 65;
            }
            else
            {
                DataGrid.Columns[9].Width = 5;
                DataGrid.Columns[10].Width = 5;
            }

            // Column 12 follows no flag and is always narrowed to 5.
            DataGrid.Columns[12].Width = 5;

            // The "Index" sort is added once, by the first refresh.
            if (DataGrid.SortColumnDescriptions.Count == 0)
                DataGrid.SortColumnDescriptions.Add(new SortColumnDescription()
                {
                    ColumnName = "Index",
                    SortDirection = System.ComponentModel.ListSortDirection.Ascending
                });

            // Preferences are saved on every refresh, including the one at grid load, after the
            // widths and the sort are set.
            GPXManager.SaveGridPreferences();
            SaveGridPref();

            DataGrid.Refresh();
        }

        private void SaveGridPref()
        {
        }

        #endregion GE panels *******************************************************

        #region Grid data ********************************************************

        private void SetHeaderColor()
        {
            DataGrid.Refresh();
        }

        public void Dispose()
        {
        }

        #endregion Grid data ********************************************************

        /// <summary>
        /// Shows or hides the editing columns.
        /// </summary>
        private void EditingActive_Changed(object s, EventArgs e)
        {
            // Toggles instead of reading a control, so each event flips the editing columns; two
            // events in a row leave them as they were.
            GPXManager.ChkEditingActive = !GPXManager.ChkEditingActive;
            RefreshColumns();
        }

        /// <summary>
        /// The check boxes choose whether the selected row is shown on the map, and which column
        /// groups are shown.
        /// </summary>
        private void ColumnChoice_Changed(object sender, CheckedChangedEventArgs e)
        {
            // All six flags are read from their check boxes, whichever box fired, so one event
            // brings every flag in line with the boxes.
            GPXManager.ChkShowRecordsOnMap = chkShowOnMap.IsChecked;
            GPXManager.ChkIndex = chkIndex.IsChecked;
            GPXManager.ChkTimeGPS = chkTime.IsChecked;
            GPXManager.ChkReferenceGPS = chkReference.IsChecked;
            GPXManager.ChkRelativePosition = chkRelative.IsChecked;
            GPXManager.ChkAbsolutePosition = chkAbsolute.IsChecked;
            RefreshColumns();
        }
    }
}
