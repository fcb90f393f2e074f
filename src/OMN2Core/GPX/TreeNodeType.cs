/*
 * Six kinds of tree node, numbered 0 to 5 in declaration order.
 */
namespace OMN2Core.GPX
{
    public enum TreeNodeType
    {
        Gpx,
        Folder,
        Pointset,
        WaypointsTreeNode,
        Route,
        wpt
    }
}
