/*
 * Yields a number animation for a result, optionally with a special effect; exposes onComplete.
 */
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public interface ISymbolReelController
    {
        Action onComplete { get; set; }

        IEnumerator DisplayNumberAnimation(int result, bool specialEffect);
    }
}
