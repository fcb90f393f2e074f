namespace omn3Functions.Shared.Suppot.DataObject
{
    /// <summary>
    /// A subscription of the signed-in user, as the sync service sends it.
    /// </summary>
    public class SubscriptionObject
    {
        public string Name { get; set; }
    }
}
