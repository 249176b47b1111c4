/*
 * Serializable pair of names: the main prefab and the sound prefab.
 */
using UnityEngine;

namespace MelriRia
{
    [System.Serializable]
    public struct WinScreenPrefabNames
    {
        public string mainPrefab;
        public string soundPrefab;
    }
}
