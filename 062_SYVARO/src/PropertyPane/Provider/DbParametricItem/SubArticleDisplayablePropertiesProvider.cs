/*
 * Property-pane provider for a sub-article, with a fixed icon and a localized label. It is
 * read-only when either the sub-article or its parent is read-only.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    public class SubArticleDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Domain.SubArticle> {
        public SubArticleDisplayablePropertiesProvider(Domain.SubArticle forItem) : base(forItem, new SqlExecuter()) {
        }

        public override object Icon {
            get { return IconManager.GetArticleSubImage("ArticleSub32"); }
        }

        public override bool IsReadOnly {
            // A read-only parent locks every sub-article under it, whatever the sub-article's own
            // flag says.
            get { return Item.Parent.IsReadOnly || Item.IsReadOnly; }
        }

        public override string Label
        {
            get { return string.Format(Language.GetLang("LANG_SUB_ARTICLE")); }
        }
    }
}
