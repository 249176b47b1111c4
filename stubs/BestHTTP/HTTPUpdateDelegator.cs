// Stand-in for BestHTTP's HTTPUpdateDelegator: the hidden object whose Update hands finished requests back on the main thread.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator instance;
        private static readonly ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();

        internal static void CheckInstance()
        {
            if (instance != null) return;
            var go = new GameObject("BestHTTP");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            instance = go.AddComponent<HTTPUpdateDelegator>();
        }

        internal static void Enqueue(Action completion) { finished.Enqueue(completion); }

        void Update()
        {
            Action completion;
            while (finished.TryDequeue(out completion)) completion();
        }
    }
}
