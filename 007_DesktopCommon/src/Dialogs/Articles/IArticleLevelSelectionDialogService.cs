/*
 * Contract for picking one article level or several, each delivered through a callback rather than
 * a return value.
 */
using Domain;
namespace Desktop.Common.Dialogs.Articles
{
	using System.Collections.Generic;

    public interface IArticleLevelSelectionDialogService
	{
		void SelectArticleLevel(System.Action<ArticleLevel> onSelectedCallback);
		void SelectMultipleArticleLevels(System.Action<IEnumerable<ArticleLevel>> onOkCallback);
	}
}
