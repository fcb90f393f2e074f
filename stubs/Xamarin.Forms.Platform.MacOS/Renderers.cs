// Stand-in for the renderer bases of Xamarin.Forms.Platform.macOS (Xamarin.Mac), which do not run
// here: a renderer is the native view of a Forms element. The stand-in host draws nothing
// natively, so a renderer only holds its element and tells of its change.
using System;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class VisualElementRenderer<TElement> : NSView, IDisposable where TElement : VisualElement
    {
        public TElement Element { get; private set; }

        public void SetElement(TElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : NSView
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }
    }
}
