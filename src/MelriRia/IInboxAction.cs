using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    /// <summary>
    /// An inbox message's action; its effects are reported through events, not applied directly.
    /// </summary>
    public interface IInboxAction {
        event Action<int, Vector3> OnAddBalance;
        event Action OnOpenStore;
        /// <summary>
        /// Free spins event passes two ints and a list of strings.
        /// </summary>
        event Action<int, int, List<string>> OnFreeSpinsAdd;
        event Action<List<string>, FBGiftsService.GIFT_TYPE> OnSendGift;
        InboxActionType type { get; }
        /// <summary>
        /// Runs the action, which raises whichever events above apply.
        /// </summary>
        void ApplyAction();
        void RegisterMessageDisplay(InboxMessageDisplay messageDisplay);
    }
}
