using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace AddIns.Frontend.WPF
{
	/// <summary>
	/// Builds the mediator's external selection entries: a model element alone stands as an entry
	/// whose item is only external (no database item), a linked item as it is; the element type,
	/// when given, is kept beside it (linked or only external as well).
	/// </summary>
	public class ExternalSelectionFactory : IExternalSelectionFactory
	{
		public ExternalSelection Create(IExternalItem externalItem)
		{
			return new ExternalSelection(OnlyExternal(externalItem));
		}

		public ExternalSelection Create(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
		{
			return new ExternalSelection(linkedItem);
		}

		public IReadOnlyCollection<ExternalSelection> Create(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> linkedItems)
		{
			return linkedItems.Select(Create).ToList().AsReadOnly();
		}

		public IReadOnlyCollection<ExternalSelection> Create(IEnumerable<IExternalItem> externalItems)
		{
			return externalItems.Select(Create).ToList().AsReadOnly();
		}

		public ExternalSelection Create(IExternalItem unlinkedItem, ILinkedItem<IExternalItem, IParametricItem> linkedType)
		{
			return new ExternalSelection(OnlyExternal(unlinkedItem), linkedType);
		}

		public ExternalSelection Create(ILinkedItem<IExternalItem, IParametricItem> linkedItem, ILinkedItem<IExternalItem, IParametricItem> linkedType)
		{
			return new ExternalSelection(linkedItem, linkedType);
		}

		public ExternalSelection Create(IExternalItem unlinkedItem, IExternalItem unlinkedType)
		{
			return new ExternalSelection(OnlyExternal(unlinkedItem), unlinkedType == null ? null : OnlyExternal(unlinkedType));
		}

		private static ILinkedItem<IExternalItem, IParametricItem> OnlyExternal(IExternalItem externalItem)
		{
			return LinkedItemBase.Create<IExternalItem, IParametricItem>(externalItem);
		}
	}
}
