/*
 * A stack layout that shows a title and a value in two labels and places its Layout element in a
 * grid cell. Double-tapping copies the shown value to the clipboard, and Redraw repaints
 * layoutGrid.
 */
using System;
using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OMN3.Core;

namespace OMN3.Controls
{
    public partial class StatsItemView : StackLayout
    {
        public StatsItemView()
        {
            InitializeComponent();
        }

        public string Title
        {
            set
            {
                Label.Text = value;
            }
        }

        public string Value
        {
            set
            {
                InfoLabel.Text = value;
            }
        }

        /// <summary>
        /// Row and Column set the grid's attached properties on the inner Layout element, not on
        /// this view itself.
        /// </summary>
        public int Row
        {
            set
            {
                this.Layout.SetValue(Grid.RowProperty, value);
            }
        }

        public int Column
        {
            set
            {
                this.Layout.SetValue(Grid.ColumnProperty, value);
            }
        }

        void OnStatsDoubleTapped(object sender, EventArgs e)
        {
            Global.CopyToClipboard(InfoLabel.Text);
        }

        public void Redraw()
        {
            this.layoutGrid.InvalidateSurface();
        }
    }
}
