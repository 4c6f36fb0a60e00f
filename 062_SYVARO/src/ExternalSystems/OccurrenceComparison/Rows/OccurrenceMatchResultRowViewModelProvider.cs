/*
 * Builds the comparison grid's rows from three kinds of input. Selected linked pairs go through
 * the occurrence matcher. Unlinked external articles are expanded into their external occurrences.
 * Planned articles are expanded into occurrences that have a room. Each method hands every
 * resulting item to the row factory, one row per item, and returns a fully built list rather than
 * a lazy sequence. Callers therefore get a stable collection that they can count or enumerate
 * repeatedly without querying the providers again.
 */
using Domain;
using Domain.Services.Occurrences;
using Infrastructure.Extensions;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows
{
	public class OccurrenceMatchResultRowViewModelProvider : IOccurrenceMatchResultRowViewModelProvider
	{
		#region Fields

		private readonly IExternalOccurrenceMatcher externalOccurrenceMatcher;
		private readonly IOccurrenceMatchResultRowViewModelFactory rowViewModelFactory;
		private readonly IExternalOccurrenceProvider externalOccurrenceProvider;
		private readonly IArticleOccurrenceProvider articleOccurrenceProvider;
		private readonly IProject project;

		#endregion

		public OccurrenceMatchResultRowViewModelProvider(
			IExternalOccurrenceMatcher externalOccurrenceMatcher,
			IOccurrenceMatchResultRowViewModelFactory rowViewModelFactory,
			IExternalOccurrenceProvider externalOccurrenceProvider,
			IArticleOccurrenceProvider articleOccurrenceProvider,
			IProject project)
		{
			this.externalOccurrenceMatcher = externalOccurrenceMatcher;
			this.rowViewModelFactory = rowViewModelFactory;
			this.externalOccurrenceProvider = externalOccurrenceProvider;
			this.articleOccurrenceProvider = articleOccurrenceProvider;
			this.project = project;
		}

		#region IOccurrenceMatchResultRowViewModelProvider Methods

		public System.Collections.Generic.IEnumerable<BaseRowViewModel<Room>> GetRowViewModelsForLinkedItems(
			System.Collections.Generic.IEnumerable<Integration.Concepts.ILinkedItem<IExternalArticle, Article>> selectedLinkedItems)
		{
			// The argument is checked before the matcher is called.
			selectedLinkedItems.ThrowIfNull();

			var result = new System.Collections.Generic.List<BaseRowViewModel<Room>>();
			// The matcher turns the selected linked items into match results, and each match
			// yields exactly one row.
			var matches = externalOccurrenceMatcher.GetMatchedOccurrences(selectedLinkedItems);

			foreach (var match in matches)
			{
				// The compile-time type of match decides which Create overload runs.
				result.Add(rowViewModelFactory.Create(match));
			}

			return result;
		}

		public System.Collections.Generic.IEnumerable<BaseRowViewModel<Room>> GetRowViewModelsForUnlinkedItems(
			System.Collections.Generic.IEnumerable<IExternalArticle> externalArticles)
		{
			externalArticles.ThrowIfNull();

			var result = new System.Collections.Generic.List<BaseRowViewModel<Room>>();

			foreach (var unlinked in externalArticles)
			{
				// One external article can have several occurrences, and each occurrence becomes
				// its own row. For example, articles with 3 and 0 occurrences give 3 rows, and the
				// second article contributes nothing.
				var instances = externalOccurrenceProvider.GetOccurrences(unlinked);

				// The inner loop adds rows in provider order, grouped by article in the order the
				// articles were passed.
				foreach (var instance in instances)
				{
					result.Add(rowViewModelFactory.Create(instance));
				}
			}

			return result;
		}

		public System.Collections.Generic.IEnumerable<BaseRowViewModel<Room>> GetRowViewModelsForArticles(
			System.Collections.Generic.IEnumerable<Article> articles)
		{
			articles.ThrowIfNull();

			var result = new System.Collections.Generic.List<BaseRowViewModel<Room>>();
			// All articles are sent to the provider in one call rather than one call per article.
			var roomOccurrences = articleOccurrenceProvider.GetOccurrencesWithRoomFor(articles);

			foreach (var occurrence in roomOccurrences)
			{
				result.Add(rowViewModelFactory.Create(occurrence));
			}

			return result;
		}

		#endregion
	}
}
