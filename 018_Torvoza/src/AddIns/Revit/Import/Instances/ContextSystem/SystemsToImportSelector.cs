/*
 * Shows a modal dialog where the user chooses which base components and systems to import, and
 * turns the choices into tuples of optional component, optional classification and the systems to
 * import. Cancelling the dialog gives an empty result. The dialog edits the ToBeImported flags on
 * the data model, and the result is read from that model after the dialog closes.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure.Syntax;
    using Domain;
    using Integration.Components;
    using AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport;
    using Frontend.WPF.Dialogs;

    public class SystemsToImportSelector
    {
        public IEnumerable<Tuple<Maybe<IAmInModelComponent>, Maybe<ClassificationEntry>, List<IAmInModelSystem>>> ChooseFrom(
                                IEnumerable<Tuple<Maybe<Tuple<IAmInModelComponent, bool>>, Maybe<ClassificationEntry>, List<Tuple<IAmInModelSystem, bool>>>> baseComponents)
        {
            var dataModel = DataModelFactory.GetSelectedBaseComponents(baseComponents);
            var vm = new ChooseSystemsToImportViewModel(dataModel);
            var view = new ChooseSystemsToImportView();

            // Returns no tuples when ShowModalDialog returns false.
            if (!DialogHelper.ShowModalDialog(view, vm))
            {
                return Enumerable.Empty<Tuple<Maybe<IAmInModelComponent>, Maybe<ClassificationEntry>, List<IAmInModelSystem>>>();
            }

            // A root node is kept only if at least one of its systems is marked for import; a node
            // whose base component alone is marked is dropped.
            var result = dataModel.RootNodes.Where(
                            rootNode =>
                                   rootNode.Systems.Any(systemNode => systemNode.ToBeImported))
                            .Select(rootNode =>
                                    Tuple.Create<Maybe<IAmInModelComponent>, Maybe<ClassificationEntry>, List<IAmInModelSystem>>(
                                    rootNode.BaseCmpMaybe.If(x => x.ToBeImported).Take(x => x.Data),
                                    rootNode.ClassificationMaybe,
                                    rootNode.Systems.Where(systemNode => systemNode.ToBeImported).Select(systemNode => systemNode.Data).ToList()))
                            .ToList();

            return result;
        }
    }
}
