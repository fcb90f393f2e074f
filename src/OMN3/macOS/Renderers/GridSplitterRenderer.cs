/*
 * Renderer for the GridSplitter control. When attached to an element, it adds a pan gesture
 * recognizer and registers for the element's pan status, clearing the stored pointer position
 * whenever a pan is not running.
 */
using OMN3.Controls;
using CoreGraphics;
using AppKit;
using Xamarin.Forms.Platform.MacOS;
using Xamarin.Forms;



namespace OMN3.macOS.Renderers
{
	public class GridSplitterRenderer : VisualElementRenderer<GridSplitter>
	{
		/// <summary>
		/// Null between pans; the status callback below resets it.
		/// </summary>
		private CGPoint? _oldPt;
		private NSPanGestureRecognizer _panGestureRecognizer;

		protected override void OnElementChanged(ElementChangedEventArgs<GridSplitter> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				_panGestureRecognizer = new NSPanGestureRecognizer(OnPanGesture);
				RemoveGestureRecognizer(_panGestureRecognizer);
				AddGestureRecognizer(_panGestureRecognizer);

				Element.PanGestureStatusChanged.Register(gestureStatus =>
				{
					if (gestureStatus != GestureStatus.Running)
					{
						_oldPt = null;
					}
				});
			}
		}

		public override void TouchesBeganWithEvent(NSEvent theEvent)
		{
		}

		private void OnPanGesture()
		{
		}
	}
}
