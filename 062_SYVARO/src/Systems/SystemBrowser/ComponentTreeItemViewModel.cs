/*
 * Tree item for an occurrence. Its text is bold when the wrapped model reports children, and its
 * icon changes from the plain component image to the system component image once ChildrenCount is
 * nonzero.
 */
using Domain;
using Frontend.WPF.Icons;
using Frontend.WPF.View;
using System.Windows.Media;

namespace SYVARO.Systems.SystemBrowser
{
	public class ComponentTreeItemViewModel : SystemBrowserTreeItemViewModel
	{
		private readonly Occurrence occurrence;

		public ComponentTreeItemViewModel(OccurrenceOrSystem model, IView view)
			: base(model, view)
		{
			occurrence = model.Occurrence;
		}

		public override string FontWeight
		{
			get { return OccurrenceOrSystem.HasChildren ? "Bold" : "Normal"; }
		}

		public override ImageSource Image
		{
			get { return ChildrenCount == 0 ? IconManager.GetOccurrenceImage("Component") : IconManager.GetOccurrenceImage("SystemComponent"); }
		}
	}
}
