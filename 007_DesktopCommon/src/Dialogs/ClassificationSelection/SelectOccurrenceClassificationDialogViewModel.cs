/*
 * Occurrence variant of the classification dialog. It sets the localized title and then loads
 * data, which calls back into LoadClassificationTypes. The base constructor has already assigned
 * SqlExecuter, so that query can use it.
 */
using System.Collections.Generic;
using System.Linq;
using Language = Languages.Language;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.ClassificationSelection
{
    public class SelectOccurrenceClassificationDialogViewModel : SelectClassificationDialogViewModel
    {
        public SelectOccurrenceClassificationDialogViewModel(ISqlExecuter sqlExecuter)
            : base(sqlExecuter)
        {
            Title = Language.GetLang("LANG_SELECT_OCCURRENCE_CLASSIFICATIONS");
            LoadClassificationData();
        }

        /// <summary>
        /// Only types flagged as occurrence classifications are loaded, sorted by name, so the
        /// first by name becomes the preselected type.
        /// </summary>
        protected override IEnumerable<ClassificationType> LoadClassificationTypes()
        {
            var orderByColl = new OrderByCollection { new OrderByDescription("name", OrderByDirection.Asc) };

            return DbItemBuilder<ClassificationType>.CreateInternal(DbItemMapperManager.GetInstance<ClassificationType>(), SqlExecuter).Filter(f => f.Where(ct => ct.IsOccurrenceClassification).IsTrue()).SortBy(orderByColl).Get();
        }
    }
}
