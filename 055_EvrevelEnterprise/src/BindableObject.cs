/*
 * Parametric objects that can be made current with Bind and released with Unbind.
 */
namespace Evrevel.Enterprise
{
	public interface BindableObject : ParametricObject
	{
		void Bind();

		void Unbind();
	}
}
