/*
 * Disposable loaded model: root, selected, bound, navigation and render-settings objects; a
 * string-keyed registry of named objects; factories by generic type or type name; type queries;
 * picking at a screen point; solid, wired and meshed render contexts; before and after select
 * events; tool modes; and zooming to object sets.
 */
namespace Evrevel.Enterprise
{
	using System;
	using System.Drawing;

	public interface Model : IDisposable
	{
		ParametricObject GetRootObject();

		SelectableObject GetSelectedObject();

		BindableObject GetBoundObject();

		Navigation GetNavigationObject();

		RenderSettings GetRenderSettingsObject();

		ParametricObject GetNamedObject(string name);

		void UpdateNamedObject(string name, ParametricObject parametricObject);

		void RemoveNamedObject(string name);

		T CreateParametricObject<T>();

		ParametricObject CreateParametricObject(string typeName);

		Project[] GetProjects();

		ParametricObject[] GetObjectsByType(string typeName);

		T[] GetObjectsByType<T>();

		ParametricObject GetObjectAtPoint(Point point);

		/// <summary>
		/// Returns a nullable Point, so callers must handle the case with no value.
		/// </summary>
		Point? GetObjectCenterInScreenCoordinates(string guid);

		ModelRenderContext Solid();

		ModelRenderContext Wired();

		ModelRenderContext Meshed();

		event ModelCancelEventHandler BeforeSelect;

		event ModelEventHandler AfterSelect;

		NavigationMode NavigationMode();

		void ZoomTo(ParametricObject[] target);

		void ZoomTo(ParametricObject[] target, bool align);
	}
}
