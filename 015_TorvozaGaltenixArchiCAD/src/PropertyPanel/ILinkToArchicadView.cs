using Frontend.WPF.View;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel
{
	/// <summary>
	/// The view offering to link the selected element (LinkToArchicadView).
	/// </summary>
	public interface ILinkToArchicadView : IView
	{
	}
}
