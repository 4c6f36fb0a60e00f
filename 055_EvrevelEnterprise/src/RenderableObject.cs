/*
 * Solid, meshed and wired render contexts for one object, plus setting, reading and resetting its
 * color.
 */
namespace Evrevel.Enterprise
{
	using System.Drawing;

	public interface RenderableObject
	{
		ObjectRenderContext Solid();

		ObjectRenderContext Meshed();

		ObjectRenderContext Wired();

		void SetColor(Color color);

		Color GetColor();

		void ResetColor();
	}
}
