/*
 * Render-mode context that shows or hides and lists the visible and hidden objects.
 */
namespace Evrevel.Enterprise
{
	public interface ModelRenderContext
	{
		void Show();

		void Hide();

		ParametricObject[] GetVisibleObjects();

		ParametricObject[] GetHiddenObjects();
	}
}
