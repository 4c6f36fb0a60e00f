using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.Systems
{
	/// <summary>
	/// Builds DbFilters for component lists. Every GetFilterFor has an overload with limitFilter,
	/// which narrows the base filter.
	/// </summary>
	public interface IComponentListDbFilters
		{
			/// <summary>
			/// Filter for occurrences in the article levels provided
			/// </summary>
			DbFilter GetFilterFor(
				IEnumerable<ArticleLevel> articleLevels);
			/// <summary>
			/// Same as the overload above, but the result is also narrowed by limitFilter.
			/// </summary>
			DbFilter GetFilterFor(
				IEnumerable<ArticleLevel> articleLevels,
				DbFilter limitFilter);

			/// <summary>
			/// Filter occurrences for classification
			/// </summary>
			DbFilter GetFilterFor(
				IEnumerable<ClassificationEntry> classificationEntries);
			/// <summary>
			/// Same as the overload above, but the result is also narrowed by limitFilter.
			/// </summary>
			DbFilter GetFilterFor(
				IEnumerable<ClassificationEntry> classificationEntries,
				DbFilter limitFilter);

			/// <summary>
			/// Filter occurrences for articles in articleLevel
			/// </summary>
			DbFilter GetFilterFor(
				ArticleLevel articleLevel,
				IEnumerable<Article> articles);
			/// <summary>
			/// Same as the overload above, but the result is also narrowed by limitFilter.
			/// </summary>
			DbFilter GetFilterFor(
				ArticleLevel articleLevel,
				IEnumerable<Article> articles,
				DbFilter limitFilter);

			/// <summary>
			/// Filter for occurrences in classification entry
			/// </summary>
			DbFilter GetFilterFor(
				ClassificationEntry entry,
				IEnumerable<Article> articles);
			/// <summary>
			/// Same as the overload above, but the result is also narrowed by limitFilter.
			/// </summary>
			DbFilter GetFilterFor(
				ClassificationEntry entry,
				IEnumerable<Article> articles,
				DbFilter limitFilter);

			/// <summary>
			/// By string return occurrences of articles that belongs to any classificationEntry in ClassificationEntries
			/// </summary>
			DbFilter GetOccurrencesByClassificationFilter(
				IEnumerable<int> entries);

			/// <summary>
			/// By string return occurrences that belong to any equipmentlevel in ArticleLevels
			/// </summary>
			DbFilter GetOccurrencesOfArticlesInLevelsFilter(
				IEnumerable<int> articleLevels);

			/// <summary>
			/// Return Important Components
			/// </summary>
			DbFilter IsSystemComponentFilter();

			/// <summary>
			/// Return children of the given occurrence
			/// </summary>
			DbFilter GetChildrenOfFilter(int parentOccurrenceId);

			/// <summary>
			/// Create filter to limit both components and members
			/// </summary>
			DbFilter CreateLimitFilterForBothSystemComponentAndMembers(
				DbFilter occurrenceFilter);

			/// <summary>
			/// Create filter to limit members
			/// </summary>
			DbFilter CreateLimitFilterForMembers(
				DbFilter occurrenceFilter);
		}
}
