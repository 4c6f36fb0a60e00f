/*
 * Parametric tree node: a type name, named attributes, a parent, and children appended, inserted
 * at an index or removed.
 */
namespace Evrevel.Enterprise
{
	public interface ParametricObject
	{
		string GetTypeName();

		ParametricAttribute GetAttribute(string name);

		ParametricAttribute[] Attributes { get; }

		ParametricObject Parent { get; }

		ParametricObject[] Children { get; }

		void AddChild(ParametricObject child);

		void InsertChild(int index, ParametricObject child);

		void RemoveChild(ParametricObject child);
	}
}
