// Stand-in for the Unity engine's AssetBundleRequest: an asynchronous load from an AssetBundle (done at once here).
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
