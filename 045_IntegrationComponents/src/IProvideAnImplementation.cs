/*
 * Covariant contract that hands out an implementation of type TImp.
 */
namespace Integration.Components
{
	public interface IProvideAnImplementation <out TImp>
	{
		TImp GetImplementation();
	}
}
