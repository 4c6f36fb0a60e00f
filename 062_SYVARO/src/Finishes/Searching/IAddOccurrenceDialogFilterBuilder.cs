/*
 * Declares the contracts behind the dialog for adding occurrences. It covers database filters on
 * articles by level, by responsibility or by a minimum user permission, and tree, search and
 * prepopulated list parameters for each equipment list category.
 */
using Domain;
using Infrastructure.ORM;
using System;
using System.Collections.Generic;
using SYVARO.Articles.Dialogs;
using SYVARO.ViewModels;
using Desktop.Common.Search;

namespace SYVARO.Finishes.Searching
{
    public interface IAddOccurrenceDialogFilterBuilder
    {
        DbFilter BuildArticlesInLevelFilter(int levelId);
        DbFilter BuildArticlesWithGivenResponsibilitiesFilter(IEnumerable<string> responsibilities);
        DbFilter ArticlesWithUserPermissionAtLeast(PermissionLevel permission);
    }

    public interface IAddOccurrenceDialogParameterFactory
    {
        TreeListSelectionDialogParameters<ArticleLevel, Article> BuildSearchAndTreeViewParameters(EquipmentListCategory category);
        Desktop.Common.Lists.NamedEntityParameters<Article> BuildPrepopulatedListParameters(EquipmentListCategory category);
    }

    public interface IFinishesDialogsService
    {
        /// <summary>
        /// The chosen articles reach onOkAction as a list rather than as a return value.
        /// </summary>
        void ShowAddOccurrenceDialog(EquipmentListCategory category, Action<IList<Article>> onOkAction);
    }
}
