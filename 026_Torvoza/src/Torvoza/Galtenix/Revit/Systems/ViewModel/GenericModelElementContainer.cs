/*
 * Base for containers that hold one Revit element. The element is set once through the constructor
 * and UniqueId is read from it, while subclasses supply the label, description and group label
 * used for display and grouping.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
	public abstract class GenericModelElementContainer<TElement> where TElement : Element
	{
		#region Constructors

		protected GenericModelElementContainer(TElement modelItem)
		{
			ModelItem = modelItem;
		}

		#endregion

		#region Public methods

		public string UniqueId
		{
			get { return ModelItem.UniqueId; }
		}

		/// <summary>
		/// Assigned only in the constructor, so a container keeps the same element for its
		/// lifetime.
		/// </summary>
		public TElement ModelItem { get; private set; }

		#endregion

		public abstract string Label { get; }
		public abstract string Description { get; }
		public abstract string GroupLabel { get; }
	}
}
