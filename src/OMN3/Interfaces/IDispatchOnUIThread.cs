using System;

namespace OMN3.Interfaces
{
    /// <summary>
    /// Runs actions on the UI thread.
    /// </summary>
    public interface IDispatchOnUIThread
    {
        void Invoke(Action action);
    }
}
