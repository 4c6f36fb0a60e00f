using Frontend.Controls.WPF.TreeView;

namespace SYVARO.Systems.SystemBrowser
{
	public class HiglightDuplicatesTreeViewDecorator<T> : TreeViewDecorator<T>
	{
		private bool isHighlighted;

		public HiglightDuplicatesTreeViewDecorator(ITreeItemViewModel<T> owner)
			: base(owner) {}

		public override bool? IsHighlighted
		{
			get { return isHighlighted; }
		}

		/// <summary>
		/// True only for an equal model held in a different instance, so the item never highlights
		/// itself. The result is kept for IsHighlighted.
		/// </summary>
		public override bool? Matches(object obj)
		{
			// Sorry for breaking open the Law of Demeter here. This was quicker than fiddling around with the abstraction.
			// I know, I know. Nothing that an abstraction can't fix.
			isHighlighted = Equals(Owner.Model, obj) && (object) Owner.Model != obj; 
			return isHighlighted;
		}
	}
}
