/*
 * Plays a symbol animation and exposes a settable onComplete callback.
 */
using System;

namespace MelriRia
{
    public interface ISymbolAnimantionController
    {
        Action onComplete { get; set; }

        void PlayAnimation();

    }
}
