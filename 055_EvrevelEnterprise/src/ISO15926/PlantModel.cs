/*
 * Plant item that also reports a read-only Discipline string.
 */
namespace Evrevel.Enterprise.ISO15926
{
	public interface PlantModel : PlantItem
	{
		string Discipline { get; }
	}
}
