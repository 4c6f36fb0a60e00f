/*
 * Builds ExternalSelection values from external items or linked items, either singly or as
 * read-only collections. The two-argument overloads pair an item with a second item passed as its
 * type, covering three combinations of linked and unlinked items.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace AddIns.Frontend.WPF
{
	public interface IExternalSelectionFactory
	{
		ExternalSelection Create(IExternalItem externalItem);
		ExternalSelection Create(ILinkedItem<IExternalItem, IParametricItem> linkedItem);
		IReadOnlyCollection<ExternalSelection> Create(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> linkedItems);
		IReadOnlyCollection<ExternalSelection> Create(IEnumerable<IExternalItem> externalItems);
		ExternalSelection Create(IExternalItem unlinkedItem, ILinkedItem<IExternalItem, IParametricItem> linkedType);
		ExternalSelection Create(ILinkedItem<IExternalItem, IParametricItem> linkedItem, ILinkedItem<IExternalItem, IParametricItem> linkedType);
		ExternalSelection Create(IExternalItem unlinkedItem, IExternalItem unlinkedType);
	}
}
