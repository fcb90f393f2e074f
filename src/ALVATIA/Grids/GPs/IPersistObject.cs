using System.IO;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// An object that saves to and loads from a stream, and loads from an element of type T.
    /// </summary>
    public interface IPersistObject<T>
    {
        void CustomSaveToStream(BinaryWriter aWriter);
        void CustomLoadFromStream(BinaryReader aReader);
        void CustomLoadFromStream(T element);

        /// <summary>
        /// Loads a grid reference; by default the same as CustomLoadFromStream(T).
        /// </summary>
        void GrCustomLoadFromStream(T element) => CustomLoadFromStream(element);
    }
}
