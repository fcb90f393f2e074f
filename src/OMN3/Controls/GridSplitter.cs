using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace OMN3.Controls
{
    /// <summary>
    /// A bar between two parts of a grid that the person drags; those who registered hear how the
    /// drag goes.
    /// </summary>
    public class GridSplitter : BoxView
    {
        public GridSplitter()
        {
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += (sender, e) => PanGestureStatusChanged.Raise(e.StatusType);
            GestureRecognizers.Add(pan);
        }

        public StatusListeners PanGestureStatusChanged { get; } = new StatusListeners();

        public class StatusListeners
        {
            private readonly List<Action<GestureStatus>> _listeners = new List<Action<GestureStatus>>();

            public void Register(Action<GestureStatus> listener)
            {
                _listeners.Add(listener);
            }

            internal void Raise(GestureStatus status)
            {
                foreach (var listener in _listeners.ToArray())
                    listener(status);
            }
        }
    }
}
