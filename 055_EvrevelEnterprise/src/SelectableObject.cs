/*
 * Parametric object that can be selected and deselected.
 */
namespace Evrevel.Enterprise
{
	public interface SelectableObject : ParametricObject
	{
		void Select();

		void Deselect();
	}
}
