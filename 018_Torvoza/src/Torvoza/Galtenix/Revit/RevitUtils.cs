/*
 * Wraps the Revit API calls the add-in needs: listing views, tags and the current phase, creating
 * and binding shared parameters, reading and writing parameter values, and guarding transactions.
 * Shared parameters move along one path. The public CreateSharedParameters reads the document's
 * current bindings through GetParameterDefinitions. It re-binds known definitions through
 * BindSharedParameters and passes unknown names to the private CreateSharedParameters. That method
 * looks them up in, or adds them to, the application's shared parameter file opened by
 * OpenSharedParameterDefinitionGroups. Value access splits on the attribute definition: custom
 * definitions use their own get and set, and Revit definitions go through the Parameter's storage
 * type. Anything that changes the document expects a transaction from InitializeTransaction that
 * the caller has started, finished with CommitWithChecks.
 */
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Galtenix.UnitConversion;
using Infrastructure;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Document = Autodesk.Revit.DB.Document;
using ApplicationException = System.ApplicationException;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure.Framework.Configuration;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit {
    /// <summary>
    /// The class is static and non-generic, which C# requires for the extension methods
    /// CommitWithChecks and DeleteIfExists declared in it.
    /// </summary>
    static class RevitUtils {
        /// <summary>
        /// Returns true only when reading the definition's name and asking the binding map about it
        /// both finish without throwing. The result of Contains is discarded, so an unbound
        /// definition still passes. The binding loops below filter definitions through this test,
        /// so one the API cannot handle is skipped instead of aborting the whole loop.
        /// </summary>
        private static bool CheckFor32937(DefinitionBindingMap bindings, Definition element) {
            try {
                string doubleCheck = element.Name;
                bindings.Contains(element);
                return true;
            } catch(Exception) {
                return false;
            }
        }
        /// <summary>
        /// The phase comes from the active view's VIEW_PHASE parameter. The result is null when
        /// there is no active view, when the view lacks that parameter, or when the referenced
        /// element is not a Phase.
        /// </summary>
        public static Phase GetCurrentPhase(Document doc) {
            View currentView = doc.ActiveView;
            if(currentView == null) return null;
            Parameter parameter = currentView.get_Parameter(BuiltInParameter.VIEW_PHASE);
            if(parameter == null) return null;
            return doc.GetElement(parameter.AsElementId()) as Phase;
        }

        /// <summary>
        /// Includes every View in the document, templates too; ViewInfo.CanBeExported is where
        /// templates and unprintable views are marked.
        /// </summary>
        internal static List<ViewInfo> GetViewInfos(Document doc) {
            IEnumerable<View> allViews = new FilteredElementCollector(doc).OfClass(typeof (View)).ToElements().OfType<View>();
            
            return allViews.Select(view => ViewInfo.Create(view)).ToList();
        }

        

        /// <summary>
        /// Collects room, space and area tags in three separate passes, each matching both the tag
        /// category and the SpatialElementTag class. With a view the search is limited to that
        /// view; without one it spans the whole document.
        /// </summary>
        public static ICollection<Element> GetAllTags(Document doc, View view) {
            List<Element> result = new List<Element>();
            var roomsFilter = new List<ElementFilter> { new ElementCategoryFilter(BuiltInCategory.OST_RoomTags), new ElementClassFilter(typeof(SpatialElementTag)) };
            // The null check on view comes first, so a null view falls through to the
            // document-wide collector instead of dereferencing Id.
            var collector = view != null && view.Id != null ? new FilteredElementCollector(doc, view.Id) : new FilteredElementCollector(doc);
            FilteredElementCollector roomTagCollector = collector.WherePasses(new LogicalAndFilter(roomsFilter));
            // With a view given, only view-specific elements are kept, which tags are; without a
            // view this filter is not applied.
            if(view != null) roomTagCollector = roomTagCollector.WhereElementIsNotViewIndependent();
            result.AddRange(roomTagCollector);
            
            var spaceFilters = new List<ElementFilter> { new ElementCategoryFilter(BuiltInCategory.OST_MEPSpaceTags), new ElementClassFilter(typeof(SpatialElementTag)) };
            collector = view != null && view.Id != null ? new FilteredElementCollector(doc, view.Id) : new FilteredElementCollector(doc);
            FilteredElementCollector spaceTagCollector = collector.WherePasses(new LogicalAndFilter(spaceFilters));
            if (view != null) spaceTagCollector = spaceTagCollector.WhereElementIsNotViewIndependent();
            result.AddRange(spaceTagCollector);

            // Area tags are queried only when the document's category settings contain the area
            // tag category, since get_Item can return null here.
            Category areaTags = doc.Settings.Categories.get_Item(BuiltInCategory.OST_AreaTags);
            if(areaTags != null) {
                var areaTagsFilter = new List<ElementFilter> {new ElementCategoryFilter(BuiltInCategory.OST_AreaTags), new ElementClassFilter(typeof (SpatialElementTag))};
                collector = view != null && view.Id != null ? new FilteredElementCollector(doc, view.Id) : new FilteredElementCollector(doc);
                FilteredElementCollector areaTagCollector = collector.WherePasses(new LogicalAndFilter(areaTagsFilter));
                if(view != null) areaTagCollector = areaTagCollector.WhereElementIsNotViewIndependent();
                result.AddRange(areaTagCollector);
            }
            return result;
        }

        /// <summary>
        /// Same as the overload above, but keeps only views whose ViewType is in onlyTypes;
        /// onlyTypes is searched once per view, so an empty sequence yields an empty list.
        /// </summary>
        internal static List<ViewInfo> GetViewInfos(Document doc, IEnumerable<ViewType> onlyTypes) {
            IEnumerable<View> allViews = new FilteredElementCollector(doc).OfClass(typeof (View)).ToElements().OfType<View>();

            return allViews.Where(v => onlyTypes.Contains(v.ViewType)).Select(view => ViewInfo.Create(view)).ToList();
        }

        /// <summary>
        /// Snapshot of the view fields the export code needs, so callers don't hold View elements.
        /// </summary>
        internal class ViewInfo {
            public Autodesk.Revit.DB.ElementId ViewId { get; private set; }
            public String ViewName { get; private set; }
            public bool CanBeExported { get; }

            public static ViewInfo Create(View view) {
                return new ViewInfo(view.Id, view.Name, view.CanBePrinted, view.IsTemplate);
            }

            public ViewInfo(ElementId viewId, String viewName, bool canBePrinted, bool isTemplate) {
                this.ViewId = viewId;
                this.ViewName = viewName;
                // Exportable means printable and not a template: a printable template gives false,
                // and a non-template plan that can be printed gives true.
                this.CanBeExported = canBePrinted && !isTemplate;
            }
        }

        /// <summary>
        /// Creates an isometric 3D view from the first ViewFamilyType whose family is
        /// ThreeDimensional. This adds an element, so it must run inside an open transaction. It
        /// returns null when no such type exists.
        /// </summary>
        internal static View Generate3DView(Document doc) {
            try {
                var filteredElementCollector = new FilteredElementCollector(doc);
                var baseFamily = filteredElementCollector.OfClass(typeof(ViewFamilyType)).OfType<ViewFamilyType>().
                    FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);
                var view = baseFamily != null ? View3D.CreateIsometric(doc, baseFamily.Id) : null;
                
                if(view != null) {
                    Parameter parameter = view.get_Parameter(BuiltInParameter.VIEW_PARTS_VISIBILITY);
                    // Writes the fixed integer value 6 into the new view's parts visibility
                    // parameter before handing the view back.
                    parameter.Set(6);
                    return view;
                }
            } catch(ArgumentException) {
            } catch(InvalidOperationException) {
            }
            // Reached when no 3D view family type was found or when creation threw one of the two
            // Revit exceptions caught above. Both aliases point at Autodesk.Revit.Exceptions, so
            // other exception types still propagate.
            return null;
        }

        /// <summary>
        /// Opens the galteNix shared parameter file.
        /// </summary>
        private static DefinitionGroups OpenSharedParameterDefinitionGroups(Application app, string groupname) {
            // When Revit has no shared parameter file configured, an empty text file in the user's
            // roaming application data folder is created if absent and made the application's
            // shared parameter file. This changes the setting for the whole Revit session, not
            // just this document.
            if (string.IsNullOrEmpty(app.SharedParametersFilename)) {  // make up a new file before shared binding params

                var dirPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                // The separator is hard-coded, so the result is the ApplicationData path followed
                // by a backslash and RoomScheduleSharedParameters.txt.
                var filePath = dirPath + @"\RoomScheduleSharedParameters.txt";
                if (!File.Exists(filePath)) {
                    var f = File.Create(filePath);
                    f.Close();
                }
                // Assigned whether the file was just created or already existed, so an earlier
                // run's file is reused.
                app.SharedParametersFilename = filePath;
            }

            DefinitionFile galteNixDef;

            try {
                // Any failure while opening is reported as a GaltenixException with guidance text;
                // the original exception is not attached.
                galteNixDef = app.OpenSharedParameterFile();
            } catch (Exception) {
                // User does not have access rights and the shared parameter file did not exist
                //Happens when you don't have write rights ...
                throw new GaltenixException(string.Format("Failed to create shared parameter. " + ""
                                                        + "\r\n    This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. "
                                                        + "\r\n    Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself."));
            }

            // A null result without an exception also aborts, with a message pointing the user to
            // Revit's Shared Parameters dialog.
            if (galteNixDef == null) throw new GaltenixException(string.Format("Failed to open shared parameter file. "
                                                                            + "\r\n    Please make sure the shared parameter file exists or create a new. "
                                                                            + "\r\n    (Manage->Shared Parameters from Revit menu)"));

            // The named group is created only when the file has no groups at all. A file that
            // already holds other groups is returned without it, which is why the caller looks the
            // group up again and creates it on demand.
            if (galteNixDef.Groups.IsEmpty) {
                galteNixDef.Groups.Create(groupname);
            }
            return galteNixDef.Groups;
        }

        /// <summary>
        /// Resolves each requested name to a Definition in the shared parameter file, creating the
        /// ones it can't use after asking the user. Results come back in request order for found
        /// items, followed by newly created ones. Nothing is bound to the document here;
        /// BindSharedParameters does that.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Definition> CreateSharedParameters(IEnumerable<SharedParameterInfo> elements, Document doc, Type bindingType) {
            // The group name is a localized string chosen by binding type, so any type other than
            // InstanceBinding lands in the type parameters group.
            string groupName = bindingType == typeof (InstanceBinding) ? Language.Language.GetLang("LANG_GALTENIX_INSTANCE_PARAMETERS") : Language.Language.GetLang("LANG_GALTENIX_TYPE_PARAMETERS");

            var output = new List<Definition>();
            try {
                DefinitionGroups galteNixDef;

                // Opening the groups may create the shared parameter file and its first group as a
                // side effect, before any name is checked.
                galteNixDef = OpenSharedParameterDefinitionGroups(doc.Application, groupName);

                var missingitems = new List<SharedParameterInfo>();
                var bindingMap = doc.ParameterBindings;
                foreach (var element in elements) {
                    string elementName = element.name;

                    // Searches every group in the file, not only the one named above, so a name
                    // defined in any group counts as found and may match more than one definition.
                    var foundDefinition =
                        galteNixDef.SelectMany(
                            definitionGroup => definitionGroup.Definitions.Where(def => def.Name == elementName))
                            .ToList();

                    if (!foundDefinition.Any()) {
                        missingitems.Add(element);
                        continue;
                    }

                    // Pairs each usable definition with its current document binding, null when
                    // unbound. The query is lazy and is evaluated again by each FirstOrDefault
                    // below.
                    var foundDefinitions = foundDefinition
                        .Where(d => CheckFor32937(bindingMap, d))
                        .Select(d => new KeyValuePair<Definition, Binding>(d, bindingMap[d]));

                    var foundNullPair = foundDefinitions.FirstOrDefault(d => d.Value == null);
                    var foundTypePair = foundDefinitions.FirstOrDefault(d => d.Value != null && d.Value.GetType() == bindingType);

                    // An unbound definition is preferred, then one already bound with exactly the
                    // requested binding type. For example, if "Area Code" is bound only as a
                    // TypeBinding and instance binding is requested, no pair matches and the name
                    // is treated as missing.
                    if (foundNullPair.Key != null) {
                        output.Add(foundNullPair.Key);
                    } else if (foundTypePair.Key != null) {
                        output.Add(foundTypePair.Key);
                    } else {
                        missingitems.Add(element);
                    }
                }

                // When every name resolved, the method returns here without showing the dialog or
                // touching the file.
                if (!missingitems.Any()) return output;

                // The dialog lists the missing names one per line in its expanded section; its
                // main content is built from localized strings in the next two lines.
                var taskDialog = new TaskDialog(Language.Language.GetLang("LANG_CREATING_SHARED_PARAMETERS")) {
                    MainInstruction = Language.Language.GetLang("LANG_TO_COMPLETE_THIS_OPERATION_WE_NEED_TO_CREATE_NEW_SHARED_PARAMETERS"),
                    ExpandedContent = String.Join("\n", missingitems.Select(e => e.name).ToArray()),
                    CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
                };
                taskDialog.MainContent += Language.Language.GetLang("LANG_IF_YOU_WANT_TO_CONTROL_THE_GLOBAL_ID_ON_THESE_PARAMETERS") + System.Environment.NewLine;
                taskDialog.MainContent += Language.Language.GetLang("LANG_PARAMETERS_THAT_WILL_BE_CREATED_IN_GALTENIX_SHARED_PARAMETERS_GROUP");
                TaskDialogResult result = taskDialog.Show();
                // Cancelling aborts the whole call with a GaltenixException, so nothing is created
                // even for names that resolved earlier.
                if(result == TaskDialogResult.Cancel) throw new GaltenixException("Operation was aborted");

                foreach (var parameterInfo in missingitems) {
                    // The file is reopened for each missing item, and the group is looked up again
                    // each time, so every creation sees the file's current state.
                    galteNixDef = OpenSharedParameterDefinitionGroups(doc.Application, groupName);

                    // Reuses the group with the exact localized name, or creates it if
                    // OpenSharedParameterDefinitionGroups left it out because other groups
                    // existed.
                    DefinitionGroup galteNixGroup = galteNixDef.FirstOrDefault(g => g.Name == groupName) ?? galteNixDef.Create(groupName);
                    try {
                        // The third argument is the visibility flag, so each new parameter is
                        // created visible.
                        Definition shpDef = galteNixGroup.Definitions.Create(parameterInfo.name, parameterInfo.type, true);
                        if (shpDef == null) throw new GaltenixException(string.Format("Failed to create the shared parameter: \"{0}\" of type \"{1}\". Please create the parameter manually and then add it to the current galteNix configuration.", parameterInfo.name,parameterInfo.type));
                        output.Add(shpDef);
                    } catch(ArgumentException) {
                        // Revit's ArgumentException from Create is turned into a message that
                        // names the parameter and its type.
                        throw new GaltenixException(string.Format("Failed to create shared parameter: \"{0}\" of type \"{1}\", possibly because a parameter with that name has been added already. Please verify manually. ", parameterInfo.name, parameterInfo.type));
                    }
                }
            } catch(InvalidOperationException) {
                // Only Revit's InvalidOperationException is translated here; GaltenixExceptions
                // thrown inside the try pass through unchanged.
                throw new GaltenixException(string.Format("Failed to create shared parameter. This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself."));
            }
            return output;
        }

        /// <summary>
        /// A requested shared parameter: the name is matched exactly against existing definitions,
        /// and the type is used only when a new definition has to be created.
        /// </summary>
        public struct SharedParameterInfo {
            public string name;
            public ParameterType type;
        }

        /// <summary>
        /// Makes sure each requested parameter exists and is bound to the category with the given
        /// binding type. Names already in the document's bindings of that type, or unbound, are
        /// reused and bound to the category if needed. All other names go through the shared
        /// parameter file and are then bound. The binding steps change the document, so this needs
        /// an open transaction.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> CreateSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc, Type bindingType) {
            // Holds definitions bound with exactly this binding type plus unbound ones, so a name
            // bound only with the other binding type counts as absent and follows the create path
            // below.
            var existingparameters = GetParameterDefinitions(doc, bindingType).ToList();
            var output = new List<RevitExternalAttributeDefinition>();
            var toBind = new List<Definition>();
            // Materialized once because the sequence is walked here and again to build toCreate.
            var param = elements as SharedParameterInfo[] ?? elements.ToArray();
            foreach(SharedParameterInfo p in param) {
                var existing = existingparameters.FirstOrDefault(e => e.Key.Name == p.name);
                // An existing definition not yet bound to the category is queued for binding.
                // Unbound definitions carry an empty category list, so they always land here when
                // a category is given.
                if(existing.Key != null) {
                    if(category != null) {
                        if(!existing.Value.Any(c => c.Id == category.Id)) {
                            toBind.Add(existing.Key);
                            continue;
                        }
                    }
                    // Already bound to the category, or no category given, so the definition is
                    // wrapped as a writable attribute without touching bindings.
                    output.Add(new RevitExternalAttributeDefinition(existing.Key) {IsReadOnly = false});
                }
            }
            
            // Runs before the shared parameter file is consulted, so these bindings are in place
            // even if the creation step below throws or the user cancels.
            var rebound = BindSharedParameters(toBind, category, doc, bindingType);

            // Selected by name against the document's bindings, not the file, so a name present in
            // the file but unbound to the document still goes to the private
            // CreateSharedParameters, which reuses the file entry.
            var toCreate = param.Where(p => existingparameters.All(e => e.Key.Name != p.name));

            var created = CreateSharedParameters(toCreate.ToArray(), doc, bindingType);
            // Results are combined in the order created, re-bound, then already bound; Union
            // removes items that RevitExternalAttributeDefinition's equality treats as duplicates.
            return 
                BindSharedParameters(created, category, doc, bindingType)
                .Union(rebound)
                .Union(output);
        }

        /// <summary>
        /// Binding type fixed to InstanceBinding; CreateTypeSharedParameters below does the same
        /// with TypeBinding.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> CreateInstanceSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc) {
            return CreateSharedParameters(elements, category, doc, typeof (InstanceBinding));
        }

        internal static IEnumerable<RevitExternalAttributeDefinition> CreateTypeSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc) {
            return CreateSharedParameters(elements, category, doc, typeof (TypeBinding));
        }

        /// <summary>
        /// These two wrappers bind existing definitions without consulting the shared parameter
        /// file.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> BindInstanceSharedParameters(IEnumerable<Definition> elements, Category category, Document doc) {
            return BindSharedParameters(elements, category, doc, typeof (InstanceBinding));
        }
        internal static IEnumerable<RevitExternalAttributeDefinition> BindTypeSharedParameters(IEnumerable<Definition> elements, Category category, Document doc) {
            return BindSharedParameters(elements, category, doc, typeof (TypeBinding));
        }

        /// <summary>
        /// Binds each definition to the category with the requested binding type and wraps it as a
        /// writable attribute. A null category skips all binding and only wraps. Insert and
        /// ReInsert change the document, so this needs an open transaction.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> BindSharedParameters(IEnumerable<Definition> elements, Category category, Document doc, Type bindingType) {
            // Materialized so a lazy query from the caller isn't re-run by the filter below.
            elements = elements as IList<Definition> ?? elements.ToList();
            // Thrown as System.ApplicationException through the alias, not as a Revit or Galtenix
            // exception, before any binding is changed.
            if(category != null && !category.AllowsBoundParameters)
                throw new ApplicationException(string.Format("Binding shared parameters to the \"{0}\" category is not allowed. Note: there can be multiple categories with the same name where only one can have shared parameters.", category.Name));

            BindingMap bindingMap = doc.ParameterBindings;
            // Definitions that fail CheckFor32937 are silently dropped and are absent from the
            // result.
            elements = elements.Where(x => {
                return CheckFor32937(bindingMap, x);
            }).ToList();

            var output = new List<RevitExternalAttributeDefinition>();
            foreach (Definition element in elements) {
                if(category != null) {
                    // A binding that isn't an ElementBinding is treated like no binding and
                    // replaced by a new one.
                    var elBinding = bindingMap.Contains(element) ? bindingMap[element] as ElementBinding : null;
                    if(elBinding == null) {
                        var categorySet = doc.Application.Create.NewCategorySet();
                        categorySet.Insert(category);
                        ElementBinding elementBinding;
                        // Any binding type other than InstanceBinding produces a TypeBinding.
                        if (bindingType == typeof (InstanceBinding)) {
                            elementBinding = doc.Application.Create.NewInstanceBinding(categorySet);
                        } else {
                            elementBinding = doc.Application.Create.NewTypeBinding(categorySet);
                        }
                        // Inserted as a new binding that holds only this category.
                        doc.ParameterBindings.Insert(element, elementBinding);
                    } else if(elBinding.GetType() == bindingType) {
                        CategorySet categorySet = elBinding.Categories;
                        if(!categorySet.Contains(category)) {
                            categorySet.Insert(category);
                            doc.ParameterBindings.ReInsert(element, elBinding);
                        }
                    } else {
                        // An existing binding of the other kind is never converted; the whole call
                        // stops here, possibly after earlier definitions were already bound.
                        throw new ApplicationException("Cannot change binding type on a parameter");
                    }
                }
                output.Add(new RevitExternalAttributeDefinition(element) {IsReadOnly = false});
            }
            return output;
        }

        /// <summary>
        /// Every definition bound as an instance parameter, or unbound, with the categories it is
        /// bound to.
        /// </summary>
        public static IEnumerable<KeyValuePair<Definition, IEnumerable<Category>>> GetInstanceParameterDefinitions(Document doc) {
            return GetParameterDefinitions(doc, typeof (InstanceBinding));
        }

        /// <summary>
        /// Keeps definitions whose binding covers the category, compared by Id. Unbound definitions
        /// have no categories and are therefore never returned.
        /// </summary>
        public static IEnumerable<Definition> GetInstanceParameterDefinitions(Category category, Document doc) {
            return GetParameterDefinitions(doc, typeof (InstanceBinding)).Where(p => p.Value.Any(c => c.Id == category.Id)).Select(p => p.Key);
        }
        /// <summary>
        /// A definition matches when any of its bound categories has the Id of any given category.
        /// </summary>
        public static IEnumerable<Definition> GetInstanceParameterDefinitions(IEnumerable<Category> categories, Document doc) {
            return GetParameterDefinitions(doc, typeof (InstanceBinding)).Where(p => p.Value.Any(c => categories.Any(cat => cat.Id == c.Id))).Select(p => p.Key);
        }
        public static IEnumerable<KeyValuePair<Definition, IEnumerable<Category>>> GetTypeParameterDefinitions(Document doc) {
            return GetParameterDefinitions(doc, typeof (TypeBinding));
        }
        public static IEnumerable<Definition> GetTypeParameterDefinitions(IEnumerable<Category> categories, Document doc) {
            return GetParameterDefinitions(doc, typeof (TypeBinding)).Where(p => p.Value.Any(c => categories.Any(cat => cat.Id == c.Id))).Select(p => p.Key);
        }
        /// <summary>
        /// Maps each definition in the document's bindings to its categories, keeping unbound
        /// definitions with an empty list and bound ones only when the binding is exactly
        /// bindingType.
        /// </summary>
        private static IEnumerable<KeyValuePair<Definition, IEnumerable<Category>>> GetParameterDefinitions(Document doc, Type bindingType) {
            var output = new Dictionary<Definition, IEnumerable<Category>>();
            
            BindingMap parameterBindings;
            try {
                // Reading the bindings of a family document throws, and that is reported as a
                // GaltenixException with a readable message.
                parameterBindings = doc.ParameterBindings;
            } catch(InvalidOperationException) {
                throw new GaltenixException("The operation is not allowed in a Family Document.");
            }
            // The iterator is reset before the first MoveNext so the walk starts at the first
            // binding.
            var parameterBindingsIterator = parameterBindings.ForwardIterator();
            
            parameterBindingsIterator.Reset();
            while(parameterBindingsIterator.MoveNext()) {
                Definition definition = parameterBindingsIterator.Key;
                if (!CheckFor32937(parameterBindings, definition)) continue;
                // A null binding or one that isn't an ElementBinding yields null here, and the
                // definition is recorded with no categories.
                var binding = parameterBindings[definition] as ElementBinding;
                if (binding == null) {
                    output.Add(definition, new List<Category>());
                } else if (binding.GetType() == bindingType) {
                    output.Add(definition, binding.Categories.Cast<Category>());
                }
            }
            return output;
        }

        /// <summary>
        /// Writes a value through an attribute definition. Custom definitions handle the write
        /// themselves; any other definition is cast to RevitExternalAttributeDefinition and written
        /// through its parameter. Returns false when the element has no such parameter.
        /// </summary>
        public static bool SetElementValue(Element element, ElementValue value, IExternalAttributeDefinition attributeDefinition) {
            if(attributeDefinition is IExternalCustomAttributeDefinition) {
                var definition = (IExternalCustomAttributeDefinition) attributeDefinition;
                return definition.SetValueTo(element, value);
            }
            var revitAttributeDefinition = (RevitExternalAttributeDefinition) attributeDefinition;
            Parameter parameter = revitAttributeDefinition.GetParameterFrom(element);
            if (parameter == null) 
                return false;

            return SetElementPropertyValue(element, parameter, value);
        }

        /// <summary>
        /// Converts the value according to the parameter's storage type and writes it. Returns
        /// whether Revit accepted the value; ElementId and None storage always return false.
        /// </summary>
        private static bool SetElementPropertyValue(Element element, Parameter parameter, ElementValue elementValue) {
            bool updated = false;
            // Read-only parameters throw instead of returning false, with the parameter group
            // label, parameter name and element name in the message.
            if (parameter.IsReadOnly) {
                throw new GaltenixException(string.Format("Unable to set elementValue to parameter {0} {1} for item {2}. Attribute is read only.", LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup), parameter.Definition.Name, element.Name));
            }

            try {
                // Double values are handed to the IRevitUnitConverter resolved from the configured
                // container, which does both the unit handling and the write.
                IRevitUnitConverter unitConverter = Configure.Instance.Container.Get<IRevitUnitConverter>();
                switch (parameter.StorageType) {
                    case StorageType.Double:
                        updated = unitConverter.SetElementValue(parameter, elementValue);
                        break;
                    case StorageType.Integer: {
                            int input = 0;
                            // Yes/No parameters get 1 only for a bool true or a value whose
                            // ToString is exactly TRUE, 1, Y, YES or X. The match is
                            // case-sensitive, so "YES" gives 1 while "Yes", false or null give 0.
                            if (parameter.Definition.ParameterType == ParameterType.YesNo) {
                                if (elementValue.Value != null) {
                                    if (elementValue.Value is bool && (bool)elementValue.Value == true) {
                                        input = 1;
                                    } else if (new[] { "TRUE", "1", "Y", "YES", "X" }.Contains(elementValue.Value.ToString())) {
                                        input = 1;
                                    }
                                }
                                updated = parameter.Set(input);
                            } else if (parameter.Definition.ParameterType == ParameterType.Number || parameter.Definition.ParameterType == ParameterType.Integer) {
                                // Convert.ToInt32 rounds to even, so 2.5 becomes 2 and 3.5 becomes
                                // 4. A null value becomes 0, and a non-numeric string throws
                                // FormatException, which is not caught here.
                                input = Convert.ToInt32(elementValue.Value);
                                updated = parameter.Set(input);
                            } else {
                                string val = Convert.ToString(elementValue.Value);
                                // Other integer-stored parameters are set from text through
                                // Revit's display-string parsing, so the string must match how
                                // Revit formats that parameter.
                                updated = parameter.SetValueString(val);
                            }

                            break;
                        }
                    case StorageType.String:
                        // A null value is written as an empty string.
                        updated = parameter.Set(elementValue.Value == null ? string.Empty : Convert.ToString(elementValue.Value));
                        break;
                    // ElementId and None storage are not written, and updated stays false.
                    case StorageType.ElementId:
                        break;

                    case StorageType.None:

                        break;
                }
                return updated;
            } catch(ModificationForbiddenException e) {
                // Only ModificationForbiddenException is wrapped here, with the original exception
                // kept as the inner exception.
                throw new GaltenixException(string.Format("Unable to set value to parameter {0} {1} for item {2}. An error occurred", LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup), parameter.Definition.Name, element.Name), e);
            }
        }

        /// <summary>
        /// A null key definition yields an empty string; otherwise the key value is converted with
        /// Convert.ToString, so a null value also becomes an empty string.
        /// </summary>
        public static string GetElementKeyValueAsString(Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition) {
            return attributeKeyDefinition == null ? "" : Convert.ToString(GetElementKeyValue(document, revitItem, attributeKeyDefinition));
        }

        public static object GetElementKeyValue(Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition) {
            var result = GetElementValue(document, revitItem, attributeKeyDefinition).Value;
            // Strips a leading "ID: " from string values, so "ID: 1234" becomes "1234"; other
            // values pass through unchanged.
            if(result is string && ((string) result).StartsWith("ID: ")) {
                result = ((string) result).Substring(4);
            }
            return result;
        }

        public static ElementValue GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition) {
            // Without a request type the value comes back in its raw storage form, as chosen in
            // GetElementPropertyValue.
            return GetElementValue(document, revitItem, attributeDefinition, Maybe<IGetElementValueRequestType>.Nothing);
        }
        public static ElementValue GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition, IGetElementValueRequestType getValueAsRequestType) {
            // Wraps the request type so GetElementPropertyValue can format the value as a string
            // or convert its units.
            return GetElementValue(document, revitItem, attributeDefinition, Maybe.AThing(getValueAsRequestType));
        }

        public static ElementValue GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition, Maybe<IGetElementValueRequestType> getValueAsRequestType) { 

            // Checked before any other access so a deleted or invalidated element gives a readable
            // GaltenixException.
            if (!revitItem.IsValidObject) throw new GaltenixException("Object was made invalid and can not be used any more."); 
            
            if (attributeDefinition is IExternalCustomAttributeDefinition) { 
                var def = (IExternalCustomAttributeDefinition)attributeDefinition; 
                return def.GetValueFrom(revitItem,getValueAsRequestType); 
            } 
            var attdef = (RevitExternalAttributeDefinition)attributeDefinition; 
            Parameter param = attdef.GetParameterFrom(revitItem); 
            // An element without the parameter yields a value of null with no unit, not an error.
            if (param == null) 
                return new ElementValue(null, UnitTypes.NoUnitType); 
            return GetElementPropertyValue(document, param, getValueAsRequestType); 
        }

        /// <summary>
        /// Returns the parameter's raw stored value without unit conversion or formatting: a
        /// double, an ElementId, an int or a string. None storage and missing parameters give null.
        /// </summary>
        public static object GetElementStoredValue(Element revitItem, IExternalAttributeDefinition attributeDefinition) {
            if(attributeDefinition is IExternalCustomAttributeDefinition) {
                var def = (IExternalCustomAttributeDefinition) attributeDefinition;
                // The null-conditional keeps a null ElementValue from the custom definition from
                // throwing; it becomes a null result.
                return def.GetValueFrom(revitItem, Maybe<IGetElementValueRequestType>.Nothing)?.Value;
            }
            var attdef = (RevitExternalAttributeDefinition) attributeDefinition;
            Parameter param = attdef.GetParameterFrom(revitItem);
            if(param != null) {
                switch(param.StorageType) {
                    case StorageType.Double:
                        return param.AsDouble();
                    case StorageType.ElementId:
                        return param.AsElementId();
                    case StorageType.Integer:
                        return param.AsInteger();
                    case StorageType.String:
                        return param.AsString();
                }
            }
            return null;
        }

        /// <summary>
        /// Custom definitions are taken to apply to every element; Revit definitions need the
        /// parameter to exist on the element.
        /// </summary>
        public static bool ElementHasParam(Element revitItem, IExternalAttributeDefinition attributeDefinition) {
            if (attributeDefinition is IExternalCustomAttributeDefinition) {
                return true;
            } else {
                var attdef = (RevitExternalAttributeDefinition)attributeDefinition;
                return attdef.GetParameterFrom(revitItem) != null;
            }
        }

        /// <summary>
        /// A string request returns the text stored or displayed, and a unit request on a double
        /// returns a converted value. Without a request the value comes back as stored. Strings and
        /// ElementIds are returned unconverted when a unit is requested, since only doubles go
        /// through the converter.
        /// </summary>
        public static ElementValue GetElementPropertyValue(Document document, Parameter parameter, Maybe<IGetElementValueRequestType> getValueAsRequestType) {
            object parameterValue;
            if (getValueAsRequestType.HasValue) {
                var valueType = getValueAsRequestType.Value;
                if (valueType.RequestDataType == AttributeDataType.String) {
                    // Non-string storage is returned as Revit's formatted display text, including
                    // units, rather than a raw number.
                    string str = parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
                    return new ElementValue(str, UnitTypes.NoUnitType);
                } else if (valueType.RequestUnitType != UnitTypes.NoUnitType && parameter.StorageType == StorageType.Double) {
                    IRevitUnitConverter unitConverter = Configure.Instance.Container.Get<IRevitUnitConverter>();
                    ElementValue convertedValue = unitConverter.GetElementValue(parameter, valueType.RequestUnitType, UnitConversion.DecimalSymbolToCultureSettingConverter.GetCultureInfoFor(document));
                    return convertedValue;
                }
            }
            StorageType storageType = parameter.StorageType;
            switch(storageType) {
                case StorageType.Double:
                    // Raw doubles are in Revit's internal units, since no conversion is applied on
                    // this path.
                    parameterValue = parameter.AsDouble();
                    break;
                case StorageType.ElementId: {
                        ElementId id = parameter.AsElementId();
                        Element element = document.GetElement(id);
                        // A reference is returned as the referenced element's name; when no
                        // element is found, the id's integer value is returned as text instead.
                        parameterValue = element != null ? element.Name : id.IntegerValue.ToString();
                        break;
                    }
                case StorageType.Integer:
                    // Yes/No values become bool, with any nonzero integer read as true; Number and
                    // Integer give an int; other integer-stored types, such as enumerations, give
                    // their display text.
                    if(parameter.Definition.ParameterType == ParameterType.YesNo) {
                        parameterValue = parameter.AsInteger() == 0 ? false : true;
                    } else if(parameter.Definition.ParameterType == ParameterType.Number || parameter.Definition.ParameterType == ParameterType.Integer) {
                        parameterValue = parameter.AsInteger();
                    } else {
                        parameterValue = parameter.AsValueString();
                    }
                    break;
                case StorageType.String:
                    // Returned directly; the string value has no unit.
                    return new ElementValue(parameter.AsString(), UnitTypes.NoUnitType);
                default:
                    // Storage types without a readable value return a localized placeholder text
                    // instead of null.
                    parameterValue = Language.Language.GetLang("LANG_UNEXPOSED_PARAMETER");
                    break;
            }
            return new ElementValue(parameterValue, UnitTypes.NoUnitType);
        }

        public static void CopyPropertyValues(Element fromElement, Element toElement, IExternalAttributeDefinition attributeDefinition) {
            CopyPropertyValues(fromElement, toElement, attributeDefinition, attributeDefinition);
        }

        /// <summary>
        /// Copies a value between two elements, optionally through different attribute definitions.
        /// Both definitions must be custom or both Revit parameter definitions; a mixed pair throws
        /// at the end.
        /// </summary>
        public static void CopyPropertyValues(Element fromElement, Element toElement, IExternalAttributeDefinition fromAttributeDefinition, IExternalAttributeDefinition toAttributeDefinition) {
            if (fromAttributeDefinition is IExternalCustomAttributeDefinition && toAttributeDefinition is IExternalCustomAttributeDefinition)
            {
                var fromDef = (IExternalCustomAttributeDefinition) fromAttributeDefinition;
                var toDef = (IExternalCustomAttributeDefinition) toAttributeDefinition;
                // The value is passed over in its raw form, and whether SetValueTo succeeded is
                // not checked.
                ElementValue element = fromDef.GetValueFrom(fromElement, Maybe<IGetElementValueRequestType>.Nothing);

                toDef.SetValueTo(toElement, element);
                return;
            }
            if (fromAttributeDefinition is RevitExternalAttributeDefinition && toAttributeDefinition is RevitExternalAttributeDefinition)
            {
                var fromDef = (RevitExternalAttributeDefinition) fromAttributeDefinition;
                var toDef = (RevitExternalAttributeDefinition) toAttributeDefinition;
                Parameter fromParameter = fromDef.GetParameterFrom(fromElement);
                Parameter toParameter = toDef.GetParameterFrom(toElement);

                // Both parameters must exist on their elements; a missing one throws with that
                // definition's label and the element's name.
                if(fromParameter == null) throw new GaltenixException(string.Format("Unable to get elementValue from property '{0}' on '{1}'", fromDef.Label, fromElement.Name));

                if(toParameter == null) throw new GaltenixException(string.Format("Unable to get elementValue from property '{0}' on '{1}'", toDef.Label, toElement.Name));

                // Values are copied only between parameters with the same storage type. Values are
                // copied raw, with no unit conversion.
                if(fromParameter.StorageType != toParameter.StorageType) throw new GaltenixException(string.Format(
                    "Can not copy property elementValue '{0}' to property elementValue '{1}' because it has different storage types in the different models, '{2}' / '{3}'. Please correct this problem and try again.",
                    fromDef.Label, toDef.Label, fromParameter.StorageType, toParameter.StorageType));

                switch (fromParameter.StorageType) {
                    case StorageType.Double:
                        toParameter.Set(fromParameter.AsDouble());
                        return;

                    case StorageType.Integer:
                        toParameter.Set(fromParameter.AsInteger());
                        return;

                    case StorageType.String:
                        toParameter.Set(fromParameter.AsString());
                        return;

                    case StorageType.None:
                        return;

                    // ElementId and None values are left unchanged; only doubles, integers and
                    // strings are copied.
                    case StorageType.ElementId:
                        return;
                }
            }
            // Reached only for mixed definition kinds, since both matching branches return on
            // their own.
            throw new GaltenixException(string.Format("Copying values between attributes of different types is not supported: FromAttribute: '{0}'  ToAttribute: '{1}'", fromAttributeDefinition.GetType(), toAttributeDefinition.GetType()));
        }

        /// <summary>
        /// Returns element types in the given categories, plus materials when the materials
        /// category is requested.
        /// </summary>
        public static IEnumerable<Element> GetElementTypes(Document doc, IEnumerable<Category> categories) {
            
            categories = categories.EnumeratedAndVerified("categories");

            LogicalOrFilter orFilter = new LogicalOrFilter(
                categories.Select(category => new ElementCategoryFilter(category.Id))
                .OfType<ElementFilter>()
                .DefaultIfEmpty(new ElementIsElementTypeFilter())
                .ToList()
                );
            FilteredElementCollector collector = new FilteredElementCollector(doc).WhereElementIsElementType().WherePasses(orFilter);
            // Types without a category are dropped.
            var elements = collector.Where(x => x.Category != null).ToList();
            
            Category materialCategory = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Materials);
            // Materials are not element types, so the type collector above never returns them;
            // they are gathered with a separate category collector and added to the list.
            if (categories.Any(c => c.Id == materialCategory.Id)) {
                collector = new FilteredElementCollector(doc).WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Materials));
                var materials = collector.ToElements();
                elements.AddRangeUnique(materials);
            }
            return elements;
        }
        /// <summary>
        /// Initializes and prepares a Revit automatic transaction that is exception safe and should be run in a "using" expression. Automatically performs a rollback if there was no commit or if an exception was thrown.
        /// </summary>
        /// <returns>An automatic rollback transaction.</returns>
        internal static RevitTransaction InitializeAutoTransaction(Document doc, string transactionName = null) {
            // InitializeTransaction runs its document checks first, so an unsuitable document
            // throws before any RevitTransaction is built.
            return new RevitTransaction(doc, InitializeTransaction(doc, transactionName));
        }

        /// <summary>
        /// Initializes a transaction and implements some checks to make sure that the document is suited for Galtenix operations.
        /// </summary>
        public static Transaction InitializeTransaction(Document doc, string transactionName = null) {
            // doc.AcceptPendingModifications == You can not call AcceptPendingModifications when document is in a transaction or in edit mode
            // READ-ONLY STATE SPECIFIC FOR SERVER (REVIT VIEWER) Document.AutoModificationVetoed - This property is true if auto modification is vetoed in the document. Currently this is the accept pending modifications operation.
            // READ-ONLY STATE SPECIFIC FOR SERVER (REVIT VIEWER) Document.Loading - This property is true if the Document is being loaded.Typically this is a result of being told that AutoModificationVetoed is True.
            // READ-ONLY STATE SPECIFIC FOR SERVER (REVIT VIEWER) Application.IsModificationAllowed(document) - Application.IsModificationAllowed(document).

            var isinvaliddoc = false;
            // Returns a new, not yet started transaction when the document is a writable project
            // document that is not linked. Family, linked or read-only documents throw a
            // GaltenixException instead.
            var isreadonly = false;
            try {
                isreadonly = doc.IsReadOnly;
                isinvaliddoc = doc.IsFamilyDocument || doc.IsLinked;
                if(!isinvaliddoc && !isreadonly) {
                    // A blank or whitespace name creates an unnamed transaction.
                    var t = string.IsNullOrWhiteSpace(transactionName) ? new Transaction(doc) : new Transaction(doc, transactionName);
                    return t;
                }
            } catch(ArgumentException) {
                // Revit's ArgumentException while reading document state is treated as an
                // unsuitable document, and InvalidOperationException as a read-only state.
                isinvaliddoc = true;
            } catch(InvalidOperationException) {
                isreadonly = true;
            }

            // The document-kind check wins over the read-only check. A name such as Sync is quoted
            // into the message as: The operation "Sync" cannot be executed.
            if(isinvaliddoc) {
                var message = string.Format("The operation{0} cannot be executed in the current document. Please switch focus to the main project document.",
                    !string.IsNullOrWhiteSpace(transactionName) ? string.Format(" \"{0}\"", transactionName) : string.Empty);
                throw new GaltenixException(message);
            }
            if(isreadonly) {
                var message = string.Format(
                    "The operation{0} cannot be executed at this moment. The model is temporary in a read-only state. Please try to repeat the operation later.",
                    !string.IsNullOrWhiteSpace(transactionName) ? string.Format(" \"{0}\"", transactionName) : string.Empty);

                throw new GaltenixException(message);
            }
            return null;
        }

        /// <summary>
        /// Commits a transaction but includes checks that the document is still writable.
        /// </summary>
        public static TransactionStatus CommitWithChecks(this Transaction transaction, Document doc) {
            // Commits only while the document is writable, returning Revit's commit status. A
            // read-only document, or Revit's InvalidOperationException from the check or the
            // commit, ends in the same GaltenixException.
            try {
                if(!doc.IsReadOnly) {
                    return transaction.Commit();
                }
            } catch(InvalidOperationException) { }
            throw new GaltenixException("Unable to finalize the operation in the Revit model. The model is temporary in a read-only state.\n\nPlease try to repeat the operation later.");
        }

        /// <summary>
        /// Throws for read-only, family or linked documents before looking the id up. Returns true
        /// only when an existing, valid element was deleted; the deletion needs an open
        /// transaction.
        /// </summary>
        public static bool DeleteIfExists(this Document doc, ElementId id) {
            if(doc.IsReadOnly || doc.IsFamilyDocument || doc.IsLinked) {
                throw new GaltenixException(string.Format("The operation cannot be executed in the current document. Please switch focus to the project document and make sure that it is not in a read-only state."));
            }
            var element = doc.GetElement(id);
            if(element != null && element.IsValidObject) {
                try {
                    doc.Delete(id);
                    return true;
                } catch(ArgumentException) {
                    // Revit rejecting the deletion with ArgumentException is reported as false
                    // rather than thrown.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Ids are resolved lazily, so the selection is read now but elements are looked up each
        /// time the result is enumerated.
        /// </summary>
        public static IEnumerable<object> GetSelectedObjects(UIDocument uidoc) {
            ICollection<ElementId> selection = uidoc.Selection.GetElementIds();
            return selection.Select(id => uidoc.Document.GetElement(id));
        }

        /// <summary>
        /// Looks the parameter up with Revit's get_Parameter overload that takes a string.
        /// </summary>
        public static Parameter GetParameter(Element element, string stingId) {
            
            return element.get_Parameter(stingId);
        }

        /// <summary>
        /// Collects rooms, spaces or areas by selection mode, with the filter chosen from T.
        /// Returns null for any other SpatialElement type, for a null selection in AllSelected
        /// mode, or when the active view has no level.
        /// </summary>
        internal static IList<T> GetRevitElements<T>(RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection) where T : SpatialElement {
            IList<T> rooms=null;

            ElementFilter filter;

            // Exact type comparison, so only Room, Space and Area get a filter.
            if (typeof(T) == typeof(Room)) {
                filter = new RoomFilter();
            } else if (typeof(T) == typeof(Space)) {
                filter = new SpaceFilter();
            } else if (typeof(T) == typeof(Area)) {
                filter = new AreaFilter();
            } else {
                return null;
            }
            
            switch(selectionType) {
                case RevitObjectFilterType.AllInSchedule:
                    // Includes every element of the kind, unplaced ones too.
                    rooms = new FilteredElementCollector(data.Document).WherePasses(filter).ToElements().Cast<T>().ToList();
                    break;
                case RevitObjectFilterType.AllPlaced:
                    // Placed means the element has a Location; unplaced rooms, spaces and areas
                    // have none.
                    rooms = new FilteredElementCollector(data.Document).WherePasses(filter).ToElements().Where(e => e.Location != null).Cast<T>().ToList();
                    break;
                case RevitObjectFilterType.AllInCurrentLevel:
                    View currentView = data.Document.ActiveView;
                    // The level comes from the active view; with no active view or no associated
                    // level, rooms stays null and null is returned.
                    Level level = currentView?.GenLevel;
                    if(level != null) {
                        var elementLevelFilter = new ElementLevelFilter(level.Id);
                        var andFilter = new LogicalAndFilter(elementLevelFilter, filter);
                        // The collector is scoped to the active view as well as filtered by level,
                        // so only elements visible there qualify.
                        var currentLevelCollector = new FilteredElementCollector(data.Document, currentView.Id);
                        rooms = currentLevelCollector.WherePasses(andFilter).ToElements().Cast<T>().ToList();
                    }
                    break;
                case RevitObjectFilterType.AllSelected:
                    if (selection == null) return null;
                    // Selected elements of other kinds are dropped by OfType, so a selection with
                    // no matches gives an empty list, not null.
                    rooms = selection.GetElementIds().Select(id => data.Document.GetElement(id)).OfType<T>().ToList();
                    break;
                default:
                    // Thrown as System.ApplicationException through the alias, for enum values
                    // with no case above.
                    throw new ApplicationException("SelectedRevitRoomFilter has invalid index elementValue: " + selectionType);
            }
            return rooms;
        }

        public static UnitSystem ToUnitSystem(DisplayUnit unitType) {
            switch(unitType) {
                case DisplayUnit.METRIC:
                    return UnitSystem.Metric;
                case DisplayUnit.IMPERIAL:
                // Every value other than METRIC, including IMPERIAL, maps to Imperial.
                default:
                    return UnitSystem.Imperial;
            }
        }

        /// <summary>
        /// Matches on the exact English message text, so the same error reported with other wording
        /// returns false.
        /// </summary>
        public static bool IsViewerModeError(Exception error) {
            return (error.Message == "Saving is not allowed in the current application mode.");
        }
    }
}
