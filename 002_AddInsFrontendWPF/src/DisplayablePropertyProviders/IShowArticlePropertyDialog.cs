/*
 * Shows a property dialog for an article together with its external item.
 */
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
	public interface IShowArticlePropertyDialog
	{
		void Show(Article article, IExternalItem externalItem);
	}
}
