/*
 * Serializable settings for one asset bundle, which the lobby looks up by stage name. They cover
 * its name, version, bundle type, and whether it loads from a scene file. They also hold a
 * separate WebGL version, whether its content is added to resources regardless of version, and
 * whether it is preloaded at startup.
 */
using System;

namespace MelriRia
{
	[Serializable()]
	public class AssetBundleConfiguration
	{
		[UnityEngine.TooltipAttribute("name of the Asset Bundle, be the same as the name in the 'Content' folder, will also be used when loading content using the resource request tag")]
		public string name;
		[UnityEngine.TooltipAttribute("version of the Asset Bundle, version 0 will keep files in resources any version higher than 0 will be downloaded from S3")]
		public int version;
		public AssetBundleType assetBundleType;
		public bool loadFromScene;
		public string sceneFilePath;
		[UnityEngine.TooltipAttribute("specific version on WebGL platform if the version is 0, serves the same porpuse as version")]
		public int webGLVersion;
		[UnityEngine.TooltipAttribute("an option that adds the needed content of the bundle into resources disregarding version number")]
		public bool addStageWithoutContent;
		[UnityEngine.TooltipAttribute("preloaded bundles are automatically downloaded on startup to be chached for later usage")]
		public bool preload;
		
		/// <summary>
		/// Returns only the plain version field; webGLVersion is not consulted here.
		/// </summary>
		public int getVersion()
		{
			return version;
		}
	}
}
