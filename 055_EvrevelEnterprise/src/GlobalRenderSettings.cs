/*
 * Rendering options holding a single settable anti-aliasing switch.
 */
namespace Evrevel.Enterprise
{
	public interface GlobalRenderSettings
	{
		bool AntiAliasing { get; set; }
	}
}
