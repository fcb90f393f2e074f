/*
 * A macOS renderer for MyStackLayout; the constructor, element-change handler and Dispose add
 * nothing beyond the base renderer, so it brings no drawing or layout of its own.
 */
using Xamarin.Forms.Platform.MacOS;
using Xamarin.Forms;
using AppKit;
using SkiaSharp.Views.Forms;
using OMN3.Controls;
using SkiaSharp.Views.Mac;
using CoreGraphics;
using ObjCRuntime;
using Foundation;
using Xamarin.Forms.Internals;

namespace OMN3.macOS.Renderers
{
    public class CustomStackLayoutRenderer : ViewRenderer<MyStackLayout, NSView>
    {
        public CustomStackLayoutRenderer()
        {
        
        }

        /// <summary>
        /// Runs when the renderer is attached to or detached from an element; only the base
        /// handling happens.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<MyStackLayout> e)
        {
            base.OnElementChanged(e);

          
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
