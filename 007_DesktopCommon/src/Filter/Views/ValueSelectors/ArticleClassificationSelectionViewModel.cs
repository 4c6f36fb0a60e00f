/*
 * Lets the user pick classification entries of one classification type for a filter. It does this
 * by opening a multi-select dialog with a dropdown, a hierarchical tree and a search, all set up
 * from the base class's column, sort and filter helpers. The dropdown is limited to the base
 * class's current ClassificationType, so FindClassificationTypeFromStringId must run before Open.
 * On confirm, the callback writes the chosen entries into SelectedEntries, which notifies bindings
 * and raises ValueChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.LazyTreeViews;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class ArticleClassificationSelectionViewModel : ClassificationSelectionViewModelBase
    {
        private readonly MultiSelectDropdownDialogFactory<ClassificationEntry,
            ClassificationType> dialogFactory;

        public ArticleClassificationSelectionViewModel(IItemCache itemCache, IDbItemBuilder<ClassificationEntry> builder, ClassificationEntryMapper classificationMapper, MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory)
            : base(itemCache, builder, classificationMapper)
        {
            this.dialogFactory = dialogFactory;
        }

        protected override void Open()
        {
            // The dropdown caption is the two translated texts joined by a single space.
            var dropdownSelectionLabel = Language.GetLang("LANG_CLASSIFICATION") + " " + Language.GetLang("LANG_CLASSIFICATION_TYPE");
            MultiSelectDropdownDialogConfiguration<ClassificationEntry> multiSelectDialogConfiguration = new MultiSelectDropdownConfigurationBuilder<ClassificationEntry, ClassificationType>(Language.GetLang("LANG_SELECT_ARTICLE_CLASSIFICATION"), OnOkCallback, SelectedEntries, new RightSideConfiguration<ClassificationEntry>(ColumnBuilderAction, SortExpression))
                .WithDropdown(dropdownSelectionLabel, new[] { ClassificationType }, ClassificationType, "Name", ContextFilterFunc)
                .WithDbParametricItemHierarchicalSelector<ClassificationTreeViewModel>(new Mediator("Command mediator"))
                .WithSearch(new Search.SearchConfiguration<ClassificationEntry>(ColumnBuilderAction, GetAdditionalDbAttributeDefinitionsToLoad(), SortExpression))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(multiSelectDialogConfiguration);
        }

        private void OnOkCallback(IEnumerable<ClassificationEntry> selectedEntries)
        {
            // ToList materializes the dialog's result once, because the base setter stores the
            // sequence as given and SelectedValue and SelectedTextValue enumerate it on every
            // read.
            SelectedEntries = selectedEntries.ToList();
        }
    }
}
