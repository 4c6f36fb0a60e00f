/*
 * Exposes the article IFC navigation tab as the only hideable tab this provider contributes; each
 * read of HideableNavigationTabs builds a fresh one-item list.
 */
using System.Collections.Generic;

using Desktop.Common.Navigation;

namespace Desktop.Ifc.Articles
{
	class ArticleHideableNavigationTabProvider : IHideableNavigationTabProvider
	{
		private readonly ArticleIfcNavigationTabViewModel ifcNavigationTab;

		public ArticleHideableNavigationTabProvider(ArticleIfcNavigationTabViewModel ifcNavigationTab)
		{
			this.ifcNavigationTab = ifcNavigationTab;
		}

		public IEnumerable<IHideableNavigationTabViewModel> HideableNavigationTabs => new List<IHideableNavigationTabViewModel> { this.ifcNavigationTab };
	}
}
