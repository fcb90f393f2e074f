/*
 * An NSView registered with the Objective-C runtime as MainViewController, so it can be created
 * from a native handle or from a coder. Both paths call an empty Initialize.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xamarin.Forms.Xaml;


namespace OMN3.macOS
{
	[Register("MainViewController")]
	public class MainViewController : NSView
	{
		public MainViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public MainViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}
}
