/*
 * A macOS renderer for AlertPage whose element-change handler calls the base and then returns, and
 * it sets no native control of its own.
 */
using Xamarin.Forms.Platform.MacOS;
using Xamarin.Forms;
using AppKit;
using SkiaSharp.Views.Forms;
using OMN3.Controls;
using SkiaSharp.Views.Mac;
using OMN3.Alert;

namespace OMN3.macOS.Renderers
{
    public class AlertPopupRenderer : ViewRenderer<AlertPage, NSView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<AlertPage> e)
        {
            base.OnElementChanged(e);

            if (this.Element == null) return;

        }
    }
}
