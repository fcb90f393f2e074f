/*
 * Lets shared code run actions on the main thread by passing them to InvokeOnMainThread on the
 * NSObject given at construction, which must not be null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xamarin.Forms.Internals;
using AppKit;
using OMN3.Interfaces;
using Foundation;


namespace OMN3.macOS.Services
{
	public class DispatchAdapter : IDispatchOnUIThread
	{
		public readonly NSObject owner;
		public DispatchAdapter(NSObject owner)
		{
			if (owner == null) throw new ArgumentNullException("owner");
			this.owner = owner;
		}
		public void Invoke(System.Action action)
		{
			this.owner.InvokeOnMainThread(new System.Action(action));
		}
	}
}
