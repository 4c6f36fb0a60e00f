/*
 * Contract that folds a set of linked instance occurrences into a single ArticleGroup.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
	public interface IArticleGroupFactory
	{
		ArticleGroup BuildFrom(IEnumerable <LinkedInstanceOccurrence> instances);
	}
}
