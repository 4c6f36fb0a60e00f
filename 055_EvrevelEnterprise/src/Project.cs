/*
 * Project: a renderable parametric object with equality, name, title, URL and its own
 * GetObjectsByType queries.
 */
namespace Evrevel.Enterprise
{
	using System;

	public interface Project : ParametricObject, RenderableObject, IEquatable<Project>
	{
		string Name { get; }

		string Title { get; }

		string URL { get; }

		ParametricObject[] GetObjectsByType(string typeName);

		T[] GetObjectsByType<T>();
	}
}
