namespace MelriRia.Purchasing
{
    /// <summary>
    /// A consumable the app store has charged for.
    /// </summary>
    public class PurchasableItem : IPurchasableItem
    {
        public PurchasableItem(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
