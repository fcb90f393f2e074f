using System.IO;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// A grid point of any grid or datum.
    /// </summary>
    public interface IGP
    {
        string GridType { get; }
        enGridType iGridType { get; }
        double heightValue { set; }
        double xValue { set; }
        double yValue { set; }
        int objTypeValue { get; }
        void CustomSaveToStream(BinaryWriter aWriter);
    }
}
