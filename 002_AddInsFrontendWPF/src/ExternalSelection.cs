using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace AddIns.Frontend.WPF
{
	/// <summary>
	/// One selected element of the host model (Revit, ArchiCAD) with its link to the database, and,
	/// for an instance, the linked element type it belongs to. It is the item type of the
	/// mediator's external selection (scope.For&lt;ExternalSelection&gt;()).
	/// </summary>
	public class ExternalSelection
	{
		public ExternalSelection(ILinkedItem<IExternalItem, IParametricItem> item)
			: this(item, null)
		{
		}

		public ExternalSelection(ILinkedItem<IExternalItem, IParametricItem> item, ILinkedItem<IExternalItem, IParametricItem> elementType)
		{
			Item = item;
			ElementType = elementType;
		}

		public ILinkedItem<IExternalItem, IParametricItem> Item { get; }

		/// <summary>
		/// The linked type of the selected instance; null when the selection has no type.
		/// </summary>
		public ILinkedItem<IExternalItem, IParametricItem> ElementType { get; }

		/// <summary>
		/// True when the selected element has a database item (an element only in the model has none).
		/// </summary>
		public bool IsLinked => Item?.GaltenixItem != null;
	}
}
