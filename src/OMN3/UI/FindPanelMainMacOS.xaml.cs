/*
 * Shows a find panel that holds one of FindPanelMain's tab pages at a time inside TabView, hosting
 * the page's Content view instead of navigating to it. The selection comes from the find display's
 * view model, which is reached through Display's chain of statics. Any property change on that
 * view model reruns ShowTab. The Find and Grid Ref buttons log to analytics, then queue work on
 * the main thread: landing the find popup on a location, or invoking the "showGridRefPop" command
 * with the current orientation. The query box binds to the find tab's own FindViewModel, so the
 * two share search state.
 */
using System;
using System.Collections.Generic;
using OMN2.View;
using OMN3.Utils;
using OMN3.ViewModels;
using Xamarin.Forms;

using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;

namespace OMN3.UI
{
    public partial class FindPanelMainMacOS : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// The tabs whose pages the panel shows, one at a time: find, grid reference and UTM.
        /// </summary>
        private readonly FindPanelMain _tabs = new FindPanelMain();

        /// <summary>
        /// The property re-reads the whole chain on each access, so it follows whichever display is
        /// current. A null link anywhere in the chain throws NullReferenceException.
        /// </summary>
        private static Main.FindDisplayMainMacView Display => ViewUtils.main._mapForm.gMDIForm._FindDisplayForm._FindDisplayMainMacView;

        /// <summary>
        /// The find tab's searches.
        /// </summary>
        public FindViewModel FindViewModel { get; }

        #region Public Methods

        // Constructor
        public FindPanelMainMacOS()
        {
            // Must come before the handler wiring below, because btnFind and btnGridRef are
            // created here.
            InitializeComponent();

            // Set up event handlers
            btnFind.Clicked += OnFindTapped;
            btnGridRef.Clicked += OnGridRefTapped;

            lblCaption.Opacity = 1;
            lblCaption.Text = ViewUtils.FindTitle;

            double lScreenWidth = 0;
            double lScreenHeight = 0;
            // The current display size is preferred. The pixel counts are used only when that
            // lookup returns null.
            var lScreenSize = ViewUtils.main._ScreenDecoration.GetCurrentDisplaySize();
            if (lScreenSize != null)
            {
                // The int casts drop any fraction, so a width of 1439.5 becomes 1439.
                lScreenWidth = (int)lScreenSize.Width;
                lScreenHeight = (int)lScreenSize.Height;
            }
            else
            {
                lScreenWidth = ViewUtils.main._ScreenDecoration.GetScreenWidthPixels();
                lScreenHeight = ViewUtils.main._ScreenDecoration.GetScreenHeightPixels();
            }

            // Size of the Search dispay area
            MainView.WidthRequest = lScreenWidth;

            ViewUtils.main._displayMouseMove = false;
            lMoveResult.Text = "";

            // Children[0] is the find tab. FindByName looks up "findView" in that page's name
            // scope, and the cast throws if its BindingContext is not a FindViewModel.
            FindViewModel = (FindViewModel)_tabs.Children[0].FindByName<FindView>("findView").BindingContext;
            tbQuery.BindingContext = FindViewModel;
            BindingContext = Display.ViewModel;
            // Every property change triggers ShowTab, not only IsGridRefSelected. This is harmless
            // because ShowTab only re-selects and re-hosts a page.
            Display.ViewModel.PropertyChanged += (s, e) => ShowTab();
            // The subscription is made before this call, so view-model changes raised during it
            // already update the hosted tab.
            Display.SetFindDisplayMain();

        }



        public void OnFindTapped(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "UI FindPanelMain Find Tapped" },


                };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
            Display.SetFindDisplayMain();
            lHintLabel.IsVisible = true;
            tbQuery.IsVisible = true;
            tbQuery.Opacity = 1;
            
           
            {
                // The popup is queued to run after this handler returns, once the query box has
                // been made visible.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {

                    FindMainView.FindPopUpLandOnLocation();

                
                });
            }
        }

        public void OnGridRefTapped(object sender, EventArgs e)
        {

            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "UI FindPanelMain OnGridRefTapped" } };

            Analytics.TrackEvent(App.UIInteraction, eventProperties);


            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {

                    // The command receives the orientation in GridRefArgs.state, read at the
                    // moment the queued work runs.
                    ViewUtils.main.commandManager.INVOKE("showGridRefPop", new GridRefArgs { state = ViewUtils.main._ScreenDecoration.GetCurrentOrientation() });

                });

            }
        }

        #endregion Public Methods

        /// <summary>
        /// Shows the tab the find display has selected: grid references or else find.
        /// </summary>
        private void ShowTab()
        {
            // Index 1 is the grid-reference tab and index 0 is the find tab.
            _tabs.CurrentPage = _tabs.Children[Display.ViewModel.IsGridRefSelected ? 1 : 0];
            // The tab page's Content view is placed straight into TabView. The tab page itself is
            // never displayed; _tabs only holds the pages and remembers the current one.
            TabView.Content = ((ContentPage)_tabs.CurrentPage).Content;
        }
    }
}
