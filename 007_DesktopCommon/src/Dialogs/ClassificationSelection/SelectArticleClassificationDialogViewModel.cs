/*
 * Specializes the classification selection dialog for article classifications. It sets a localized
 * title, then triggers the base data load. Its override supplies only classification types flagged
 * as item classifications, sorted by name in ascending order.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Languages;
using System.Linq;

namespace Desktop.Common.Dialogs.ClassificationSelection
{
    public class SelectArticleClassificationDialogViewModel : SelectClassificationDialogViewModel
    {
        public SelectArticleClassificationDialogViewModel(ISqlExecuter sqlExecuter)
            : base(sqlExecuter)
        {
            Title = Language.GetLang("LANG_SELECT_ARTICLE_CLASSIFICATIONS");
            // Runs after the base constructor has stored the SQL executer and after the title is
            // set, so both are available while loading.
            LoadClassificationData();
        }

        protected override IEnumerable<ClassificationType> LoadClassificationTypes()
        {
            var loadOptions = new OrderByCollection { new OrderByDescription("name", OrderByDirection.Ascending) };

            // Builds the query through the ClassificationType mapper and the base class's
            // executer, keeps rows whose IsItemClassification is true, and applies the name sort.
            return DbItemBuilder<ClassificationType>.CreateInternal(DbItemMapperManager.GetInstance<ClassificationType>(), SqlExecuter)
                                                    .Filter(f => f.Where(ct => ct.IsItemClassification).IsTrue())
                                                    .SortBy(loadOptions)
                                                    .Get();
        }
    }
}
