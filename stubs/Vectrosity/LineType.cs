// Stand-in for the Vectrosity line asset's LineType.
namespace Vectrosity
{
	public enum LineType
	{
		Continuous,
		Discrete
	}
}
