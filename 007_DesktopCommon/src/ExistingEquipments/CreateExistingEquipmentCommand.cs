/*
 * Creates a new existing-equipment record for the current project through a property dialog, then
 * links it to a selected occurrence or article before saving it. The command is enabled in three
 * cases: exactly one selected occurrence has a quantity and a positive net quantity, exactly one
 * article is selected, or nothing of either kind is selected. Once the dialog is confirmed, an
 * occurrence takes precedence: its room is reloaded, and its article, room and quantity are copied
 * onto the new item. The item is then saved through the Add action using the persister. On success
 * the new item is selected, and the articles module switches to the equipment list.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Dialogs;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System.Linq;

namespace Desktop.Common.ExistingEquipments
{
    public class CreateExistingEquipmentCommand : DesktopCommand
    {
        private readonly ISqlExecuter executer;
        private readonly IPerspectiveModule module;
        private readonly DbItemPersisterBase<ExistingEquipment> equipmentPersister;
        private readonly IProject project;
        private readonly IUserPermission userPermission;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public CreateExistingEquipmentCommand(
            Mediator scope,
            IPerspectiveModule module,
            DbItemPersisterBase<ExistingEquipment> equipmentPersister,
            IProject project,
            IUserPermission userPermission,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            ISqlExecuter executer)
            : base(scope)
        {
            this.module = module;
            this.equipmentPersister = equipmentPersister;
            this.project = project;
            this.userPermission = userPermission;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.executer = executer;

            // CanExecute is re-evaluated when the equipment selection or equipment items change,
            // even though CanExecuteCore reads the occurrence and article selections.
            this.RefreshCanExecuteWhenSelectionChange<ExistingEquipment>();
            this.RefreshCanExecuteWhenItemChange<ExistingEquipment>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD"); }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new[] { new HasAtLeastWriteEquipmentPermission(userPermission) };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selectedOccurrences = this.Scope.For<Occurrence>().Selection.Get();
            var selectedArticles = this.Scope.For<Article>().Selection.Get();

            // Because && binds tighter than ||, the last clause means both selections are empty.
            // For example, one qualifying occurrence plus three articles is enabled. Two
            // qualifying occurrences and no articles is disabled.
            return (selectedOccurrences.Count(i => i.QuantityId != null && i.NetQuantity > 0) == 1)
                   || selectedArticles.Count == 1
                   || selectedOccurrences.Count == 0 && selectedArticles.Count == 0;
        }

        protected override void ExecuteCore(object parameter)
        {
            string title = Language.GetLang("LANG_EXISTING_EQUIPMENT");

            var window = new PropertyDialog();
            var viewModel = window.DataContext as PropertyDialogViewModel;
            // The item carries the project id before the dialog opens, so the dialog and its
            // properties provider edit an object that already has its project.
            var existingEquipment = new ExistingEquipment() { ProjectId = this.project.Id };
            IDisplayablePropertiesProvider propertiesProvider =
                DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(existingEquipment);

            viewModel.Load(
                new NewExistingEquipmentDialogDataProvider(
                    existingEquipment,
                    propertiesProvider,
                    this.executer) { Title = title },
                null);

            // Cancelling returns here, before any selection is read or anything is saved.
            bool response = new WpfUtilWrapper().ShowDialog(window, viewModel);
            if (!response)
            {
                return;
            }

            var article = this.Scope.For<Article>().Selection.Get().FirstOrDefault();
            var selectedOccurrences = this.Scope.For<Occurrence>().Selection.Get();
            // Selections are read again after the dialog closes. When no occurrence has a quantity
            // id and a positive net quantity, the first selected occurrence is used anyway.
            var occurrence = selectedOccurrences.FirstOrDefault(i => i.QuantityId != null && i.NetQuantity > 0)
                             ?? selectedOccurrences.FirstOrDefault();

            // A fallback occurrence with net quantity 0 but a quantity id still takes this branch.
            // An occurrence without a quantity id drops to the article branch, and if there is no
            // article, the item is saved unlinked.
            if (occurrence != null && occurrence.QuantityId != null)
            {
                // The occurrence builder reloads the occurrence using only the room id attribute,
                // before Room is copied onto the new item.
                var roomAttribute = this.propertyMapperFactory.Get<Occurrence>().GetRelatedMapper(i => i.Room).GetProperty(i => i.Id);
                this.itemMapperBuilderFactory.Get<Occurrence>().Reload(occurrence, new System.Collections.Generic.List<Infrastructure.ORM.Attribute.AttributeDefinition>() { roomAttribute });

                existingEquipment.Article = occurrence.Article;
                existingEquipment.Room = occurrence.Room;
                existingEquipment.QuantityId = occurrence.QuantityId.Value;
            }
            else if (article != null)
            {
                existingEquipment.Article = article;
            }

            // If the add or save reports failure, the method stops: no view change, selection or
            // edit event happens.
            if (!this.Scope.For<ExistingEquipment>().Add.Execute(new[] { existingEquipment }, a => this.equipmentPersister.Save(a)))
            {
                return;
            }

            // Only the articles module shows the equipment list and moves focus to its pane. In
            // other modules, only the selection below changes.
            if (this.module.ModuleType == ModuleType.Articles)
            {
                this.module.Views.Show<ExistingEquipmentListViewModel>();
                Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(ExistingEquipment)), typeof(ExistingEquipment));
            }

            Scope.For<ExistingEquipment>().Selection.Set(existingEquipment);

            // This fires whenever an occurrence was selected, even one that had no quantity id and
            // so was not linked.
            if (occurrence != null)
            {
                Scope.For<Occurrence>().Edit.After.Fire(new[] { occurrence });
            }
        }
    }
}
