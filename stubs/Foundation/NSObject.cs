// Stand-in for Xamarin.Mac's Foundation.NSObject and the attributes that expose members to the
// Objective-C runtime, which are not served here: an object whose work can be sent to the main
// thread, and [Register]/[Export]/[Action], which the stand-in host reads to find the methods of
// menu and toolbar selectors.
using System;
using Xamarin.Forms.Platform.MacOS;

namespace Foundation
{
    public class NSObject
    {
        public NSObject()
        {
        }

        public NSObject(IntPtr handle)
        {
        }

        /// <summary>
        /// Runs the action on the main thread: at once there, else queued for the run loop.
        /// </summary>
        public void InvokeOnMainThread(Action action)
        {
            if (MainThreadQueue.IsMainThread)
                action();
            else
                MainThreadQueue.Post(action);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; }
    }

    /// <summary>
    /// Marks the method a menu item or toolbar item with that selector runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : ExportAttribute
    {
        public ActionAttribute(string selector) : base(selector)
        {
        }
    }

    public class NSNotification : NSObject
    {
    }

    public class NSCoder : NSObject
    {
    }
}
