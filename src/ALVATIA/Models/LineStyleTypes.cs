/*
 * Two line style types; Top has value zero, Bottom one.
 */
namespace ALVATIA.Models
{
    public enum LineStyleTypes
    {
        Top,
        Bottom
    }
}
