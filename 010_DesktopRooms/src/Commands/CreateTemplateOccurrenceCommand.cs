/*
 * Adds non-finishes occurrences to the selected room templates, using articles chosen in a dialog.
 * The constructor throws for finishes types, which are handled by a separate command. The command
 * runs when the selection is non-empty and every selected template is either a plain room template
 * or an equipment-list template of this type. When the dialog calls back, unsaved occurrences are
 * built for the current selection. They are handed to the add pipeline with a persister-backed
 * save and then made the current occurrence selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Domain.Validations;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class CreateTemplateOccurrenceCommand : DesktopCommand
    {
        private readonly EquipmentListType equipmentListType;
        private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;
        private readonly Lazy<ICreateTemplateOccurrenceService> occurrenceService;
        private readonly Lazy<ITemplateOccurrencePersister> occurrencePersister;
        private readonly Lazy<IAddOccurrenceDialogService> addOccurrenceDialogService;

        public CreateTemplateOccurrenceCommand(Mediator scope,
                                               EquipmentListType equipmentListType,
													HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission, 
                                               Lazy<IAddOccurrenceDialogService> dialogService,
                                               Lazy<ICreateTemplateOccurrenceService> occurrenceService,
                                               Lazy<ITemplateOccurrencePersister> occurrencePersister)
			: base(scope)
        {
            this.equipmentListType = equipmentListType;
            // ThrowIfFinishes reads equipmentListType, so the field has to be assigned first. A
            // finishes type aborts construction.
            ThrowIfFinishes();
            this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;
            this.occurrenceService = occurrenceService;
            this.occurrencePersister = occurrencePersister;
            this.addOccurrenceDialogService = dialogService;

            // CanExecuteCore depends on the template selection, template contents and focus, so
            // each change triggers a refresh.
            RefreshCanExecuteWhenSelectionChange<RoomTemplate>();
            RefreshCanExecuteWhenItemChange<RoomTemplate>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_OCCURRENCE"); }
        }
        
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { atLeastLimitedEquipmentPermission };
        }

        /// <summary>
        /// Templates pass when TemplateType is null, or when it is "E" with an EquipmentListTypeId
        /// equal to this type's Id. One selected template of another kind disables the command.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            var roomTemplates = Scope.For<RoomTemplate>().Selection.Get().ToList();
            var roomTemplateTemplates = roomTemplates.Where(rt => rt.TemplateType == null);
			var templatesWithThisEquipmentListType = roomTemplates.Where(rt => rt.TemplateType == "E" && rt.EquipmentListTypeId == equipmentListType.Id);
            var allTemplates = roomTemplates.All(rt => roomTemplateTemplates.Contains(rt) || templatesWithThisEquipmentListType.Contains(rt));
            // Needed because All() over an empty selection returns true.
            var hasSelection = roomTemplates.Any();

            return hasSelection && allTemplates;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Execution continues in OnArticlesSelected once the dialog returns articles.
            addOccurrenceDialogService.Value.ShowAddOccurrenceDialog(OnArticlesSelected, equipmentListType);
        }

        private void OnArticlesSelected(IList<Article> articles)
        {
            // The selection is read at callback time rather than when the dialog opened. An empty
            // selection creates nothing.
            IList<RoomTemplate> templates = Scope.For<RoomTemplate>().Selection.Get().ToList();
            if (templates.IsNullOrEmpty())
            {
                return;
            }

            // The result is materialised once, so the same occurrence objects go to the add
            // pipeline and to the selection below. Each occurrence starts at a quantity of 1.
            var unsavedTemplateOccurrences = occurrenceService.Value.AddUnsavedTemplateOccurrences(articles, templates, equipmentListType, new Quantity(1)).AsList();
            // The batch counts as saved only when the persister returns Success.
            Scope.For<TemplateOccurrence>().Add.ExecuteMany(unsavedTemplateOccurrences.ToList(), list => occurrencePersister.Value.Save(list) == PersistOperationStatus.Success);
            // Selects the newly created occurrences so they are shown as the active items.
            Scope.For<TemplateOccurrence>().Selection.Set(unsavedTemplateOccurrences);
        }

        private void ThrowIfFinishes()
        {
            if (equipmentListType.IsFinishesType)
            {
                throw new NotSupportedException("Not supported");
            }
        }
    }
}
