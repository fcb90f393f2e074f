using OMN3.Map;
using SkiaSharp;

namespace OMN3.Interfaces
{
    /// <summary>
    /// Route and track editing with the mouse on the map.
    /// </summary>
    public interface IRouteService
    {
        void SetPreviousPointRight(SKPoint point);

        void SetMenuOpen(bool menuOpen);

        void EndRoute(MapRect mapRect, double aZoom);
    }
}
