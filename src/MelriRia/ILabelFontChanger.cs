namespace MelriRia {
    /// <summary>
    /// Switches the bet label colour between disabled and enabled states.
    /// </summary>
    public interface ILabelFontChanger {
        void ChangeColorToDisabledBet();

        void RevertColorToEnabledBet();
    }
}
