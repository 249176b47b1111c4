/*
 * Serializable build settings holder; its WebGL options are created with their defaults.
 */
using System;

namespace MelriRia
{
	[Serializable()]
	public class BuildConfig
	{
		public BuildConfigWebGL webGLConfig = new BuildConfigWebGL();
	}
}
