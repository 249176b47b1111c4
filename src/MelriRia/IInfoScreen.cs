namespace MelriRia {
    /// <summary>
    /// Fills the paytable screen with symbol sprites and pay values.
    /// </summary>
    public interface IInfoScreen {
        void setSymbolSprites(tk2dSpriteCollectionData collection);

        void setPayValues(IPayTable paytable);
    }
}
