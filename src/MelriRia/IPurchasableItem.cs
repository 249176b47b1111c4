namespace MelriRia
{
    /// <summary>
    /// An item bought in the app store, known by its store product id.
    /// </summary>
    public interface IPurchasableItem
    {
        string Id { get; }
    }
}
