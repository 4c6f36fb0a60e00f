using System.Collections.Generic;

namespace Domain.Services.Systems
{
	/// <summary>
	/// Suggests articles for a new system component. The plain overloads use Usage, and the ForNew
	/// overloads order the results by CurrentArticles instead.
	/// </summary>
	public interface IArticleSuggestionsServiceForCreateSystemComponent
		{
			/// <summary>
			/// Suggest articles for classification with Usage
			/// </summary>
			IEnumerable<Article> GetSuggestion(ClassificationEntry forClassification);

			/// <summary>
			/// Suggest articles for equipment level with Usage
			/// </summary>
			IEnumerable<Article> GetSuggestion(ArticleLevel forArticleLevel);

			/// <summary>
			/// Suggest articles for classification ordered by CurrentArticles
			/// </summary>
			IEnumerable<Article> GetSuggestionForNew(ClassificationEntry forClassification);

			/// <summary>
			/// Suggest articles for equipment level ordered by CurrentArticles
			/// </summary>
			IEnumerable<Article> GetSuggestionForNew(ArticleLevel forArticleLevel);
		}
}
