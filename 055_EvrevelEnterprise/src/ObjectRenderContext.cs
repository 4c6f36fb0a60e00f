/*
 * Per-object render context with Show, Hide and a read-only Hidden flag.
 */
namespace Evrevel.Enterprise
{
	public interface ObjectRenderContext
	{
		void Show();

		void Hide();

		bool Hidden { get; }
	}
}
