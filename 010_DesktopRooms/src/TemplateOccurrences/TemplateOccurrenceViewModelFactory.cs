/*
 * Turns template occurrences into row view models, one per occurrence in input order, then links
 * each sub-occurrence to a parent row. The parent is the first row, in list order, that has the
 * same QuantityId and whose ArticleId equals the second-to-last '|' segment of the
 * sub-occurrence's SubOrderId. Sub-occurrences with no match keep no parent.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Rooms.EquipmentList;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Rooms.TemplateOccurrences
{
	public class TemplateOccurrenceViewModelFactory : IParametricItemViewModelFactory<TemplateOccurrence, TemplateOccurrenceViewModel>
	{
		private readonly IUserPermission user;

		public TemplateOccurrenceViewModelFactory(IUserPermission user)
		{
			this.user = user;
		}

		public IEnumerable<TemplateOccurrenceViewModel> CreateViewModels(IEnumerable<TemplateOccurrence> allOccurrences)
		{
			var viewModels = BuildViewModels(allOccurrences);

			if (allOccurrences.Count() < viewModels.Count())
			{
				throw new System.InvalidOperationException();
			}

			return SetupHierarchy(viewModels);
		}

		private static bool IsFirstParentOfLast(TemplateOccurrenceViewModel first, TemplateOccurrenceViewModel occurrence)
		{
			string[] suborderParts = occurrence.TemplateOccurrence.SubOrderId.Split('|');

			bool isOfSameQuantityId = first.TemplateOccurrence.QuantityId == occurrence.QuantityId;
			// Needs a SubOrderId with at least one '|'. For example, "12|34" splits into
			// ["12","34"], so the parent must have ArticleId 12 and the same QuantityId.
			bool parentArticleIdMatchesFirstArticleId = isOfSameQuantityId && first.TemplateOccurrence.ArticleId.ToString() == suborderParts[suborderParts.Length - 2];

			return isOfSameQuantityId && parentArticleIdMatchesFirstArticleId;
		}

		private static IEnumerable<TemplateOccurrenceViewModel> SetupHierarchy(IEnumerable<TemplateOccurrenceViewModel> occurrenceViewModels)
		{
			var viewModels = occurrenceViewModels.ToList();

			foreach (var occurrenceVm in viewModels.Where(occurrence => occurrence.IsSubOccurrence))
			{
				// Every row, including other sub-occurrences, is a candidate parent; the first
				// match in list order wins.
				var first = viewModels.FirstOrDefault(firstOccurrence => IsFirstParentOfLast(firstOccurrence, occurrenceVm));
				
				if (first != null)
				{
					occurrenceVm.Parent = first;
				}
			}

			return viewModels;
		}

		private IEnumerable<TemplateOccurrenceViewModel> BuildViewModels(IEnumerable<TemplateOccurrence> allOccurrences)
		{
			// ToList materialises the rows once, so the Count in CreateViewModels and the later
			// hierarchy pass work on the same instances; no category group is passed.
			return allOccurrences.Select(occurrence => new TemplateOccurrenceViewModel(occurrence, null, user)).ToList();
		}
	}
}
