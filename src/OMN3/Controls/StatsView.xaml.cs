/*
 * Shows titled value tiles in StatsLayout and keeps each entry's title and value in a dictionary
 * keyed from 1 in the order added. Add stores an entry and appends its tile. Update and
 * UpdateItems change a stored entry. When the title changed, Redraw rebuilds every tile; when only
 * the value changed, that tile's labels are rewritten in place and the whole view's background
 * flashes. Tapping a tile raises ItemSelected with its key and stored value. Style and row
 * settings are bindable but are read only when a tile is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Boxy;

namespace OMN3.Controls
{
    public partial class StatsView : RelativeLayout
    {
        /// <summary>
        /// Item1 is the title and Item2 the value; Update carries the other three slots over
        /// unchanged, and nothing here reads them.
        /// </summary>
        private readonly Dictionary<int, (string, string, string, string, string)> dict = new Dictionary<int, (string, string, string, string, string)>();
        private readonly StatsViewStyle _defaultStyle = new StatsViewStyle();
        private ICommand _detailsClickedCommand;

        /// <summary>
        /// The four bindable properties have setters only, so the class reads them with GetValue.
        /// Their change callback is empty, so a new value reaches only tiles built after it is set.
        /// </summary>
        public static readonly BindableProperty ViewStyleProperty = BindableProperty.Create(nameof(ViewStyle), typeof(StatsViewStyle), typeof(StatsView), null, propertyChanged: OnPropertyChanged);
        public static readonly BindableProperty StandardRowsProperty = BindableProperty.Create(nameof(StandardRows), typeof(int), typeof(StatsView), 0, propertyChanged: OnPropertyChanged);
        public static readonly BindableProperty ExtendedRowsProperty = BindableProperty.Create(nameof(ExtendedRows), typeof(int), typeof(StatsView), 0, propertyChanged: OnPropertyChanged);
        public static readonly BindableProperty MinimizedProperty = BindableProperty.Create(nameof(Minimized), typeof(bool), typeof(StatsView), false, propertyChanged: OnPropertyChanged);

        /// <summary>
        /// Tapping a tile reports its entry, by its key, through ItemSelected.
        /// </summary>
        private ICommand DetailsClickedCommand => _detailsClickedCommand ?? (_detailsClickedCommand = new Command<int>(aKey =>
            ItemSelected?.Invoke(this, new StatsItemEventArgs { ItemIndex = aKey, Item = dict[aKey].Item2 })));

        /// <summary>
        /// Starts with no tiles; Add gives each the key Count + 1, so the keys stay contiguous.
        /// </summary>
        public StatsView()
        {
            InitializeComponent();

            _defaultStyle.TitleTextColor = Color.Black;
            _defaultStyle.ValueTextColor = Color.Black;
            _defaultStyle.ContainerColor = Color.White;
            _defaultStyle.ShowSeperatorLines = true;
            _defaultStyle.TextCenter = true;
            _defaultStyle.Seperator = 1;
            _defaultStyle.CrossSeperator = 1;
            _defaultStyle.SeparatorColor = "black";
            // AddView reads colours and TextCenter from this style for every tile, so ViewStyle
            // needs a non-null value before the first Add.
            ViewStyle = _defaultStyle;
         

        }

       public StatsViewStyle ViewStyle
        {
            set { SetValue(ViewStyleProperty, value); }
        }
       
        public int StandardRows
        {
            set { SetValue(StandardRowsProperty, value); }
        }
        public int ExtendedRows
        { 
            set { SetValue(ExtendedRowsProperty, value); }
        }
        public bool Minimized
        { 
            set { SetValue(MinimizedProperty, value); }

        }

        public event EventHandler<StatsItemEventArgs> ItemSelected;
        public event EventHandler<StatsItemEventArgs> ItemUpdated;

        public void Add(string title, string val)
        {
            // The key is one more than the count, so the first entry gets 1 and the third gets 3.
            // The tile appended below lands at position key - 1, which Update relies on.
            dict.Add(dict.Count + 1, (title, val, "", "", ""));
            // TopRow is hidden as soon as any tile exists, and nothing here shows it again.
            TopRow.IsVisible = false;
            AddView(title, val);
        }

        /// <summary>
        /// An unknown key throws KeyNotFoundException at the first dictionary lookup, before
        /// anything is stored.
        /// </summary>
        public void Update(int index, string title, string val)
        {
            var t = title;
            // A title change rebuilds every tile once it is stored; a changed value is then shown
            // in its own tile.
            var retitled = title != "" && title != dict[index].Item1;
            // Raised before the entry is stored, with the key and the new value, and only when the
            // value is non-empty and differs.
            if (val != "" && val != dict[index].Item2) ItemUpdated?.Invoke(this, new StatsItemEventArgs { ItemIndex = index, Item = val });
            // An empty value shows "--" instead of keeping the old one. Example: Update(2, "", "")
            // on ("Speed", "40") stores ("Speed", "--") and rewrites tile position 1 to SPEED and
            // --.
            if (val == "") val = "--";
            var v = val;
            // An empty title keeps the stored one.
            if (t == "") t = dict[index].Item1;
            if (v == "") v = dict[index].Item2;
            var shown = dict[index].Item2;
            dict[index] = (t, v,dict[index].Item3,dict[index].Item4,dict[index].Item5);
            if (retitled) this.Redraw();// redraw replaces Refresh
            // Keys are 1-based and tile positions are 0-based, hence index - 1. The title is
            // upper-cased to match what AddView shows.
            if (v != shown) UpdateView(index - 1, t.ToUpper(), v);


        }

        private void Refresh()
        {
            // remove items from layout
            for (var i = StatsLayout.Children.Count - 1; i >= 0; i--)
            {

                RelativeLayout child = (RelativeLayout)StatsLayout.Children[i];

                if (!(child.GestureRecognizers[0] is TapGestureRecognizer))
                {
                    child.GestureRecognizers.Add(new TapGestureRecognizer { Command = DetailsClickedCommand, CommandParameter = i + 1 });

                }

                StatsLayout.Children.RemoveAt(i);
            }
            // add items to layout
            foreach (var kvp in dict.Reverse().TakeWhile(kvp => kvp.Key != (int)GetValue(StandardRowsProperty) + 2).Reverse())
            {
                AddView(kvp.Value.Item1,  kvp.Value.Item2);
            }

        }


        private void StatsViewClicked(object sender, EventArgs e)
        {
        }

        private static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {

        }

        /// <summary>
        /// Updates the tile whose title is the key.
        /// </summary>
        public void UpdateItems(String key, String val)
        {
            // First throws InvalidOperationException when no entry has that title. With duplicate
            // titles, the first one enumerated is used. Because the found title is passed back
            // unchanged, Update never treats this call as a retitle.
            Update(dict.First(x => x.Value.Item1 == key).Key, key, val);
        }

        private void AddView(string title, string val)
        {
            var viewStyle = (StatsViewStyle)GetValue(ViewStyleProperty);

            // Both labels request half of StatsLayout's height as it is when the tile is built,
            // and they do not follow later resizes.
            ValueLabel titleLabel = new ValueLabel()
            {
                Text = title.ToUpper(),
                FontSize = 8,
                TextColor = viewStyle.TitleTextColor,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                HeightRequest = StatsLayout.Height / 2,
                WidthRequest = 100
            };

            // TextCenter replaces the top alignment set above with vertical centring, for both the
            // label and its text.
            if (viewStyle.TextCenter) { titleLabel.VerticalOptions = LayoutOptions.Center; titleLabel.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center; }
            ValueLabel valueLabel = new ValueLabel()
            {
                Text = val,
                FontSize = 18,
                TextColor = viewStyle.ValueTextColor,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                HeightRequest = StatsLayout.Height / 2,
                WidthRequest = 100
            };

            if (viewStyle.TextCenter) { valueLabel.VerticalOptions = LayoutOptions.Center; valueLabel.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center; }
            // The tile's children are added in the order frame, box, label stack. UpdateView finds
            // the stack at index 2, with the title at 0 and the value at 1 inside it, so this
            // order must stay.
            RelativeLayout relativeLayout = new RelativeLayout();


            Frame tileFrame = new Frame()
            {
                CornerRadius = 0,
                HasShadow = true,
                BackgroundColor = viewStyle.ContainerColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 400,
                HeightRequest = 75
            };
            // The frame is hidden for tiles built while fewer than StandardRows tiles exist. With
            // StandardRows 3, the first three frames are hidden and the fourth shows. At the
            // default of 0, every frame shows. Only the frame is affected, not the labels.
            tileFrame.IsVisible = StatsLayout.Children.Count >= (int)GetValue(StandardRowsProperty);
            tileFrame.VerticalOptions = LayoutOptions.CenterAndExpand;

            // The box is added after the frame, so it is drawn over it in the container colour,
            // with a margin of -3.
            BoxyView tileBox = new BoxyView()
            {
                CornerRadius = 0,
                Margin = new Thickness(-3),
                EdgeColor = viewStyle.ContainerColor,
                BackgroundColor = viewStyle.ContainerColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            ((ICollection<View>)relativeLayout.Children).Add(tileFrame);
            ((ICollection<View>)relativeLayout.Children).Add(tileBox);
            ((ICollection<View>)relativeLayout.Children).Add(new StackLayout
            {
                Children =
                {
                    titleLabel, valueLabel
                }

            });


            // The parameter is computed before the tile is appended, so the n-th tile gets n: the
            // third tile sees a count of 2 and gets 3. This matches the dictionary key when tiles
            // are built in key order into an empty layout.
            var tapGestureRecognizer = new TapGestureRecognizer { Command = DetailsClickedCommand, CommandParameter = StatsLayout.Children.Count + 1 };
            relativeLayout.GestureRecognizers.Add(tapGestureRecognizer);
            relativeLayout.StyleId = title;
            StatsLayout.Children.Add(relativeLayout);
        }

        /// <summary>
        /// Takes a 0-based tile position; a position past the last tile throws from the children
        /// indexer.
        /// </summary>
        private void UpdateView(int index, string title, string val)
        {
            var tileLayout = (RelativeLayout)StatsLayout.Children[index];
            var labelStack = (StackLayout)tileLayout.Children[2];
            var titleLabel = (Label)labelStack.Children[0];
            var valueLabel = (Label)labelStack.Children[1];
            titleLabel.Text = title;
            valueLabel.Text = val;
            ItemUpdated?.Invoke(this, new StatsItemEventArgs { ItemIndex = index, Item = val });
            // The background turns blue now, and the timer below sets it to white after 500 ms, so
            // each value change flashes the whole view. The reset colour is white whatever it was
            // before.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.BackgroundColor = Color.CornflowerBlue;
            });
            Device.BeginInvokeOnMainThread(() =>
            {
                // With AutoReset off, the timer fires only once.
                Timer t = new Timer
                {
                    Interval = 500,
                    AutoReset = false
                };
                Device.BeginInvokeOnMainThread(() =>
                { t.Elapsed += taptimer; t.Start(); });

            });

        }
        private void taptimer(object sender, EventArgs e)
        {
            // System.Timers raises Elapsed on a thread-pool thread, so the colour change is posted
            // to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.BackgroundColor = Color.White;
            });

        }

        // redraw instead of refresh
        public void Redraw()
        {
            // remove items from layout
            while(StatsLayout.Children.Count>0)
            {
                // Removing from the front until the layout is empty clears every tile before the
                // rebuild.
                StatsLayout.Children.RemoveAt(0);
            }


            // One tile is rebuilt per entry in dictionary order, so tap parameters are reassigned
            // by position and frame hiding is recomputed against the current StandardRows.
            foreach (var kvp in dict)
            {
                AddView(kvp.Value.Item1, kvp.Value.Item2);
            }

        }
    }

    /// <summary>
    /// ItemSelected fills ItemIndex with the entry key and Item with its stored value; ItemUpdated
    /// carries the new value in Item.
    /// </summary>
    public class StatsItemEventArgs : EventArgs
    {
        public int ItemIndex { set; get; }
        public string Item { set; get; }

    }

    /// <summary>
    /// Adds nothing to Label; the constructor is empty.
    /// </summary>
    public class AutoSizeLabel : Label
    {
        public AutoSizeLabel()
        {

        }
    }

    /// <summary>
    /// Lays out exactly as RelativeLayout, since the override only calls the base;
    /// CustomStackLayoutRenderer targets this type on macOS.
    /// </summary>
    public class MyStackLayout : RelativeLayout
    {
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
        }
    }
}
