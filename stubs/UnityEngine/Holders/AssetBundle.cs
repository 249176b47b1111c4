// Stand-in for the Unity engine's AssetBundle: no bundles exist here, so nothing is found in one (loads give null, async ones complete at once).
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public Object LoadAsset(string name, Type type) => null;
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { isDone = true, progress = 1f };
    }
}
