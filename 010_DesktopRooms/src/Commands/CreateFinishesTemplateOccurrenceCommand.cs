/*
 * Adds finishes-type occurrences to the selected room templates, picked through an article dialog.
 * The constructor rejects any equipment list type that is not a finishes type, so every instance
 * works with finishes only. The command runs when the selection is non-empty and every selected
 * template is either a plain room template or an equipment-list template of this type. Running it
 * opens the dialog, which later calls back with the chosen articles. The callback builds unsaved
 * occurrences for the current selection and hands them to the scope's add pipeline, which saves
 * them through the persister.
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
    public class CreateFinishesTemplateOccurrenceCommand : DesktopCommand
    {
        private readonly EquipmentListType equipmentListType;
        private readonly EquipmentListCategory category;
        private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;
        private readonly Lazy<ICreateTemplateOccurrenceService> occurrenceService;
        private readonly Lazy<IAddOccurrenceDialogService> addOccurrenceDialogService;
        private readonly Lazy<ITemplateOccurrencePersister> occurrencePersister;

        public CreateFinishesTemplateOccurrenceCommand(Mediator scope,
                                                       EquipmentListType equipmentListType,
                                                       EquipmentListCategory category,
                                                       HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission,
                                                       Lazy<ICreateTemplateOccurrenceService> occurrenceService,
                                                       Lazy<IAddOccurrenceDialogService> addOccurrenceDialogService,
                                                       Lazy<ITemplateOccurrencePersister> occurrencePersister)
			: base(scope)
        {
            this.equipmentListType = equipmentListType;
            // The check reads the equipmentListType field, so it must run after that field is
            // assigned. A non-finishes type throws before any other field or refresh hook is set
            // up.
            ThrowIfNotFinishes();
            this.category = category;
            this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;
            this.occurrenceService = occurrenceService;
            this.addOccurrenceDialogService = addOccurrenceDialogService;
            this.occurrencePersister = occurrencePersister;

            // Re-evaluates CanExecute when the template selection, a template's contents or the
            // focus changes, because all three feed CanExecuteCore.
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
        /// Accepted templates have TemplateType null, or TemplateType "E" with the same
        /// EquipmentListTypeId as this command's type. For example, a selection of one null-typed
        /// template and one "E" template of another list type returns false.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
		{
			var roomTemplates = Scope.For<RoomTemplate>().Selection.Get().ToList();
			var roomTemplateTemplates = roomTemplates.Where(rt => rt.TemplateType == null);
		    var equipmentListTemplatesWithFinishes = roomTemplates.Where(rt => rt.TemplateType == "E" && rt.EquipmentListTypeId == equipmentListType.Id);
            var allTemplates = roomTemplates.All(rt => roomTemplateTemplates.Contains(rt) || equipmentListTemplatesWithFinishes.Contains(rt));
		    // All() is true on an empty list, so this Any() check is what disables the command
		    // when nothing is selected.
		    var hasSelection = roomTemplates.Any();

		    return hasSelection && allTemplates;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The dialog runs asynchronously from this method's point of view: the work continues
            // in OnArticlesSelected when articles are chosen.
            addOccurrenceDialogService.Value.ShowAddOccurrenceDialog(OnArticlesSelected, equipmentListType);
        }

        private void OnArticlesSelected(IList<Article> articles)
        {
            // The selection is read again when the callback fires, so the occurrences go to
            // whatever templates are selected at that moment. If the selection is empty by then,
            // nothing is created.
            var templates = Scope.For<RoomTemplate>().Selection.Get().ToList();
            if (templates.IsNullOrEmpty())
            {
                return;
            }

            // Each created occurrence starts with a quantity of 1 and carries the category given
            // to the constructor.
            var occurrences = occurrenceService.Value.AddUnsavedFinishesOccurrences(articles, templates, equipmentListType, new Quantity(1), category);
            // The save delegate counts the batch as stored only when the persister returns
            // Success, and the add pipeline acts on that result.
            Scope.For<TemplateOccurrence>().Add.ExecuteMany(occurrences.ToList(), list => occurrencePersister.Value.Save(list) == PersistOperationStatus.Success);
        }

        private void ThrowIfNotFinishes()
        {
            if (!equipmentListType.IsFinishesType)
            {
                throw new NotSupportedException("Not supported");
            }
        }
    }
}
