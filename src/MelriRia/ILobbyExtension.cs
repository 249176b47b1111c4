namespace MelriRia {
    /// <summary>
    /// Extends the lobby with player and stage settings; also handles inbox clicks.
    /// </summary>
    public interface ILobbyExtension {
        void Create(Player player, LobbyStageSettings settings);

        void OnInboxClicked();
    }
}
