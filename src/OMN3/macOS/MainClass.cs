/*
 * Initialises AppKit and sets AppDelegate as the delegate before the run loop starts. It then
 * registers the Syncfusion data grid and SkiaSharp renderers and hands control to
 * NSApplication.Main.
 */
using AppKit;
using Foundation;
using OMN3.Services;
using Syncfusion.SfDataGrid.XForms.macOS;
using System;

namespace OMN3.macOS
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			NSApplication.SharedApplication.Delegate = new AppDelegate();
			Syncfusion.SfDataGrid.XForms.macOS.SfDataGridRenderer.Init();
			SkiaSharp.Views.Mac.MacRenderer.PreserveMacRenderer();
			NSApplication.Main(args);
		}
	}
}
