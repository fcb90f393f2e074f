using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALVATIA.Map;

namespace OMN3.Map
{
    /// <summary>
    /// The open map document: the map layer the edits go through and the UI layer that redraws
    /// the view.
    /// </summary>
    public class Document
    {
        public static Document SharedInstance { get; } = new Document();

        private Document()
        {
            uiLayer = new UILayer();
            mapLayer = new MapLayer(uiLayer);
        }

        public MapLayer mapLayer { get; }

        public UILayer uiLayer { get; }
    }

    /// <summary>
    /// The GPX content of the map: edits of the selected waypoints, and redrawing it.
    /// </summary>
    public class MapLayer
    {
        private readonly UILayer _uiLayer;

        public MapLayer(UILayer aUILayer)
        {
            _uiLayer = aUILayer;
        }

        /// <summary>
        /// Sets the icon or the style named by aValue on the selected waypoints, those picked on
        /// the map (aFromMap) as well as those of the selected list; null clears the icon or sets
        /// the default style.
        /// </summary>
        public Task waypointEditAction(EditAction aAction, string aValue = null, bool aFromMap = false)
        {
            if (aAction == EditAction.Icon)
                GPXManager.SetWpIconOnSelections(aValue);
            else
                GPXManager.SetWpStyleOnSelections(aValue);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Has the routes, tracks and waypoints drawn again at the next render.
        /// </summary>
        public void FullRedrawOfRoute()
        {
            _uiLayer.QueueUpdate(DrawingLayers.Overlays);
        }
    }

    /// <summary>
    /// Collects the layers that need drawing and hands them to the view in one render.
    /// </summary>
    public class UILayer
    {
        private readonly HashSet<DrawingLayers> _queued = new HashSet<DrawingLayers>();

        /// <summary>
        /// Raised by ReRenderUILayer with the layers to draw again.
        /// </summary>
        public event Action<IReadOnlyCollection<DrawingLayers>> Render;

        public void QueueUpdate(DrawingLayers aLayer)
        {
            lock (_queued)
                _queued.Add(aLayer);
        }

        public void ReRenderUILayer()
        {
            DrawingLayers[] layers;
            lock (_queued)
            {
                layers = new DrawingLayers[_queued.Count];
                _queued.CopyTo(layers);
                _queued.Clear();
            }
            Render?.Invoke(layers);
        }
    }
}
