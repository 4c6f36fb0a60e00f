/*
 * Covariant contract that hands out a single value of type TOut.
 */
namespace Integration.Components
{
	public interface IProvideWith <out TOut>
	{
		TOut Get();
	}
}
