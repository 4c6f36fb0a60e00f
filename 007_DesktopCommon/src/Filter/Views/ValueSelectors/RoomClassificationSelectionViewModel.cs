/*
 * Opens a multi-select dialog for choosing room classification entries of a single classification
 * type and keeps the result in the inherited SelectedEntries. Open assembles the dialog
 * configuration from inherited settings and passes it to the dialog factory to display.
 */
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Search;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Language = Languages.Language;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class RoomClassificationSelectionViewModel : ClassificationSelectionViewModelBase
    {
        private readonly MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory;
        public RoomClassificationSelectionViewModel(IItemCache itemCache, IDbItemBuilder<ClassificationEntry> builder, ClassificationEntryMapper classificationMapper, MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory)
            : base(itemCache, builder, classificationMapper)
        {
            this.dialogFactory = dialogFactory;
        }

        protected override void Open()
        {
            // The LANG_SELECT_ROOM_CLASSIFICATIONS text labels the dialog. The current
            // SelectedEntries seed its selection, and the callback overwrites them with a list
            // copy of the entries the dialog returns. The dropdown lists only the current
            // ClassificationType and preselects it. A ClassificationTreeViewModel tree plus a
            // search panel supply candidates, using the same inherited columns and sort
            // expression.
            var configuration = new MultiSelectDropdownConfigurationBuilder<ClassificationEntry, ClassificationType>(Language.GetLang("LANG_SELECT_ROOM_CLASSIFICATIONS"), selectedEntries => SelectedEntries = selectedEntries.ToList(), SelectedEntries, new RightSideConfiguration<ClassificationEntry>(ColumnBuilderAction, SortExpression))
                .WithDropdown(Language.GetLang("LANG_CLASSIFICATION") + " " + Language.GetLang("LANG_CLASSIFICATION_TYPE"), new[] { ClassificationType }, ClassificationType, "Name", ContextFilterFunc)
                .WithDbParametricItemHierarchicalSelector<ClassificationTreeViewModel>(new Mediator("Command mediator"))
                 .WithSearch(new SearchConfiguration<ClassificationEntry>(ColumnBuilderAction, GetAdditionalDbAttributeDefinitionsToLoad(), SortExpression))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }
    }
}
