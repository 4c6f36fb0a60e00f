/*
 * Opens an article dialog by id or by entity, with next and previous commands and a bool result,
 * and can load an article by id.
 */
namespace Desktop.Common.Dialogs
{
	using Domain;
	using Frontend.Infrastructure.Commands;

	public interface IOpenArticleDialog
	{
		bool Open(int articleId, DelegateCommand nextCommand, DelegateCommand prevCommand);
		bool Open(Article article, DelegateCommand nextCommand, DelegateCommand prevCommand);
		void Load(int articleId);
	}
}
