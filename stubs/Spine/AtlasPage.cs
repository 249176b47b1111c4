// Stand-in for the Spine runtime's AtlasPage: one texture page of an atlas, by name.
namespace Spine
{
	public class AtlasPage
	{
		public string name;
	}
}
