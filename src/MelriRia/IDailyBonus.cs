/*
 * Daily-bonus contract built from a player and the lobby GUI, and shown with a close callback.
 */
using UnityEngine;
using System;

namespace MelriRia {
    public interface IDailyBonus {
        void Construct(Player player, AbstractLobbyGUI lobbyGui);
        void Show(Action onClose);
    }
}
