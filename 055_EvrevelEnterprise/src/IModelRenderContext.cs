/*
 * Obsolete render-mode context that shows or hides and reports visible and hidden objects.
 */
namespace Evrevel.Enterprise
{
	using System;

	[Obsolete("use ModelRenderContext")]
	public interface IModelRenderContext
	{
		void Show();

		void Hide();

		ParametricObject[] GetVisibleObjects();

		ParametricObject[] GetHiddenObjects();
	}
}
