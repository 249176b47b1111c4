// Stand-in for the Vectrosity line asset's Joins.
namespace Vectrosity
{
	public enum Joins
	{
		Fill,
		Weld,
		None
	}
}
