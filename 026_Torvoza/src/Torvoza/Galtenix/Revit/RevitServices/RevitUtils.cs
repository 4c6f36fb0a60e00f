/*
 * Collects Revit helper routines for a plugin: reading and writing parameter values on elements,
 * finding or creating shared parameter definitions and binding them to categories, gathering
 * views, rooms, spaces, areas and element types, and opening and committing transactions with
 * checks on document state. Shared parameter setup starts at the public CreateSharedParameters
 * overload. It reads the document's bindings through GetParameterDefinitions, rebinds known
 * definitions through BindSharedParameters, and hands missing names to the private overload, which
 * works on the shared parameter file and asks the user to confirm. Value reads and writes branch
 * on the attribute definition: a custom definition handles access itself, while a
 * RevitExternalAttributeDefinition yields a Parameter that is switched on StorageType.
 * Transactions come from InitializeTransaction and finish with CommitWithChecks, and both raise
 * GaltenixException with user-facing text when the document cannot be written.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Galtenix.UnitConversion;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.UnitConversion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Languages;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using View = Autodesk.Revit.DB.View;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;
using ApplicationException = System.ApplicationException;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    using Language = Languages.Language;
    using View = Autodesk.Revit.DB.View;
    using DI = global::Frontend.Infrastructure.DI;
    using AttributeDataType = global::Infrastructure.AttributeDataType;
    using UnitTypes = global::Infrastructure.Units.UnitTypes;
    /// <summary>
    /// Holds only static members and keeps no fields, so no state is shared between calls; several
    /// members are extension methods on Document, Transaction, UIDocument, Element and the filter
    /// type enum.
    /// </summary>
    static class RevitUtils
    {
        /// <summary>
        /// Reports whether a definition can be used with the binding map: reading its Name and
        /// asking the map whether it contains it must both complete without throwing. Any exception
        /// gives false, so callers use this to drop definitions that would fail on a later lookup.
        /// </summary>
        private static bool CheckFor32937(DefinitionBindingMap bindings, Definition element)
        {
            try
            {
                // Reading Name is part of the check, because an exception here reaches the catch
                // below and gives false.
                var name = element.Name;
                // The result of Contains is ignored; only whether the call throws matters.
                bindings.Contains(element);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get current phase in Revit application.
        /// </summary>
        /// <returns>current Phase - null if Phase not exist (e.g. project does not have phases)</returns>
        /// <param name="doc">Document where phase is evaluated</param>
        public static Phase GetCurrentPhase(Document doc)
        {
            // ActiveView may be null, and the null-conditional makes that case return null instead
            // of throwing.
            var activeView = doc.ActiveView;
            var currentPhaseParam = activeView?.get_Parameter(BuiltInParameter.VIEW_PHASE);
            if (currentPhaseParam == null)
                return null;

            // The parameter holds an ElementId; the as-cast gives null when the id resolves to no
            // element or to an element that is not a Phase.
            var revitPhase = doc.GetElement(currentPhaseParam.AsElementId()) as Phase;
            return revitPhase;
        }
        /// <summary>
        /// Collects every View in the document, templates included, and wraps each one in a
        /// ViewInfo with an empty type label; templates come back with CanBeExported false.
        /// </summary>
        internal static List<ViewInfo> GetViewInfos(Document doc)
        {
            var viewCollector = new FilteredElementCollector(doc);
            var views = viewCollector.OfClass(typeof(View)).ToElements().OfType<View>();
            return views.Select((view) => ViewInfo.Create(view)).ToList();
        }
        /// <summary>
        /// Same as the overload above, but keeps only views whose ViewType is in onlyTypes; an
        /// empty onlyTypes gives an empty list.
        /// </summary>
        internal static List<ViewInfo> GetViewInfos(Document doc, IEnumerable<ViewType> onlyTypes)
        {
            var viewCollector = new FilteredElementCollector(doc);
            var views = viewCollector.OfClass(typeof(View)).ToElements().OfType<View>();
            return views.Where(v => onlyTypes.Contains(v.ViewType)).Select((view) => ViewInfo.Create(view)).ToList();
        }

        /// <summary>
        /// Snapshot of a view's id, its name, a caller-supplied type label and an export flag, so
        /// callers can list views without holding View objects.
        /// </summary>
        internal class ViewInfo
        {
            public static ViewInfo Create(View view)
            {
                // Passes an empty type label, which callers can replace later with WithViewType.
                return new ViewInfo(view.Id, view.Name, string.Empty, view.CanBePrinted, view.IsTemplate);
            }
            public static ViewInfo Create(View view, string viewType)
            {
                return new ViewInfo(view.Id, view.Name, viewType, view.CanBePrinted, view.IsTemplate);
            }

            public ViewInfo(ElementId viewId, string viewName, string viewType, bool canBePrinted, bool isTemplate)
            {
                ViewId = viewId;
                ViewName = viewName;
                ViewType = viewType;
                // A view counts as exportable only when it can be printed and is not a template;
                // for example, canBePrinted true with isTemplate true gives false.
                CanBeExported = canBePrinted && !isTemplate;
            }
            /// <summary>
            /// Changes this instance instead of making a copy and returns it so the call can be
            /// chained inside a projection; every reference to the same object sees the new label.
            /// </summary>
            public ViewInfo WithViewType(string viewType)
            {
                ViewType = viewType;
                return this;
            }

            public ElementId ViewId { get; }

            public string ViewName { get; }

            /// <summary>
            /// Has a private setter because WithViewType changes it; the other properties are fixed
            /// at construction.
            /// </summary>
            public string ViewType { get; private set; }

            public bool CanBeExported { get; }
        }

        /// <summary>
        /// Creates a new isometric 3D view from the first ViewFamilyType whose family is
        /// ThreeDimensional and sets its detail level to Fine. It returns null when no such type
        /// exists, when creation yields null, or when Revit raises ArgumentException or
        /// InvalidOperationException. It adds an element to the document, so it must run inside an
        /// open transaction on doc.
        /// </summary>
        internal static View Generate3DView(Document doc)
        {
            try
            {
                var viewCollector = new FilteredElementCollector(doc);
                var viewFamilyType = viewCollector.OfClass(typeof (ViewFamilyType)).OfType<ViewFamilyType>()
                    .FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);
                var threeDimView = viewFamilyType != null ? View3D.CreateIsometric(doc, viewFamilyType.Id) : null;
                if (threeDimView != null)
                {
                    // VIEW_DETAIL_LEVEL is stored as an integer, so the ViewDetailLevel value is
                    // cast to int before Set.
                    var caraway = threeDimView.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL);
                    caraway.Set((int)ViewDetailLevel.Fine);
                    return threeDimView;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            return null;
        }
        /// <summary>
        /// Prepares the definition groups for creating of new parameter elements
        /// </summary>
        /// <param name="app">A reference to current Revit document</param>
        /// <param name="groupname"></param>
        /// <returns>A collection of definition groups to hold newly created definition elements</returns>
	    private static DefinitionGroups OpenSharedParameterDefinitionGroups(Autodesk.Revit.ApplicationServices.Application app,
		    string groupname)
	    {
		    // When the application has no shared parameter file configured, a file in the user's
		    // roaming application data folder is used. It is created empty if it is missing, then
		    // set as the application's file, so later calls find it already configured.
		    if (string.IsNullOrEmpty(app.SharedParametersFilename))
		    {
			    var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			    var filename = $"{appDataFolder}\\RoomScheduleSharedParameters.txt";
			    if (!File.Exists(filename))
			    {
				    // File.Create returns an open stream; closing it at once releases the handle,
				    // so the empty file can be opened next.
				    File.Create(filename).Close();
			    }

			    app.SharedParametersFilename = filename;
		    }
		    DefinitionFile defFile;
		    try
		    {
			    // Any failure to open the file, such as missing access rights, is turned into a
			    // GaltenixException with guidance for the user.
			    defFile = app.OpenSharedParameterFile();
		    }
		    catch (Exception)
		    {
			    throw new GaltenixException(@"Failed to create shared parameter. 
    This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. 
    Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself.");
		    }
		    // OpenSharedParameterFile can also return null without throwing; that case gets its
		    // own message pointing the user to the Revit menu.
		    if (defFile == null)
		    {
			    throw new GaltenixException(@"Failed to open shared parameter file. 
    Please make sure the shared parameter file exists or create a new. 
    (Manage->Shared Parameters from Revit menu)");
		    }
		    // A group is made here only when the file has no groups at all; a file that already
		    // has other groups gets the named group later, in CreateSharedParameters.
		    if (defFile.Groups.IsEmpty)
		    {
			    defFile.Groups.Create(groupname);
		    }
		    return defFile.Groups;
	    }

        /// <summary>
        /// Name and Revit parameter type of a shared parameter to find or create. The name is the
        /// key matched against file definitions, binding map entries and family parameters.
        /// </summary>
        public struct SharedParameterInfo
        {
            public string name;
            public ParameterType type;
        }

        /// <summary>
        /// Resolves each requested parameter to a Definition. A file definition of that name is
        /// reused when it is unbound or bound with bindingType; every other name is created in a
        /// group named after the binding kind. The user sees a dialog listing the names to be
        /// created, and cancelling throws GaltenixException. The definitions are not bound here;
        /// the public overload passes them to BindSharedParameters.
        /// </summary>
        private static IEnumerable<Definition> CreateSharedParameters(IEnumerable<SharedParameterInfo> elements,
            Document doc, Type bindingType)
        {
		    // The group name is a localized string, so instance and type parameters go to separate
		    // groups, and the name depends on the UI language.
		    string groupName = bindingType == typeof(InstanceBinding)
				    ? Language.GetLang("LANG_GALTENIX_INSTANCE_PARAMETERS")
				    : Language.GetLang("LANG_GALTENIX_TYPE_PARAMETERS");
            // Lower-cased with the current culture; the later group lookup ignores case, so an
            // existing group with different casing is reused.
            groupName = groupName.CultureToLower();
            var newSharedParameters = new List<Definition>();
            try
            {
                DefinitionGroups defGroups = OpenSharedParameterDefinitionGroups(doc.Application, groupName);

                var parametersToCreate = new List<SharedParameterInfo>();

                BindingMap bindingMap = doc.ParameterBindings;
                foreach (var param in elements)
                {
                    var name = param.name;
                    // Searches every group in the file, not only the named one, so a definition of
                    // this name anywhere in the file is a candidate, and several groups can yield
                    // several matches.
                    var newDef = defGroups.SelectMany(definitionGroup => definitionGroup.Definitions.Where(def => def.Name == name)).ToList();

                    if (newDef.Any() == false)
                    {
                        parametersToCreate.Add(param);
                    }
                    else
                    {
                        // Deferred query: candidates that fail CheckFor32937 are dropped, and each
                        // remaining one is paired with its current binding. The query runs again
                        // for each FirstOrDefault below.
                        var isBinded =
                            newDef.Where(d => CheckFor32937(bindingMap, d))
                                .Select(d => new KeyValuePair<Definition, Binding>(d, bindingMap[d]));

                        // KeyValuePair is a struct, so when nothing matches FirstOrDefault returns
                        // a pair whose Key is null; the checks below test for that.
                        var mappedAsNull = isBinded.FirstOrDefault(d => d.Value == null);
                        var mappedAs = isBinded.FirstOrDefault(d => (d.Value != null) && (d.Value.GetType() == bindingType));

                        // Order of preference: an unbound candidate first, then one already bound
                        // with the requested binding type. If every candidate is bound with the
                        // other type, none is reused and the name is queued for creation.
                        if (mappedAsNull.Key != null)
                        {
                            newSharedParameters.Add(mappedAsNull.Key);
                        }
                        else if (mappedAs.Key != null)
                        {
                            newSharedParameters.Add(mappedAs.Key);
                        }
                        else
                        {
                            parametersToCreate.Add(param);
                        }
                    }
                }
                // When every name was resolved, no dialog is shown and the file is left unchanged.
                if (parametersToCreate.Any()== false)
                {
                    return newSharedParameters;
                }

                // ExpandedContent lists the names to be created, one per line, so the user sees
                // exactly what will be added before confirming.
                var taskDialog = new TaskDialog(Language.GetLang("LANG_CREATING_SHARED_PARAMETERS"))
                {
                    MainInstruction = Language.GetLang("LANG_TO_COMPLETE_THIS_OPERATION_WE_NEED_TO_CREATE_NEW_SHARED_PARAMETERS"),
                    ExpandedContent =
                        string.Join("\n", parametersToCreate.Select(e => e.name).ToArray()),
                    CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
                };
                // MainContent is built after the initializer from two localized lines separated by
                // a newline.
                taskDialog.MainContent += Language.GetLang("LANG_IF_YOU_WANT_TO_CONTROL_THE_GLOBAL_ID_ON_THESE_PARAMETERS") + Environment.NewLine;
                taskDialog.MainContent += Language.GetLang("LANG_PARAMETERS_THAT_WILL_BE_CREATED_IN_GALTENIX_SHARED_PARAMETERS_GROUP");
                // Only Cancel aborts the operation; any other result goes on to creation.
                TaskDialogResult tResult = taskDialog.Show();
                if (tResult == TaskDialogResult.Cancel)
                {
                    throw new GaltenixException("Operation was aborted");
                }

                foreach (var param in parametersToCreate)
                {
                    // The file is reopened and the group looked up again for each parameter. A
                    // missing group of this name is created, as happens when the file already had
                    // other groups and the opening helper made none.
                    defGroups = OpenSharedParameterDefinitionGroups(doc.Application, groupName);
                    var defGroup = defGroups.FirstOrDefault(g => g.Name.Equals(groupName, StringComparison.CurrentCultureIgnoreCase)) ??
                                   defGroups.Create(groupName);

                    try
                    {
                        // Visible set to true makes the created parameter show in the Revit user
                        // interface.
                        var externalDefinitionCreationOptions = new ExternalDefinitionCreationOptions(param.name, param.type) {Visible = true};

                        var newDefinition = defGroup.Definitions.Create(externalDefinitionCreationOptions);
                        // A null result, or a definition that is no longer a valid object, counts
                        // as failure and stops the loop with a message naming the parameter;
                        // definitions created earlier in the loop stay in the file.
                        if ((newDefinition == null) ||
                            ((newDefinition is ExternalDefinition) && (((ExternalDefinition) newDefinition).IsValidObject == false)) ||
                            ((newDefinition is InternalDefinition) && (((InternalDefinition) newDefinition).IsValidObject == false)))
                        {
                            throw new GaltenixException($"Failed to create the shared parameter: \"{param.name}\" of type \"{param.type}\". Please create the parameter manually and then add it to the current galteNix configuration.");
                        }

                        newSharedParameters.Add(newDefinition);
                    }
                    catch (ArgumentException)
                    {
                        // An ArgumentException from Create is reported as a likely duplicate name
                        // and ends the whole operation.
                        throw new GaltenixException($"Failed to create shared parameter: \"{param.name}\" of type \"{param.type}\", possibly because a parameter with that name has been added already. Please verify manually. ");
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from any step above is turned into the same
                // file-access guidance used when the file is opened.
                throw new GaltenixException(
                    "Failed to create shared parameter. This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself.");
            }
            return newSharedParameters;
        }
        /// <summary>
        /// Entry point for shared parameter setup. A requested name already in the binding map is
        /// returned as it is, or, when category is given and not among its categories, it is queued
        /// for binding. Names absent from the map go to the private overload, and its results are
        /// bound to category. Example: with names A and B, A instance-bound to Walls, and category
        /// Doors, A's binding gains Doors and B is created and bound to Doors.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> CreateSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category,
            Document doc, Type bindingType)
        {
            // Holds the definitions bound with bindingType plus the unbound ones (with an empty
            // category list); definitions bound with the other type are missing here, so their
            // names go on to creation.
            var existingparameters = GetParameterDefinitions(doc, bindingType).ToList();

            var alreadyExists = new List<RevitExternalAttributeDefinition>();
            var needsBinding = new List<Definition>();
            // Materialized once, because the sequence is walked twice, once in the loop and once
            // in the creation filter.
            var elementArray = elements as SharedParameterInfo[] ?? elements.ToArray();

            foreach (var param in elementArray)
            {
                // The default KeyValuePair has a null Key, which the next check reads as not
                // found.
                var existingParam = existingparameters.FirstOrDefault(e => e.Key.Name == param.name);
                if (existingParam.Key != null)
                {
                    // With a null category, existing names are returned without any binding work.
                    if (category != null)
                    {
                        if (existingParam.Value.Any(c => c.Id == category.Id) == false)
                        {
                            needsBinding.Add(existingParam.Key);
                            continue;
                        }
                    }
                    alreadyExists.Add(new RevitExternalAttributeDefinition(existingParam.Key) { IsReadOnly = false, });
                }
            }

            // Runs eagerly before any creation, so binding changes to existing definitions are
            // already made if creation later throws.
            var needsBindingResult = BindSharedParameters(needsBinding, category, doc, bindingType);

            // Filtered by name against the binding map, so a requested name that exists there is
            // never passed on for creation.
            var createdResult = CreateSharedParameters(
                elementArray.Where(p => existingparameters.All(e => e.Key.Name != p.name)).ToArray(), doc,
                bindingType);

            // Union is deferred and is evaluated when the caller enumerates, but the binding and
            // creation above have already run by then.
            return BindSharedParameters(createdResult, category, doc, bindingType).Union(needsBindingResult).Union(alreadyExists);
        }

        /// <summary>
        /// Fixes bindingType to InstanceBinding for the public CreateSharedParameters overload; the
        /// type variant below uses TypeBinding.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> CreateInstanceSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc)
        {
            return CreateSharedParameters(elements, category, doc, typeof(InstanceBinding));
        }

        internal static IEnumerable<RevitExternalAttributeDefinition> CreateTypeSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc)
        {
            return CreateSharedParameters(elements, category, doc, typeof(TypeBinding));
        }

        /// <summary>
        /// Thin wrappers over BindSharedParameters that fix the binding kind: instance here, type
        /// in the method below.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> BindInstanceSharedParameters(
            IEnumerable<Definition> elements,
            Category category, Document doc)
        {
            return BindSharedParameters(elements, category, doc, typeof(InstanceBinding));
        }

        internal static IEnumerable<RevitExternalAttributeDefinition> BindTypeSharedParameters(IEnumerable<Definition> elements,
            Category category, Document doc)
        {
            return BindSharedParameters(elements, category, doc, typeof(TypeBinding));
        }

        /// <summary>
        /// Binds each definition to category with bindingType. An unbound definition gets a new
        /// binding holding only this category; a definition already bound with the same type gains
        /// the category; one bound with the other type throws. With a null category nothing is
        /// bound and each usable definition is only wrapped. Definitions that fail CheckFor32937
        /// are dropped, so the result can be shorter than the input. Changes doc.ParameterBindings
        /// and so needs an open transaction.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> BindSharedParameters(IEnumerable<Definition> elements,
            Category category, Document doc, Type bindingType)
        {
            if ((elements as IList<Definition>) == null)
            {
                elements = elements.ToList();
            }

            // Checked before the loop, so a category that refuses bound parameters fails the whole
            // call before any binding is changed.
            if ((category != null) && (category.AllowsBoundParameters == false))
            {
                throw new ApplicationException(
                    $"Binding shared parameters to the \"{category.Name}\" category is not allowed. Note: there can be multiple categories with the same name where only one can have shared parameters.");
            }

            BindingMap bindingMap = doc.ParameterBindings;

            //we need to determine if this param is one of the ones that is read only.  If it is, it won't have a 
            //binding so we need to exclude it here.

            elements = elements.Where(x => CheckFor32937(bindingMap, x)).ToList();

            var result = new List<RevitExternalAttributeDefinition>();

            foreach (var item in elements)
            {
                if (category != null)
                {
                    // Contains guards the indexer; a binding that is not an ElementBinding is
                    // treated as unbound too.
                    var parameterBinding = bindingMap.Contains(item) ? bindingMap[item] as ElementBinding : null;
                    if (parameterBinding == null)
                    {
                        // The new binding covers only this one category.
                        var bindingInfo = doc.Application.Create.NewCategorySet();
                        bindingInfo.Insert(category);

                        ElementBinding newBinding;
                        if (bindingType == typeof (InstanceBinding))
                        {
                            newBinding = doc.Application.Create.NewInstanceBinding(bindingInfo);
                        }
                        else
                        {
                            newBinding = doc.Application.Create.NewTypeBinding(bindingInfo);
                        }

                        // Any failure of Insert ends the loop with the same message, and
                        // definitions bound earlier in this call stay bound.
                        try
                        {
                            doc.ParameterBindings.Insert(item, newBinding);
                        }
                        catch (InvalidObjectException)
                        {
                            throw new GaltenixException("Unable to bind shared parameter.");
                        }
                        catch (Exception)
                        {
                            throw new GaltenixException("Unable to bind shared parameter.");
                        }
                    }
                    else if (parameterBinding.GetType() == bindingType)
                    {
                        // The binding's category set is changed in place and written back with
                        // ReInsert, so the binding type and the categories it had before are kept.
                        var catSet = parameterBinding.Categories;
                        if (catSet.Contains(category) == false)
                        {
                            catSet.Insert(category);
                            doc.ParameterBindings.ReInsert(item, parameterBinding);
                        }
                    }
                    else
                    {
                        // Changing an instance binding into a type binding, or the reverse, is
                        // refused.
                        throw new ApplicationException("Cannot change binding type on a parameter");
                    }
                }
                // Added for each definition that passed the filter, whether or not binding work
                // was needed.
                result.Add(new RevitExternalAttributeDefinition(item) {IsReadOnly = false});
            }

            return result;
        }

        /// <summary>
        /// Definitions that have an instance binding or no element binding, each paired with its
        /// bound categories.
        /// </summary>
        public static IEnumerable<KeyValuePair<Definition, IEnumerable<Category>>> GetInstanceParameterDefinitions(Document doc)
        {
            return GetParameterDefinitions(doc, typeof(InstanceBinding));
        }

        /// <summary>
        /// Keeps definitions whose instance binding includes the category, matched by Id; unbound
        /// definitions have no categories and never match.
        /// </summary>
        public static IEnumerable<Definition> GetInstanceParameterDefinitions(Category category, Document doc)
        {
            return GetParameterDefinitions(doc, typeof(InstanceBinding)).Where(p => p.Value.Any(c => c.Id == category.Id)).Select(p => p.Key);
        }

        /// <summary>
        /// Keeps definitions whose instance binding includes at least one of categories, matched by
        /// Id.
        /// </summary>
        public static IEnumerable<Definition> GetInstanceParameterDefinitions(IEnumerable<Category> categories, Document doc)
        {
            return
                GetParameterDefinitions(doc, typeof(InstanceBinding))
                    .Where(p => p.Value.Any(c => categories.Any(cat => cat.Id == c.Id)))
                    .Select(p => p.Key);
        }

        public static IEnumerable<KeyValuePair<Definition, IEnumerable<Category>>> GetTypeParameterDefinitions(Document doc)
        {
            return GetParameterDefinitions(doc, typeof(TypeBinding));
        }

        /// <summary>
        /// Same matching as the instance variant above, applied to type bindings.
        /// </summary>
        public static IEnumerable<Definition> GetTypeParameterDefinitions(IEnumerable<Category> categories, Document doc)
        {
            return
                GetParameterDefinitions(doc, typeof(TypeBinding))
                    .Where(p => p.Value.Any(c => categories.Any(cat => cat.Id == c.Id)))
                    .Select(p => p.Key);
        }

        /// <summary>
        /// Adds a non-instance family parameter of the given name and type to the Data group unless
        /// the FamilyManager already has one with that name. An existing parameter is kept as it
        /// is, even if its type differs. Must run inside an open transaction.
        /// </summary>
        public static void EnsureFamilyParameterIsCreated(SharedParameterInfo parameterInfo, Document familyDoc)
        {
            FamilyManager familyMgr = familyDoc.FamilyManager;
            FamilyParameter familyParameter = familyMgr.get_Parameter(parameterInfo.name);
            if (familyParameter != null)
            {
                return;
            }

            familyMgr.AddParameter(parameterInfo.name, BuiltInParameterGroup.PG_DATA, parameterInfo.type, false);

        }

        /// <summary>
        /// Walks the whole binding map and keeps each definition that passes CheckFor32937 and is
        /// either bound with exactly bindingType or has no ElementBinding; the latter is paired
        /// with an empty category list. Example: for InstanceBinding, a map with A instance-bound
        /// to Walls, B type-bound and C unbound yields A with Walls and C with no categories.
        /// </summary>
        private static IEnumerable<KeyValuePair<Definition, IEnumerable<Category>>> GetParameterDefinitions(Document doc, Type bindingType)
        {
            var map = new Dictionary<Definition, IEnumerable<Category>>();

            BindingMap bindingMap;
            try
            {
                bindingMap = doc.ParameterBindings;
            }
            catch (InvalidOperationException)
            {
                //Family Documents don't have binding map.
                throw new GaltenixException("The operation is not allowed in a Family Document.");
            }
            // Reset puts the iterator before the first entry, so MoveNext starts at the beginning
            // of the map.
            var iterator = bindingMap.ForwardIterator();
            iterator.Reset();

            //we need to determine if this param is one of the ones that is read only.  If it is, it won't have a 
            //binding so we need to exclude it from the results
            while (iterator.MoveNext())
            {
                var key = iterator.Key;
                if (CheckFor32937(bindingMap, key) == false)
                {
                    continue;
                }
                var binding = bindingMap[key] as ElementBinding;
                if (binding == null)
                {
                    map.Add(key, new List<Category>());
                }
                else if (binding.GetType() == bindingType)
                {
                    // Cast is deferred, so the categories are read from the binding's set when the
                    // caller enumerates them.
                    map.Add(key, binding.Categories.Cast<Category>());
                }
            }
            return map;
        }

        /// <summary>
        /// Writes value into element through the attribute definition. A custom definition sets the
        /// value itself; a RevitExternalAttributeDefinition resolves the element's Parameter and
        /// defers to SetElementPropertyValue; any other definition returns false with no change. A
        /// missing parameter also gives false, while a read-only one throws.
        /// </summary>
        public static bool SetElementValue(Element element, ElementValue value, IExternalAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                var ad = (IExternalCustomAttributeDefinition) attributeDefinition;
                return ad.SetValueTo(element, value);
            }
            if (!(attributeDefinition is RevitExternalAttributeDefinition))
            {
                return false;
            }
            var attributeDef = (RevitExternalAttributeDefinition)attributeDefinition;
            Parameter parameter = attributeDef.GetParameterFrom(element);
            if (parameter == null)
            {
                return false;
            }

            return SetElementPropertyValue(element, parameter, value);
        }

        /// <summary>
        /// Converts and stores the value by storage type. Doubles go through the registered
        /// IRevitUnitConverter; YesNo integers become 0 or 1; Integer and Number use
        /// Convert.ToInt32; other integer-backed parameters take display text; strings store null
        /// as empty. ElementId and None storage are left alone and give false. The result is
        /// whether the write reported success.
        /// </summary>
        private static bool SetElementPropertyValue(Element element, Parameter parameter, ElementValue elementValue)
        {
            var retval = false;

            // Read-only is an error here, unlike a missing parameter, which the caller reports as
            // false.
            if (parameter.IsReadOnly)
            {
                throw new GaltenixException("Unable to set elementValue to parameter " + LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup) + " " + parameter.Definition.Name + " for item " + element.Name + ". Attribute is read only.");
            }

            try
            {
                // The converter is resolved from the DI container on every call.
                var converter = DI.Container.Instance.Get<IRevitUnitConverter>();

                switch (parameter.StorageType)
                {
                    case StorageType.Double:
                        retval = converter.SetElementValue(parameter, elementValue);
                        break;

                    case StorageType.Integer:
                        // Starts at 0, so null or any value not recognised as true stores No.
                        int bool_state = 0;
                        if (parameter.Definition.ParameterType == ParameterType.YesNo)
                        {
                            if (elementValue.Value != null)
                            {
                                // A boxed bool is tested first; any other value is compared as
                                // text, case-sensitively, with the list. For example, "YES" and
                                // "1" give 1, while "yes" and a bool false give 0.
                                if (elementValue.Value is bool && (bool)elementValue.Value)
                                {
                                    bool_state = 1;
                                }
                                else if (new[] { "TRUE", "1", "Y", "YES", "X" }.Contains(elementValue.Value.ToString())) //We accept multiple representations of "true"
                                {
                                    bool_state = 1;
                                }
                            }
                            try
                            {
                                // A Set that throws is reported as false instead of passing the
                                // exception on.
                                retval = parameter.Set(bool_state);
                            }
                            catch (Exception)
                            {
                                retval = false;
                            }

                        }
                        else if (parameter.Definition.ParameterType == ParameterType.Integer || parameter.Definition.ParameterType == ParameterType.Number)
                        {
                            // Conversion happens outside the try, so text such as "abc" throws
                            // FormatException to the caller; null becomes 0, and 2.5 becomes 2
                            // under Convert's rounding to even.
                            var value = Convert.ToInt32(elementValue.Value);
                            try
                            {
                                retval = parameter.Set(value);
                            }
                            catch (Exception)
                            {
                                retval = false;
                            }
                        }
                        else
                        {
                            // Other integer-backed types are set from their display text.
                            var val = Convert.ToString(elementValue.Value);
                            retval = parameter.SetValueString(val);
                        }
                        break;

                    case StorageType.String:
                        // Null is stored as an empty string.
                        retval = parameter.Set(elementValue.Value == null ? string.Empty : Convert.ToString(elementValue.Value));
                        break;

                    case StorageType.ElementId:
                        // This type is not possible to set.
                        break;

                    // None storage has no value to set, so retval stays false.
                    case StorageType.None:
                        break;

                }

                return retval;
            }
            catch (ModificationForbiddenException e)
            {
                // Only ModificationForbiddenException is wrapped; other exceptions from the
                // converter or the conversions above pass through unchanged.
                throw new GaltenixException($"Unable to set value to parameter {LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup)} {parameter.Definition.Name} for item {element.Name}. An error occurred", e);
            }
        }

        /// <summary>
        /// A null key definition gives an empty string; otherwise the key value is turned into
        /// text, and a null value gives an empty string as well.
        /// </summary>
        public static string GetElementKeyValueAsString(this Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition)
        {
            if (attributeKeyDefinition != null)
            {
                var id = GetElementKeyValue(document, revitItem, attributeKeyDefinition);
                return Convert.ToString(id);
            }
            return "";
        }

        /// <summary>
        /// Reads the element's value for the key definition and removes a leading "ID: " from
        /// string results, so "ID: 12345" becomes "12345"; values that are not strings are returned
        /// unchanged.
        /// </summary>
        public static object GetElementKeyValue(this Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition)
        {
            var id = GetElementValue(document, revitItem, attributeKeyDefinition).Value;
            var result = id as string;
            if (result != null && result.StartsWith("ID: "))
            {
                id = result.Substring(4);
            }
            return id;
        }

        /// <summary>
        /// Reads without a requested format, so the value comes back in the parameter's own form.
        /// </summary>
        public static ElementValue GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition)
        {
            return GetElementValue(document, revitItem, attributeDefinition, Maybe<IGetElementValueRequestType>.Nothing);
        }

        /// <summary>
        /// Wraps the request in a Maybe that holds a value and defers to the main overload.
        /// </summary>
        public static ElementValue GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition, IGetElementValueRequestType getValueAsRequestType)
        {
            return GetElementValue(document, revitItem, attributeDefinition, Maybe.AThing(getValueAsRequestType));
        }

        /// <summary>
        /// Throws for an invalidated element before any lookup. A custom definition produces the
        /// value itself; any other definition must be a RevitExternalAttributeDefinition, because
        /// it is cast directly. A parameter the element lacks gives an ElementValue holding null
        /// instead of an error.
        /// </summary>
        public static ElementValue GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            if (revitItem.IsValidObject == false)
            {
                throw new GaltenixException("Object was made invalid and can not be used any more.");
            }
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                var ad = (IExternalCustomAttributeDefinition)attributeDefinition;
                return ad.GetValueFrom(revitItem, getValueAsRequestType);
            }
            else
            {
                var attributeDef = (RevitExternalAttributeDefinition)attributeDefinition;
                var parameter = attributeDef.GetParameterFrom(revitItem);
                if (parameter == null)
                {
                    return new ElementValue(null);
                }
                return GetElementPropertyValue(document, parameter, getValueAsRequestType);
            }
        }

        /// <summary>
        /// Returns the raw stored value with no unit conversion or formatting: a double in Revit
        /// internal units, an ElementId, an int or a string, chosen by storage type. Gives null
        /// when the parameter is missing or has None storage. For a custom definition, returns the
        /// Value of its own ElementValue, or null if that ElementValue is null.
        /// </summary>
        public static object GetElementStoredValue(Element revitItem, IExternalAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                var ad = (IExternalCustomAttributeDefinition)attributeDefinition;
                return ad.GetValueFrom(revitItem, Maybe<IGetElementValueRequestType>.Nothing)?.Value;
            }
            else
            {
                var attributeDef = (RevitExternalAttributeDefinition)attributeDefinition;
                var parameter = attributeDef.GetParameterFrom(revitItem);
                if (parameter != null)
                {
                    switch (parameter.StorageType)
                    {
                        case StorageType.Double:
                            return parameter.AsDouble();

                        case StorageType.ElementId:
                            return parameter.AsElementId();

                        case StorageType.Integer:
                            return parameter.AsInteger();

                        case StorageType.String:
                            return parameter.AsString();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Custom definitions always count as present; for a Revit definition this tests whether
        /// the element has the parameter.
        /// </summary>
        public static bool ElementHasParam(Element revitItem, IExternalAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                return true;
            }
            else
            {
                var attributeDef = (RevitExternalAttributeDefinition)attributeDefinition;
                return attributeDef.GetParameterFrom(revitItem) != null;
            }
        }

        /// <summary>
        /// Reads a parameter into an ElementValue. A request for string data returns the stored
        /// string or Revit's display string. A request with a unit type on a double parameter is
        /// converted by IRevitUnitConverter using the document's culture and the requested
        /// precision. Any other request, or none, falls through to the raw read by storage type
        /// below.
        /// </summary>
        public static ElementValue GetElementPropertyValue(Document document, Parameter parameter, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            object value;

            if (getValueAsRequestType.HasValue)
            {
                var o = getValueAsRequestType.Value;
                if (o.RequestDataType == AttributeDataType.String)
                {
                    // Storage that is not a string uses AsValueString, so numbers come back as
                    // Revit formats them for display.
                    var parameterValue = parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
                    return new ElementValue(parameterValue);
                }
                else if (o.RequestUnitType != UnitTypes.Undefined && parameter.StorageType == StorageType.Double)
                {
                    // Reached only for double storage with a defined unit type; a unit type on any
                    // other storage is ignored, and the raw read below is used.
                    var converter = DI.Container.Instance.Get<IRevitUnitConverter>();
                    var elementValue = converter.GetElementValue(parameter, o.RequestUnitType, document.GetCultureInfoFor(), o.Precision);
                    return elementValue;
                }
            }

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    value = parameter.AsDouble();
                    break;

                case StorageType.ElementId:
                    // An ElementId value is shown as the referenced element's name. When the id
                    // resolves to no element, such as the invalid id -1, the id's integer is
                    // returned as text.
                    var elementId = parameter.AsElementId();
                    var element = document.GetElement(elementId);
                    if (element != null)
                    {
                        value = element.Name;
                    }
                    else
                    {
                        value = elementId.IntegerValue.ToString();
                    }
                    break;

                case StorageType.Integer:
                    // YesNo maps 0 to false and any other integer to true, matching the 0 and 1
                    // written by SetElementPropertyValue.
                    if (parameter.Definition.ParameterType == ParameterType.YesNo)
                    {
                        if (parameter.AsInteger() == 0)
                        {
                            value = false;
                        }
                        else
                        {
                            value = true;
                        }
                    }
                    else if (parameter.Definition.ParameterType == ParameterType.Integer || parameter.Definition.ParameterType == ParameterType.Number)
                    {
                        value = parameter.AsInteger();
                    }
                    else
                    {
                        // Other integer-backed parameters return display text, in line with how
                        // SetElementPropertyValue writes them with SetValueString.
                        value = parameter.AsValueString();
                    }
                    break;

                case StorageType.String:
                    value = parameter.AsString();
                    break;

                default:
                    // None storage gets a localized placeholder text instead of a value.
                    value = Language.GetLang("LANG_UNEXPOSED_PARAMETER");
                    break;
            }

            return new ElementValue(value);
        }

        /// <summary>
        /// Copies one attribute between two elements by using the same definition for source and
        /// target.
        /// </summary>
        public static void CopyPropertyValues(Element fromElement, Element toElement, IExternalAttributeDefinition attributeDefinition)
        {
            CopyPropertyValues(fromElement, toElement, attributeDefinition, attributeDefinition);
        }

        /// <summary>
        /// Both definitions must be of the same kind: two custom definitions copy through
        /// GetValueFrom and SetValueTo, two Revit definitions copy the raw stored value, and a mix
        /// throws. The Revit path throws when either parameter is missing, when the target is
        /// read-only, or when the storage types differ. ElementId and None storage pass those
        /// checks but copy nothing, and doubles are copied in internal units with no conversion.
        /// </summary>
        public static void CopyPropertyValues(Element fromElement, Element toElement, IExternalAttributeDefinition fromAttributeDefinition, IExternalAttributeDefinition toAttributeDefinition)
        {
            if ((fromAttributeDefinition is IExternalCustomAttributeDefinition) && (toAttributeDefinition is IExternalCustomAttributeDefinition))
            {
                var fromAd = (IExternalCustomAttributeDefinition)fromAttributeDefinition;
                var toAd = (IExternalCustomAttributeDefinition)toAttributeDefinition;
                var sourceValue = fromAd.GetValueFrom(fromElement, Maybe<IGetElementValueRequestType>.Nothing);
                toAd.SetValueTo(toElement, sourceValue);
            }
            else if ((fromAttributeDefinition is RevitExternalAttributeDefinition) && (toAttributeDefinition is RevitExternalAttributeDefinition))
            {
                var fromAttributeDef = (RevitExternalAttributeDefinition)fromAttributeDefinition;
                var toAttributeDef = (RevitExternalAttributeDefinition)toAttributeDefinition;
                var fromParameter = fromAttributeDef.GetParameterFrom(fromElement);
                var toParameter = toAttributeDef.GetParameterFrom(toElement);
                if (fromParameter == null)
                {
                    throw new GaltenixException("Unable to get elementValue from property '" + fromAttributeDef.Label + "' on '" + fromElement.Name + "'");
                }
                if (toParameter == null)
                {
                    throw new GaltenixException("Unable to get property '" + toAttributeDef.Label + "' on '" + toElement.Name + "'");
                }
                if (toParameter.IsReadOnly)
                {
                    throw new GaltenixException("Unable to set value on a read only property '" + toAttributeDef.Label + "' on '" + toElement.Name + "'");
                }
                // Checked before the switch, so each case reads and writes through the same
                // accessor type.
                if (fromParameter.StorageType != toParameter.StorageType)
                {
                    throw new GaltenixException("Can not copy property elementValue '" + fromAttributeDef.Label + "' to property elementValue '" + toAttributeDef.Label + "' " +
                                                 $"because it has different storage types in the different models, '{fromParameter.StorageType}' / '{toParameter.StorageType}'. Please correct this problem and try again.");
                }
                switch (fromParameter.StorageType)
                {
                    case StorageType.Double:
                        toParameter.Set(fromParameter.AsDouble());
                        break;

                    case StorageType.Integer:
                        toParameter.Set(fromParameter.AsInteger());
                        break;

                    case StorageType.String:
                        toParameter.Set(fromParameter.AsString());
                        break;
                }
            }
            else
            {
                // Reached when the two definitions are of different kinds, or neither is one of
                // the two handled kinds.
                throw new GaltenixException("Copying values between attributes of different types is not supported: " +
                                             $"FromAttribute: '{fromAttributeDefinition.GetType()}'  ToAttribute: '{toAttributeDefinition.GetType()}'");
            }
        }

        /// <summary>
        /// Builds a filter for element types whose category is one of categories, widened to also
        /// accept any element of the Materials category when that category is listed. Example:
        /// Walls and Materials give (is an element type AND (Walls OR Materials)) OR Materials
        /// category.
        /// </summary>
        public static ElementFilter GetElementTypeFilter(Document doc, IEnumerable<Category> categories)
        {
            categories = categories.EnumeratedAndVerified("categories");
            var filterCategory = new ElementIsElementTypeFilter();
            // If the verified list is empty, the OR holds only the type filter, so every element
            // type passes.
            var categoryFilters = categories.Select(category => new ElementCategoryFilter(category.Id)).OfType<ElementFilter>().DefaultIfEmpty(filterCategory).ToList();
            var categoryFilter = new LogicalOrFilter(categoryFilters);
            var typeFilter = new ElementIsElementTypeFilter();

            var typeAndCategoryFilter = new LogicalAndFilter(typeFilter, categoryFilter);

            ElementFilter finalFilter = typeAndCategoryFilter;

            var materialCategory = doc.Settings.Categories[BuiltInCategory.OST_Materials];
            if (categories.Any(c => c.Id == materialCategory.Id))
            {
                // If the user includes the materials category, add element filter for standalone material
                finalFilter = new LogicalOrFilter(finalFilter,
                    new ElementCategoryFilter(BuiltInCategory.OST_Materials));
            }
            return finalFilter;
        }

        /// <summary>
        /// Collects the elements that pass GetElementTypeFilter and drops any with no category; the
        /// list is built before returning.
        /// </summary>
        public static IEnumerable<Element> GetElementTypes(Document doc, IEnumerable<Category> categories)
        {
            ElementFilter finalFilter = GetElementTypeFilter(doc, categories);

            var elementCollector = new FilteredElementCollector(doc);
            var filteredElements = elementCollector.WherePasses(finalFilter);

            var foundElements = filteredElements.Where(x => x.Category != null).ToList();

            return foundElements;
        }

        /// <summary>
        /// Initialize an Auto Revit transaction.
        /// </summary>
        internal static RevitTransaction InitializeAutoTransaction(this Document doc, string transactionName = null)
        {
            // Inherits every check and exception of InitializeTransaction; the Transaction is
            // created there but not started, and it is handed to RevitTransaction together with
            // the document.
            return new RevitTransaction(doc, InitializeTransaction(doc, transactionName));
        }

        /// <summary>
        /// Initialize a Revit transaction.
        /// </summary>
        public static Transaction InitializeTransaction(this Document doc, string transactionName = null)
        {
            // The flags are set before the property reads so that a Revit exception can choose the
            // message: ArgumentException is reported as a family or linked document,
            // InvalidOperationException as a read-only one.
            var isReadOnly = false;
            var isFamilyOrLinked = false;
            try
            {
                isReadOnly = doc.IsReadOnly;
                isFamilyOrLinked = doc.IsFamilyDocument || doc.IsLinked;
                if (!isFamilyOrLinked && !isReadOnly)
                {
                    // Only create the transaction if the document is a project document and is not read-only.
                    return 
                        !string.IsNullOrWhiteSpace(transactionName) ?
                        new Transaction(doc, transactionName) : new Transaction(doc);
                }
            }
            catch (ArgumentException)
            {
                isFamilyOrLinked = true;
            }
            catch (InvalidOperationException)
            {
                isReadOnly = true;
            }
            // A family or linked document takes precedence over read-only, so a read-only linked
            // document gets the message asking the user to switch focus.
            if (isFamilyOrLinked)
            {
                // The name, when given, is quoted after "The operation"; for example, the name
                // Sync gives: The operation "Sync" cannot be executed in the current document.
                string errorFamilyOrLinked = string.Format("The operation{0} cannot be executed in the current document. " +
                                                           "Please switch focus to the main project document.",
                    !string.IsNullOrWhiteSpace(transactionName) ? $" \"{transactionName}\"" : string.Empty);
                throw new GaltenixException(errorFamilyOrLinked);
            }
            string errorReadOnly = string.Format("The operation{0} cannot be executed at this moment. " +
                                                 "The model is temporary in a read-only state." +
                                                 " Please try to repeat the operation later.",
                !string.IsNullOrWhiteSpace(transactionName) ? $" \"{transactionName}\"" : string.Empty);
            // Reached for a read-only document, including when the checks threw
            // InvalidOperationException.
            throw new GaltenixException(errorReadOnly);
        }

        /// <summary>
        /// Commits only when the document is writable. A read-only document, or an
        /// InvalidOperationException from Commit, throws GaltenixException. Other commit outcomes
        /// are returned as a status.
        /// </summary>
        public static TransactionStatus CommitWithChecks(this Transaction transaction, Document doc)
        {
            try
            {
                // A read-only document skips Commit and falls through to the throw, leaving the
                // transaction uncommitted.
                if (doc.IsReadOnly == false)
                {
                    return transaction.Commit();
                }
            }
            catch (InvalidOperationException)
            {
            }
            throw new GaltenixException("Unable to finalize the operation in the Revit model." +
                                      " The model is temporary in a read-only state.\n\n" +
                                      "Please try to repeat the operation later.");
        }

        /// <summary>
        /// Refuses read-only, family and linked documents outright, then deletes only if the id
        /// resolves to a valid element. Returns true after a delete, and false when there is
        /// nothing to delete or Revit rejects the id with ArgumentException. Deleting can also
        /// remove dependent elements, and the call needs an open transaction.
        /// </summary>
        public static bool DeleteIfExists(this Document doc, ElementId id)
        {
            if ((doc.IsReadOnly == true) || (doc.IsFamilyDocument == true) || (doc.IsLinked == true))
            {
                throw new GaltenixException("The operation cannot be executed in the current document. " +
                                          "Please switch focus to the project document and make sure that it is not in a read-only state.");

            }
            var e = doc.GetElement(id);
            if ((e != null) && (e.IsValidObject))
            {
                try
                {
                    doc.Delete(id);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deferred: ids are resolved when the caller enumerates, against the document at that
        /// moment, and an id that no longer resolves yields null.
        /// </summary>
        public static IEnumerable<Element> GetSelectedObjects(this UIDocument uidoc)
        {
            var selection = uidoc.Selection.GetElementIds();
            return selection.Select(id => uidoc.Document.GetElement(id));
        }

        /// <summary>
        /// Replaces the whole selection with exactly these elements; an empty collection clears it.
        /// </summary>
        public static void SetSelectedElements(this UIDocument uidoc, ICollection<Element> elements)
        {
            uidoc.Selection.SetElementIds(elements.Select(elem => elem.Id).ToList());
        }

        /// <summary>
        /// Looks the parameter up by name through LookupParameter, which returns the first match
        /// when several share a name, or null when there is none.
        /// </summary>
        public static Parameter GetParameter(this Element element, string stingId)
        {
            return element.LookupParameter(stingId);
        }

        /// <summary>
        /// Returns rooms, spaces or areas depending on T, chosen by selectionType: every one in the
        /// document, only those with a Location, those on the active view's level and visible in
        /// that view, or those in the given selection. A T other than Room, Space or Area, or the
        /// selection case without a Selection, gives an empty sequence. The current-level case with
        /// no level leaves the list null for AsListOrEmpty.
        /// </summary>
        internal static IEnumerable<T> GetRevitElements<T>(this RevitObjectFilter.RevitObjectFilterType selectionType,
            IRevitCommandData data,
            Selection selection = null) where T : SpatialElement
        {
            IList<T> revitElements = null;
            ElementFilter filter;

            // T is compared exactly, so other SpatialElement subclasses fall through to the empty
            // branch.
            if (typeof (T) == typeof (Autodesk.Revit.DB.Architecture.Room))
            {
                filter = new Autodesk.Revit.DB.Architecture.RoomFilter();
            } 
            else if (typeof (T) == typeof (Autodesk.Revit.DB.Mechanical.Space))
            {
                filter = new Autodesk.Revit.DB.Mechanical.SpaceFilter();
            } 
            else if (typeof(T) == typeof(Autodesk.Revit.DB.Area))
            {
                filter = new AreaFilter();
            }
            else
            {
                return Enumerable.Empty<T>();
            }

            switch (selectionType)
            {
                case RevitObjectFilter.RevitObjectFilterType.AllInSchedule:
				    revitElements = new FilteredElementCollector(data.Document).WherePasses(filter).ToElements().Cast<T>().ToList();
				    break;
			    case RevitObjectFilter.RevitObjectFilterType.AllPlaced:
                    // Differs from AllInSchedule only by dropping elements whose Location is null.
                    revitElements =         new FilteredElementCollector(data.Document).WherePasses(filter).ToElements().Cast<T>()
			            .Where(e => e.Location != null).ToList();
				    break;
			    case RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel:
			    {
				    var currentView = data.Document.ActiveView;
				    // GenLevel is null for views not tied to a level, such as 3D views.
				    var currentLevel = currentView?.GenLevel;

				    if (currentLevel != null)
				    {
					    // false means the filter keeps elements on the level instead of excluding
					    // them; the collector is scoped to the active view, so only elements
					    // visible there are returned.
					    var levelFilter = new ElementLevelFilter(currentLevel.Id, false);
					    var combinedFilter = new LogicalAndFilter(levelFilter, filter);

					    revitElements = new FilteredElementCollector(data.Document, currentView.Id).WherePasses(combinedFilter).ToElements().Cast<T>()
						    .ToList();
				    }
			    }
			    break;
			    case RevitObjectFilter.RevitObjectFilterType.AllSelected:
			    {
				    if (selection == null)
				    {
					    return Enumerable.Empty<T>();
				    }

				    // OfType drops selected elements of other kinds, along with nulls from ids
				    // that do not resolve.
				    revitElements = selection.GetElementIds().Select(id => data.Document.GetElement(id)).OfType<T>().ToList();
				    break;
			    }
			    default:
				    throw new ApplicationException("SelectedRevitRoomFilter has invalid index elementValue: " + selectionType);
		    }

		    return revitElements.AsListOrEmpty();
	    }

        /// <summary>
        /// Any value other than METRIC maps to Imperial.
        /// </summary>
        public static UnitSystem ToUnitSystem(DisplayUnit unitType)
        {
            if (unitType == DisplayUnit.METRIC)
            {
                return UnitSystem.Metric;
            }
            else
            {
                return UnitSystem.Imperial;
            }
        }

        /// <summary>
        /// Detects this failure by matching text in the exception message, ignoring case under the
        /// current culture, so a message worded differently is not recognised.
        /// </summary>
        public static bool IsViewerModeError(Exception error)
        {
            return error.Message.Contains("Saving is not allowed in the current application mode", StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
