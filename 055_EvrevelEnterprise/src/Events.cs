/*
 * Delegates for cancelable and plain model events; ModelAction defaults to Unknown, its zero
 * member.
 */
namespace Evrevel.Enterprise
{
	public delegate void ModelCancelEventHandler(object sender, ModelCancelEventArgs e);
	public delegate void ModelEventHandler(object sender, ModelEventArgs e);

	public enum ModelAction
	{
		Unknown,
		ByMouse
	}
}
