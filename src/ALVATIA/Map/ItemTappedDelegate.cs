/*
 * Callback type that receives a tapped item as a plain object.
 */
namespace ALVATIA.Map
{
    public delegate void ItemTappedDelegate(object aItem);
}
