/*
 * Mirrors the nested families of a placed family type as sub-article records of its article. Sync
 * takes the first instance of the parent symbol in the document and counts its sub-components per
 * element type. For each type linked to an article, it creates the record or updates its quantity;
 * records left unmatched are then deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
	public class SyncNestedFamiliesAsSubs
	{
		private readonly IDbItemBuilder<Domain.SubArticle> builder;
		private readonly IDbItemPersister<Domain.SubArticle> persister;
		private readonly IRevitCommandData data;

		public SyncNestedFamiliesAsSubs(
			IDbItemBuilder<Domain.SubArticle> builder,
			IDbItemPersister<Domain.SubArticle> persister,
			IRevitCommandData data)
		{
			this.builder = builder;
			this.persister = persister;
			this.data = data;
		}

		public bool Sync(
			LinkedItemBase<RevitElementType, Domain.Article> parent,
			IEnumerable<LinkedItemBase<RevitElementType, Domain.Article>> allLinked,
			out string message)
		{
			var doc = data.Document;

			// Both early exits report the reason through message and change no records.
			var symbol = parent.ExternalElement.RevitElement as FamilySymbol;
			if (symbol == null)
			{
				message = "Can only sync subs for family symbols";
				return false;
			}

			var seds = new FilteredElementCollector(doc).WherePasses(new FamilyInstanceFilter(doc, symbol.Id));
			var fi = seds.FirstElement() as FamilyInstance;
			if (fi == null)
			{
				message = "No instance found, can only sync subs for placed symbols";
				return false;
			}

			var ids = fi.GetSubComponentIds();
			var subs = ids.Select(doc.GetElement).OfType<FamilyInstance>();
			var comparer = new ElementTypeByElementIdComparer();
			// Types are matched by element id, and sub-components that are not family instances
			// are dropped. Example: three nested components of type A and one of type B give group
			// A with count 3 and group B with count 1.
			var grouped = subs.GroupBy(sub => sub.GetElementType(), comparer);

			var alreadyPresent = builder.GetItems(parent.GaltenixItem.SubsFilter);
			var processedSubs = new List<Domain.Article>();
			foreach (var group in grouped)
			{
				var sym = group.Key;
				var count = group.Count();
				// Types with no linked article are skipped. A stored record whose article matched
				// no type here is deleted below.
				var linked = allLinked.FirstOrDefault(l => comparer.Equals(l.ExternalElement.RevitElement as ElementType, sym));
				if (linked != null)
				{
					var existing = alreadyPresent.FirstOrDefault(s => s.Sub.Id == linked.GaltenixItem.Id);
					if (existing == null)
						persister.Save(new Domain.SubArticle
						{
							Parent = parent.GaltenixItem,
							Sub = linked.GaltenixItem,
							Quantity = count,
						});
					else if (count != existing.Quantity)
					{
						existing.Quantity = count;
						persister.Save(existing);
					}

					processedSubs.Add(linked.GaltenixItem);
				}
			}

			foreach (var item in alreadyPresent)
			{
				if (!processedSubs.Contains(item.Sub))
				{
					persister.Delete(item);
				}
			}

			message = "Success";
			return true;
		}
	}
}
