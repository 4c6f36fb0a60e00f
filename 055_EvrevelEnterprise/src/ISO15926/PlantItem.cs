/*
 * Selectable plant item identified by a read-only string Tag.
 */
namespace Evrevel.Enterprise.ISO15926
{
	public interface PlantItem : SelectableObject
	{
		string Tag { get; }
	}
}
