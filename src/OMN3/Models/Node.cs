using System.ComponentModel;

namespace OMN3.Models
{
    /// <summary>
    /// A node of the GPX editor's tree whose changes are tracked until they are saved.
    /// </summary>
    public interface Node : INotifyPropertyChanged
    {
        void ClearDirty();
    }
}
