/*
 * Imports the selected systems and system equipment after a rights check. The current selection is
 * turned into component/system tuples and widened with an empty classification slot. The user
 * picks from these in SystemsToImportSelector, and ImportSystemsAndComponents imports the picks. A
 * result presenter opens only when the importer returns a value. A refused right, an empty
 * selection and an empty pick all end the command as Succeeded without importing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using AddIns.Revit.Import.Instances;
using Torvoza.Galtenix.Language;
using AddIns.Revit.Import.Instances.ContextSystem;
using Domain;
using Infrastructure.Framework.Configuration;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ImportSystemsCommand : GaltenixCommand
    {
        protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
        {
            //See if the current logged in user has the necessary permission
            if (ProjectBase.CurrentInstance.CurrentUser.SystemRights > UserRights.ChangeData)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Succeeded;
            }

            var selectionProvider = new SelectionProvider();
            var selection = selectionProvider.GetCurrentSelection(commandData).ToList();
            if (!selection.Any())
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_NOTHING_IS_SELECTED"), Language.Language.GetLang("LANG_PLEASE_SELECT_A_SYSTEM_OR_SYSTEM_EQUIPMENT"));
                return Result.Succeeded;
            }
            var systemsToImportSelection = new SystemsToImportSelector().ChooseFrom(WithClassificationInfo(selection));
            var systemsToImport = systemsToImportSelection.ToList();
            if (!systemsToImport.Any())
            {
                //User doesn't want to import
                return Result.Succeeded;
            }

            var systemComponentsImporter = new ImportSystemsAndComponents();
            var result = systemComponentsImporter.ImportChosenSystems(systemsToImport, data, commandData);
            // An empty Maybe from the importer means no result dialog is opened.
            if (result.HasValue)
            {
                var resultPresenter = new ImportResultPresenter();
                resultPresenter.ShowImportResult(Language.Language.GetLang("LANG_IMPORTING_SYSTEMS_AND_COMPONENTS"), result.Value.Results, result.Value.Failures);
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Turns each (component, systems) pair into a triple with Maybe.Nothing in the middle, the
        /// shape ChooseFrom takes. No classification is looked up for the selection.
        /// </summary>
        static IEnumerable<Tuple<Maybe<Tuple<IAmInModelComponent, bool>>, Maybe<ClassificationEntry>, List<Tuple<IAmInModelSystem, bool>>>> WithClassificationInfo(IEnumerable<Tuple<Maybe<Tuple<IAmInModelComponent, bool>>, List<Tuple<IAmInModelSystem, bool>>>> selection)
        {
            return selection.Select(x => Tuple.Create(x.Item1, Maybe<ClassificationEntry>.Nothing, x.Item2));
        }
    }
}
