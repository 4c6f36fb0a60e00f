/*
 * Render settings: string modes listed in AvailableModes, one held as CurrentMode.
 */
namespace Evrevel.Enterprise
{
	public interface RenderSettings : ParametricObject
	{
		string[] AvailableModes { get; }

		string CurrentMode { get; set; }
	}
}
