using System;

namespace OMN3.ViewModels
{
    /// <summary>
    /// A view model that asks its view to close.
    /// </summary>
    public interface ICloseable
    {
        event EventHandler<EventArgs> RequestClose;
    }
}
