/*
 * Command that imports selected systems and equipment into the current Galtenix project. It checks
 * the user's rights and reads the current selection. Then it starts a new system-components
 * scenario and lets the user choose entries in SystemsToImportSelector. ImportSystemsAndComponents
 * imports the chosen entries, and the result is shown when the import returns one. Every exit
 * returns Succeeded, including refused access, an empty selection and an empty choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Revit.Import.Instances;
using AddIns.Revit.Import.Instances.ContextSystem;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using DI = Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    using Result = Autodesk.Revit.UI.Result;
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ImportSystemsCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Access is refused when SystemRights compares greater than Write or EquipmentRights
            // compares greater than Limited.
            if (ProjectBase.CurrentInstance.CurrentUser.SystemRights > Domain.PermissionLevel.Write || ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > Domain.PermissionLevel.Limited)
            {
                TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Succeeded;
            }

            var systemSelectionProvider = new SelectionProvider();
            var selection = systemSelectionProvider.GetCurrentSelection(commandData).ToList();

            // The empty-selection check happens before the scenario starts, so nothing is created
            // when nothing is selected.
            if (!selection.Any())
            {
                TaskDialog.Show(Language.GetLang("LANG_NOTHING_IS_SELECTED"), Language.GetLang("LANG_PLEASE_SELECT_A_SYSTEM_OR_SYSTEM_EQUIPMENT"));
                return Result.Succeeded;
            }
	        // The scenario is started before the user chooses, so it exists even when the user
	        // then picks nothing.
	        Scenarios.StartNewSystemComponentsScenario(data);

			var chosenSystemsWithEquipment = new SystemsToImportSelector(data, DI.Container.Instance.Get<IListExporter>(), DI.Container.Instance.Get<IItemPropertyMapperFactory>())
				.ChooseFrom(WithClassificationInfo(selection))
				.ToList();

	        if (!chosenSystemsWithEquipment.Any())
	        {
		        return Result.Succeeded;
	        }

			var importSystems = new ImportSystemsAndComponents();
			// No value for the third argument and Discipline.Unknown are passed. The result is
			// only presented when it has a value.
			var result = importSystems.ImportChosenSystems(chosenSystemsWithEquipment, data, null, Discipline.Unknown);

	        if (result.HasValue)
	        {
		        var resultPresenter = new ImportResultPresenter();
				resultPresenter.ShowImportResult(Language.GetLang("LANG_IMPORTING_SYSTEMS_AND_COMPONENTS"), result.Value.Results, result.Value.Failures);
	        }
			return Result.Succeeded;
        }

        /// <summary>
        /// Wraps each selected container with an empty classification while keeping its equipment
        /// and systems; the tuple only carries the three values into the second Select. The
        /// sequence is lazy and is enumerated when ChooseFrom reads it.
        /// </summary>
        private static IEnumerable<BaseEquipmentWithClassificationWithSystemsContainer> WithClassificationInfo(List<BaseEquipmentWithSystemsContainer> selection)
        {
			return selection.Select(x => Tuple.Create(x.BaseEquipment, Maybe<ClassificationEntry>.Nothing, x.Systems)).Select(x => new BaseEquipmentWithClassificationWithSystemsContainer
			{
				BaseEquipment = x.Item1,
				Classification = x.Item2,
				Systems = x.Item3
			});
        }
    }

	/// <summary>
	/// Input item for SystemsToImportSelector: optional equipment, optional classification and the
	/// systems that belong to it.
	/// </summary>
	public class BaseEquipmentWithClassificationWithSystemsContainer
	{
		public Maybe<BaseEquipmentContainer> BaseEquipment { get; set; }
		public Maybe<ClassificationEntry> Classification { get; set; }
		public IEnumerable<SystemContainer> Systems { get; set; }
	}
}
