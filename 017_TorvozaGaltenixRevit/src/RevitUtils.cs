/*
 * Connects galteNix attribute definitions to a Revit document: reads and writes their values,
 * creates and binds shared parameters, finds the family instances inside a room or space, and
 * opens and commits transactions. Missing shared parameters are added to the application's shared
 * parameter file after the user confirms a dialog, then bound to a category as instance or type
 * parameters. Values go through a custom attribute definition or a Revit parameter, and area,
 * length and volume are multiplied by ProjectUnitConversions factors on read and divided by them
 * on write. Family instances are matched by a bounding-box and category filter, phase status,
 * design option and point containment with an optional tolerance. The transaction helpers throw
 * GaltenixException for family or read-only documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Classes;
using System.Globalization;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Addins.Classes;
using System.IO;
using Autodesk.Revit.UI.Events;

namespace Torvoza.Galtenix.Revit
{
    public static partial class RevitUtils
    {
        /// <summary>
        /// Returns the phase set on the active view through its VIEW_PHASE parameter. It returns
        /// null when there is no active view or the view lacks that parameter, and also when the
        /// stored id resolves to something other than a Phase, because the as-cast gives null
        /// there.
        /// </summary>
        public static Phase GetCurrentPhase(Document doc)
        {
            View currView = doc.ActiveView;
            if (currView == null)
                return null;

            Parameter viewPhaseParameter = currView.get_Parameter(BuiltInParameter.VIEW_PHASE);
            if (viewPhaseParameter == null)
                return null;

            Phase phase = doc.GetElement(viewPhaseParameter.AsElementId()) as Phase;
            return phase;
        }

        /// <summary>
        /// Pairs a view's id with its name, both captured once in the constructor; the private
        /// setters keep the pair fixed afterwards.
        /// </summary>
        internal class ViewInfo
        {
            public ViewInfo(ElementId viewId, string viewName)
            {
                ViewId = viewId;
                ViewName = viewName;
            }

            public ElementId ViewId { get; private set; }
            public string ViewName { get; private set; }
            public Type ViewType { get; private set; }
        }

        /// <summary>
        /// Wraps every element the View class filter returns in a ViewInfo, in collector order. A
        /// document with no views gives an empty list, never null.
        /// </summary>
        internal static List<ViewInfo> GetViewInfos(Document doc)
        {
            List<ViewInfo> res = new List<ViewInfo>();

            FilteredElementCollector views = new FilteredElementCollector(doc).OfClass(typeof(View));
            views.ToElements().ForEach(view =>
            {
                res.Add(new ViewInfo(view.Id, view.Name));
            });

            return res;
        }

        /// <summary>
        /// Walks the groups in order and returns the first definition whose name matches exactly,
        /// using case-sensitive ordinal string equality. It returns null when no group holds the
        /// name. When two groups share a name, the earlier group wins.
        /// </summary>
        private static Definition GetSharedParameterDefinitionFromGroup(IEnumerable<DefinitionGroup> defGroups, string name)
        {
            return defGroups.SelectMany(definitionGroup => definitionGroup.Definitions.Where(def => def.Name == name)).FirstOrDefault();
        }

        /// <summary>
        /// Returns the groups of the application's shared parameter file. When no file is
        /// configured, an empty RoomScheduleSharedParameters.txt in the user's application data
        /// folder is assigned to the application first, so later calls reuse that same file.
        /// </summary>
        private static DefinitionGroups OpenSharedParameterDefinitionGroups(Autodesk.Revit.ApplicationServices.Application app)
        {
            if (String.IsNullOrEmpty(app.SharedParametersFilename))
            {
                string apppath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // The path is joined with a literal backslash, so the result is a Windows path.
                string path = apppath + @"\RoomScheduleSharedParameters.txt";
                // An existing file is reused as it stands. Only a missing one is created, and its
                // stream is closed at once so that Revit can open the file next.
                if (File.Exists(path) == false)
                {
                    FileStream file = File.Create(path);
                    file.Close();
                }

                app.SharedParametersFilename = path;
            }

            DefinitionFile defFile;
            try
            {
                // Any exception while opening is replaced by a GaltenixException, so callers see
                // one exception type. The original exception is not attached to the new one.
                defFile = app.OpenSharedParameterFile();
            }
            catch (Exception)
            {
                throw new GaltenixException(string.Format("Failed to create shared parameter. " + 
                    "\r\n    This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. " +
                    "\r\n    Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself."));
            }
            // A null result, as opposed to a thrown exception, gets its own message pointing to
            // the Revit menu.
            if (defFile == null)
                throw new GaltenixException(string.Format("Failed to open shared parameter file. " +
                    "\r\n    Please make sure the shared parameter file exists or create a new. " +
                    "\r\n    (Manage->Shared Parameters from Revit menu)"));

            // A new or empty file gets a "galtenix" group, so later lookups always have at least one
            // group to search.
            if (defFile.Groups.IsEmpty)
                defFile.Groups.Create("galtenix");

            // The groups belong to the DefinitionFile opened in this call; each call opens the
            // file again.
            return defFile.Groups;
        }
        /// <summary>
        /// Name and Revit parameter type of one shared parameter to create or bind. As a struct,
        /// each copy handed to the helpers below is independent.
        /// </summary>
        public struct SharedParameterInfo
        {
            public string name;
            public ParameterType type;
        }

        /// <summary>
        /// Missing definitions are added to the shared parameter file only. Binding them to
        /// categories is a separate step. Nothing is written unless the user confirms the dialog,
        /// and Cancel throws GaltenixException.
        /// </summary>
        private static void EnsureSharedParametersIsCreated(IEnumerable<SharedParameterInfo> elements, Document doc)
        {
            // A Revit InvalidOperationException raised anywhere in the lookup, the dialog or the
            // creation is rethrown as a GaltenixException with a fixed message.
            try
            {
                DefinitionGroups definitionGroups = OpenSharedParameterDefinitionGroups(doc.Application);
                // Only names absent from every group are collected. A name that already exists
                // with a different parameter type counts as present and is neither reported nor
                // changed.
                List<SharedParameterInfo> spnames = new List<SharedParameterInfo>();
                foreach (SharedParameterInfo attribute in elements)
                {
                    string name = attribute.name;
                    Definition definition = GetSharedParameterDefinitionFromGroup(definitionGroups, name);
                    if (definition == null)
                        spnames.Add(attribute);
                }

                // When nothing is missing, no dialog appears and the file is not written.
                if (spnames.Count > 0)
                {
                    //create missing parameters
                    TaskDialog td = new TaskDialog("Creating shared paramters");
                    td.MainInstruction = "To complete this operation we need to create some new shared parameters.";
                    // The expanded section lists the missing names, one per line, in input order.
                    td.ExpandedContent = string.Join("\n",
                        spnames.Select(e => e.name).ToArray());
                    td.CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel;

                    // MainContent starts empty, so these two appends make up the whole body text.
                    td.MainContent += "If you want to control the Global ID on these parameters, abort this operation and create the parameters yourself.\n";
                    td.MainContent += "Parameters that will be created in the galtenix shared parameters group:";

                    TaskDialogResult res = td.Show();
                    // Any result other than Cancel goes on to create every listed definition.
                    if (res == TaskDialogResult.Cancel)
                        throw new GaltenixException("Operation was aborted");
                    foreach (RevitUtils.SharedParameterInfo df in spnames)
                    {
                        // The groups are reopened for every parameter and the "galtenix" group is
                        // looked up by name, or created if it is absent.
                        definitionGroups = RevitUtils.OpenSharedParameterDefinitionGroups(doc.Application);
                        DefinitionGroup paramGroup = definitionGroups.FirstOrDefault(g => g.Name == "galtenix") ?? definitionGroups.Create("galtenix");
                        // The third argument makes the parameter visible. A null result throws and
                        // stops the loop, so names handled earlier stay created and later names
                        // are not attempted.
                        var paramDef = paramGroup.Definitions.Create(df.name, df.type, true);
                        if (paramDef == null)
                            throw new GaltenixException(string.Format("Failed to create the shared parameter: \"{0}\" of type \"{1}\". Please create the parameter manually and then add it to the current galteNix configuration.",
                                df.name, df.type));
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                throw new GaltenixException(string.Format("Failed to create shared parameter. This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself."));
            }
        }

        /// <summary>
        /// Creates and binds instance parameters for one category. Names already among the
        /// category's instance parameter definitions are dropped first. They are not created, not
        /// rebound and not returned. For example, with inputs A and B where A is already bound,
        /// only B is created, bound and returned.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> CreateInstanceSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc)
        {

            IList<Definition> existingparameters = GetInstanceParameterDefinitions(new[] { category }, doc);

            var elementsToCreate = elements.Where(p => existingparameters.All(e => e.Name != p.name)).ToArray();
            // This must run before binding, because BindInstanceSharedParameters looks every name
            // up in the shared parameter file.
            EnsureSharedParametersIsCreated(elementsToCreate, doc);

            return BindInstanceSharedParameters(elementsToCreate, category, doc);
        }

        /// <summary>
        /// Binds each named shared parameter to the category and returns one writable
        /// RevitExternalAttributeDefinition per input, in input order. Changing parameter bindings
        /// modifies the document, so the caller needs an open transaction.
        /// </summary>
        internal static IEnumerable<RevitExternalAttributeDefinition> BindInstanceSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc)
        {
            var parametersAdded = new List<RevitExternalAttributeDefinition>();

            foreach (SharedParameterInfo attribute in elements)
            {
                string name = attribute.name;

                // The file is reopened for each name, so definitions created earlier in the same
                // call are found.
                DefinitionGroups definitionGroups = OpenSharedParameterDefinitionGroups(doc.Application);

                Definition definition = GetSharedParameterDefinitionFromGroup(definitionGroups, name);

                BindingMap map = doc.ParameterBindings;

                // The as-cast accepts instance and type bindings alike, because both are element
                // bindings. An existing type binding therefore gets the category added and stays a
                // type binding, while no binding at all gives null.
                ElementBinding binding = map[definition] as ElementBinding;


                // With no binding, a new instance binding covering only this category is inserted.
                if (binding == null)
                {
                    CategorySet set = doc.Application.Create.NewCategorySet();
                    set.Insert(category);

                    InstanceBinding instanceBinding = doc.Application.Create.NewInstanceBinding(set);

                    doc.ParameterBindings.Insert(definition, instanceBinding);
                }
                else
                {
                    CategorySet typeCategories = binding.Categories;
                    // A category already in the set leaves the binding alone. Otherwise the
                    // category is added to the binding's own set and ReInsert writes the changed
                    // binding back, so the categories bound before are kept.
                    if (!typeCategories.Contains(category))
                    {
                        typeCategories.Insert(category);
                        doc.ParameterBindings.ReInsert(definition, binding);
                    }
                }

                // The definition is wrapped as writable whether the binding was new, extended or
                // unchanged.
                var attrdefinition = new RevitExternalAttributeDefinition(definition) { IsReadOnly = false };

                parametersAdded.Add(attrdefinition);
            }
            return parametersAdded;
        }

        /// <summary>
        /// Prepares type parameters for every configured element. Names not yet bound as type
        /// parameters anywhere are created in the shared parameter file. Each element without a
        /// definition then receives a writable RevitExternalAttributeDefinition, and when a
        /// category is given, each definition is bound to it as a type parameter. Elements mapped
        /// to a built-in parameter or to an AbstractCustomAttributeDefinition are left untouched.
        /// </summary>
        public static void CreateTypeSharedParameter(AttributeConfiguration config, Category category, RevitExternalArticleAttributeManager manager, Document doc)
        {
            // allExistingParameters is what GetTypeParameterDefinitions returns for a null
            // category list. Names found there are not created again.
            var allExistingParameters = GetTypeParameterDefinitions(null, doc);
            // With no category this list is empty, so the name lookup below falls back to
            // allExistingParameters.
            var exisitionParametersInCategory = category == null ? new List<Definition>() : GetTypeParameterDefinitions(new[] { category }, doc);
            // Example: Width has no definition and no type parameter, Depth has no definition but
            // is already a type parameter, and Code already has a definition. Only Width is sent
            // to the shared parameter file.
            var elementsToCreate = config.Elements.Where(e => (e.ExternalAttributeDefinition == null && allExistingParameters.All(ex => ex.Name != e.Name))).ToArray();
            var elementsInfo = new List<SharedParameterInfo>();
            foreach (var el in elementsToCreate)
            {
                var paramType = el.GetRevitParameterType();
                elementsInfo.Add(new SharedParameterInfo()
                {
                    name = el.Name,
                    type = paramType
                });
            }

            EnsureSharedParametersIsCreated(elementsInfo, doc);

            foreach (var el in config.Elements)
            {
                if (el.ExternalAttributeDefinition != null)
                {
                    var revitexdef = el.ExternalAttributeDefinition as RevitExternalAttributeDefinition;
                    // && binds tighter than ||. An element is skipped when its definition is a
                    // Revit one on a built-in parameter, or when it is an
                    // AbstractCustomAttributeDefinition. Any other existing definition is still
                    // resolved and bound below.
                    if (revitexdef != null && revitexdef.BuiltInParameter != BuiltInParameter.INVALID
                      || el.ExternalAttributeDefinition is AbstractCustomAttributeDefinition) continue;
                }
                // A definition already bound to this category wins over one bound elsewhere with
                // the same name. The shared parameter file is read only when neither exists, which
                // is the case for the names just created.
                Definition definition = exisitionParametersInCategory.FirstOrDefault(d => d.Name == el.Name) ?? allExistingParameters.FirstOrDefault(d => d.Name == el.Name);
                if (definition == null)
                {
                    DefinitionGroups definitionGroups = OpenSharedParameterDefinitionGroups(doc.Application);

                    definition = GetSharedParameterDefinitionFromGroup(definitionGroups, el.Name);
                }
                // An existing ExternalAttributeDefinition is kept as it is. Only empty ones are
                // filled, using the definition resolved above.
                if (el.ExternalAttributeDefinition == null)
                {
                    var exdef = new RevitExternalAttributeDefinition(definition) { IsReadOnly = false };
                    el.ExternalAttributeDefinition = exdef;
                }

                // Without a category, elements still receive definitions but nothing is bound.
                if (category != null)
                {
                    BindingMap map = doc.ParameterBindings;

                    // The as-cast gives null both when the definition is unbound and when it is
                    // bound as an instance parameter. Both cases take the branch that inserts a
                    // new type binding.
                    TypeBinding binding = map[definition] as TypeBinding;


                    if (binding == null)
                    {
                        CategorySet set = doc.Application.Create.NewCategorySet();
                        // An Insert that returns false on a freshly made set is treated as a
                        // failure and throws ApplicationException.
                        if (!set.Insert(category))
                            throw new System.ApplicationException("Failed to inser category binding");
                        binding = doc.Application.Create.NewTypeBinding(set);

                        doc.ParameterBindings.Insert(definition, binding);
                    }
                    else
                    {
                        // As for instance bindings, the category is added to the existing set and
                        // ReInsert keeps the earlier categories bound.
                        CategorySet typeCategories = binding.Categories;
                        if (!typeCategories.Contains(category))
                        {
                            typeCategories.Insert(category);
                            doc.ParameterBindings.ReInsert(definition, binding);
                        }
                    }
                }
            }
        }

        public static IList<Definition> GetInstanceParameterDefinitions(IEnumerable<Category> categories, Document doc)
        {
            // InstanceBinding is the type argument, so the shared generic lookup works on instance
            // bindings.
            return GetParameterDefinitions<InstanceBinding>(categories, doc);
        }

        public static IList<Definition> GetTypeParameterDefinitions(IEnumerable<Category> categories, Document doc)
        {
            // TypeBinding is the type argument, so the same generic lookup works on type bindings.
            return GetParameterDefinitions<TypeBinding>(categories, doc);
        }

        public static void DebugElementInfo(Element element, Document doc)
        {
            foreach (Parameter parameter in element.Parameters)
            {
                var def = parameter.Definition as InternalDefinition;
                if (def != null && def.BuiltInParameter == BuiltInParameter.INVALID)
                {
                    bool isshared = parameter.IsShared;
                }
            }
        }

        /// <summary>
        /// Writes a value through the attribute definition. Custom definitions write it themselves.
        /// Any other definition is cast to RevitExternalAttributeDefinition, and the cast throws
        /// InvalidCastException for other types. The method returns false when the element lacks
        /// the parameter.
        /// </summary>
        public static bool SetElementValue(Element element, object value, IExternalAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                var exCusDef = (IExternalCustomAttributeDefinition)attributeDefinition;
                return exCusDef.SetValueTo(element, value);
            }
            else
            {
                var exRevitDef = ((RevitExternalAttributeDefinition)attributeDefinition);
                var parameter = exRevitDef.GetParameterFrom(element);
                if (parameter == null)
                    return false;
                return SetElementPropertyValue(element, parameter, value);
            }

        }

        /// <summary>
        /// Sets element parameter value
        /// </summary>
        private static bool SetElementPropertyValue(Element element, Parameter parameter, object value)
        {
            // res stays false for ElementId and None storage. Those parameters are never written,
            // and the call reports false.
            var res = false;
            // A fresh converter is created on each call and supplies the unit factors used below.
            ProjectUnitConversions converter = new ProjectUnitConversions();

            // A read-only parameter throws instead of returning false, so callers can tell it
            // apart from a missing parameter, which SetElementValue reports as false.
            if (parameter.IsReadOnly)
            {
                throw new GaltenixException(string.Format("Unable to set value to parameter {0} {1} for item {2}. Attribute is read only.", LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup), parameter.Definition.Name, element.Name));
            }

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    string sVal;
                    switch (parameter.Definition.ParameterType)
                    {
                        case ParameterType.Area: // Square metres
                            // Writing divides by the conversion factor and reading multiplies by
                            // it, so a value round-trips between Revit and galteNix units.
                            // Convert.ToDecimal throws on a non-numeric string.
                            value = Convert.ToDecimal(value) / converter.RevitToGaltenixAreaFactor;
                            res = parameter.Set(Convert.ToDouble(value));
                            break;
                        case ParameterType.Length: // Metres
                            value = Convert.ToDecimal(value) / converter.RevitToGaltenixLengthFactor;
                            res = parameter.Set(Convert.ToDouble(value));
                            break;
                        case ParameterType.Volume: // Cubic metres
                            value = Convert.ToDecimal(value) / converter.RevitToRenraVolumeFactor;
                            res = parameter.Set(Convert.ToDouble(value));
                            break;
                        case ParameterType.Number:
                        case ParameterType.HVACDensity: //Unit dependent, don't convert the values
                            res = parameter.Set(Convert.ToDouble(value));
                            break;
                        default:
                            // Other double types are written through SetValueString as display
                            // text. Null becomes "0". Decimals use the invariant culture, so 2.5m
                            // becomes "2.5" with a dot. Other values use Convert.ToString, which
                            // follows the current culture.
                            if (value == null)
                            {
                                sVal = "0";
                            }
                            else if (value is string)
                            {
                                sVal = (string)value;
                            }
                            else
                                if (value is decimal)
                                    sVal = ((decimal)value).ToString(CultureInfo.InvariantCulture);
                                else
                                    sVal = Convert.ToString(value);

                            res = parameter.SetValueString(sVal);
                            break;
                    }
                    break;
                case StorageType.Integer:
                    int iVal = 0;
                    // YesNo is stored as 0 or 1. The bool true and the exact strings TRUE, 1, Y,
                    // YES and X give 1, so the integer 1 also gives 1 through its text. Null,
                    // false, lower-case "yes" and anything else give 0, because the string match
                    // is case-sensitive.
                    if (parameter.Definition.ParameterType == ParameterType.YesNo)
                    {
                        if (value != null)
                        {
                            if (value is bool && ((bool)value) == true)
                                iVal = 1;
                            else
                            if (new[] { "TRUE", "1", "Y", "YES", "X" }.Contains(value.ToString()))
                                iVal = 1;
                        }
                        res = parameter.Set(iVal);
                    }
                    else
                    if (parameter.Definition.ParameterType == ParameterType.Integer || parameter.Definition.ParameterType == ParameterType.Number)
                    {
                        // Null gives 0. A double is rounded to the nearest integer with ties to
                        // even, so 2.5 gives 2. A non-numeric string throws FormatException.
                        iVal = Convert.ToInt32(value);

                        res = parameter.Set(iVal);
                    }
                    else
                    {
                        // Other integer types are set through their display string.
                        sVal = Convert.ToString(value);
                        res = parameter.SetValueString(sVal);
                    }
                    break;
                case StorageType.String:
                    // Null is written as an empty string rather than passed through.
                    string str = value == null ? "" : Convert.ToString(value);
                    res = parameter.Set(str);
                    break;
                case StorageType.ElementId:
                    break;
                case StorageType.None:
                    break;
            }
            return res;
        }

        /// <summary>
        /// Returns an empty string when no key definition is given. Otherwise the key value goes
        /// through Convert.ToString, which also turns a null value into an empty string.
        /// </summary>
        public static string GetElementKeyValueAsString(Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition)
        {
            string keyvalue;
            if (attributeKeyDefinition == null)
            {
                keyvalue = "";
            }
            else
            {
                keyvalue = Convert.ToString(GetElementKeyValue(document, revitItem, attributeKeyDefinition));
            }

            return keyvalue;
        }

        /// <summary>
        /// Reads the value and removes a leading "ID: " from string results, so "ID: 42" becomes
        /// "42". Non-string values and strings without that exact prefix, including a lower-case
        /// one, pass through unchanged.
        /// </summary>
        public static object GetElementKeyValue(Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition)
        {
            object keyvalue = GetElementValue(document, revitItem, attributeKeyDefinition);
            if (keyvalue is string && ((string)keyvalue).StartsWith("ID: "))
            {
                keyvalue = ((string)keyvalue).Substring("ID: ".Length);
            }
            return keyvalue;
        }
        
        /// <summary>
        /// Returns the value galteNix works with. Custom definitions supply it themselves. Revit
        /// parameters are converted by GetElementPropertyValue, with unit scaling and name lookup.
        /// The result is null when the element has no such parameter.
        /// </summary>
        public static object GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition)
        {
            object value;
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                var externalCustomItemDefinition = (IExternalCustomAttributeDefinition)attributeDefinition;

                value = externalCustomItemDefinition.GetValueFrom(revitItem);
            }
            else
            {
                var parameterDef = ((RevitExternalAttributeDefinition)attributeDefinition);
                var parameter = parameterDef.GetParameterFrom(revitItem);
                if (parameter == null)
                    return null;
                value = GetElementPropertyValue(document, parameter);
            }

            return value;
        }

        /// <summary>
        /// Unlike GetElementValue, this returns the raw stored value with no unit scaling or name
        /// lookup: a double, an ElementId, an int or a string, depending on storage. It returns
        /// null for a missing parameter or None storage.
        /// </summary>
        public static object GetElementStoredValue(Element revitItem, IExternalAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                var externalCustomItemDefinition = (IExternalCustomAttributeDefinition)attributeDefinition;
                return externalCustomItemDefinition.GetValueFrom(revitItem);
            }
            else
            {
                var parameterDef = ((RevitExternalAttributeDefinition)attributeDefinition);
                var parameter = parameterDef.GetParameterFrom(revitItem);
                if (parameter != null)
                {
                    switch (parameter.StorageType)
                    {
                        case StorageType.Double:
                            double dbl = parameter.AsDouble();
                            return dbl;
                        case StorageType.ElementId:
                            return parameter.AsElementId();
                        case StorageType.Integer:
                            return parameter.AsInteger();
                        case StorageType.String:
                            return parameter.AsString();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A custom definition counts as present on every element. For Revit definitions, the
        /// parameter lookup on this element decides.
        /// </summary>
        public static bool ElementHasParam(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                return true;
            }

            var parameterDef = ((RevitExternalAttributeDefinition)attributeDefinition);
            var parameter = parameterDef.GetParameterFrom(revitItem);
            return parameter != null;
        }

        /// <summary>
        /// Gets element parameter value
        /// </summary>
        private static object GetElementPropertyValue(Document document, Parameter parameter)
        {
            // Converts a parameter into a galteNix value. Area, length and volume doubles are
            // multiplied by the factors that SetElementPropertyValue divides by. Number and
            // HVACDensity come back as raw doubles, and other doubles are parsed from their
            // display text. ElementIds become the referenced element's name, and YesNo becomes a
            // bool.
            object value;
            var converter = new ProjectUnitConversions();
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    double dbl = parameter.AsDouble();
                    switch (parameter.Definition.ParameterType)
                    {
                        case ParameterType.Area: // Square meters
                            // The double is cast to decimal before scaling, so these three cases
                            // return a decimal while Number returns a double.
                            value = ((decimal)dbl) * converter.RevitToGaltenixAreaFactor;
                            break;
                        case ParameterType.Length: // Meters
                            value = ((decimal)dbl) * converter.RevitToGaltenixLengthFactor;
                            break;
                        case ParameterType.Volume: // Cubic meters
                            value = ((decimal)dbl) * converter.RevitToRenraVolumeFactor;
                            break;
                        case ParameterType.Number:
                        case ParameterType.HVACDensity: //Unit dependent, don't convert the values
                            value = dbl;
                            break;
                        default:
                            // The display text is parsed first with the current culture. If that
                            // fails, its first whitespace-separated word is parsed in the
                            // invariant culture with any number style, so "12.5 m²" gives 12.5. If
                            // both fail the text itself is returned, and null display text stays
                            // null.
                            string str = parameter.AsValueString();
                            value = str;
                            decimal val;
                            if (!decimal.TryParse(str, out val))
	                        {
		                        string[] words = (str ?? "").Split();
                                if (words.Length > 0 && decimal.TryParse(words[0], NumberStyles.Any, CultureInfo.InvariantCulture, out val))
		                        {
    			                    value = val;
		                        }
	                        }
                            else
                            {
                                value = val;
                            }
                            break;
                    }
                    break;
                case StorageType.ElementId:
                    // An id that resolves gives the element's name. An id with no element gives
                    // its integer as text, for example "-1" for InvalidElementId.
                    var elemId = parameter.AsElementId();
                    var elem = document.GetElement(elemId);
                    if (elem != null)
                        value = elem.Name;
                    else
                        value = elemId.IntegerValue.ToString();
                    break;
                case StorageType.Integer:
                    // YesNo reads 0 as false and any other integer as true, the reverse of the 0
                    // or 1 written by SetElementPropertyValue.
                    if (parameter.Definition.ParameterType == ParameterType.YesNo)
                    {
                        if (parameter.AsInteger() == 0)
                            value = false;
                        else
                            value = true;
                    }
                    else
                    if (parameter.Definition.ParameterType == ParameterType.Integer || parameter.Definition.ParameterType == ParameterType.Number)
                    {
                        value = parameter.AsInteger();
                    }
                    else
                        value = parameter.AsValueString();
                    break;
                case StorageType.String:
                    value = parameter.AsString();
                    break;
                default:
                    // Storage types not handled above yield this fixed text instead of a value.
                    value = "Unexposed parameter";
                    break;
            }

            return value;
        }


        /// <summary>
        /// Copies one attribute between two elements, which may belong to different models. Custom
        /// definitions copy through GetValueFrom and SetValueTo, and the result of the set is
        /// ignored. Revit parameters must exist on both elements with the same storage type. The
        /// raw stored value is copied without unit scaling, and ElementId and other storage types
        /// throw ApplicationException.
        /// </summary>
        public static void CopyPropertyValues(Element fromElement, Element toElement, IExternalAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition is IExternalCustomAttributeDefinition)
            {
                var externalCustomItemDefinition = (IExternalCustomAttributeDefinition)attributeDefinition;

                var value = externalCustomItemDefinition.GetValueFrom(fromElement);
                externalCustomItemDefinition.SetValueTo(toElement, value);
            }
            else
            {
                var parameterDef = ((RevitExternalAttributeDefinition)attributeDefinition);

                Parameter fromParameter = parameterDef.GetParameterFrom(fromElement);
                Parameter toParameter = parameterDef.GetParameterFrom(toElement);

                if (fromParameter == null)
                    throw new GaltenixException(string.Format("Unable to get value from property '{0}' on '{1}'", parameterDef.Label, fromElement.Name));
                if (toParameter == null)
                    throw new GaltenixException(string.Format("Unable to get value from property '{0}' on '{1}'", parameterDef.Label, toElement.Name));

                // The check runs before the switch, so Set never gets a value of the wrong kind.
                if (fromParameter.StorageType != toParameter.StorageType)
                    throw new GaltenixException(string.Format("Can not copy property value '{0}' because it has different storage types in the different models, '{1}' / '{2}'. Please correct this problem and try again.",
                        (parameterDef).Label,
                        fromParameter.StorageType, toParameter.StorageType));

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
                    default:
                        throw new System.ApplicationException(string.Format("Can not copy property '{1}' value of type '{0}'. Unhandled storage type.", fromParameter.StorageType, parameterDef.Label));
                }
            }
        }
        /// <summary>
        /// Searches the room's own document with an identity transform. Where the Try form would
        /// report failure, this returns an empty sequence instead.
        /// </summary>
        public static IEnumerable<FamilyInstance> FamilyInstances(this SpatialElement room, IEnumerable<Category> categories)
        {
            return FamilyInstancesInRoomGeometry(room, categories, room.Document, Autodesk.Revit.DB.Transform.Identity) ?? Enumerable.Empty<FamilyInstance>();
        }

        /// <summary>
        /// Searches another document. The transform maps that document's coordinates into the
        /// room's document, and the search uses its inverse to place the room's box there.
        /// </summary>
        public static IEnumerable<FamilyInstance> FamilyInstances(this SpatialElement room, IEnumerable<Category> categories, Document instancesDocument, Transform instancesDocumentTransform)
        {
            return FamilyInstancesInRoomGeometry(room, categories, instancesDocument, instancesDocumentTransform) ?? Enumerable.Empty<FamilyInstance>();
        }
        /// <summary>
        /// Returns false when the search cannot run: no bounding box, an empty outline, or no phase
        /// with the same name in the other document. A search that runs but matches nothing still
        /// returns true with an empty sequence.
        /// </summary>
        public static bool TryGetFamilyInstances(this SpatialElement room, IEnumerable<Category> categories, out IEnumerable<FamilyInstance> instancesInRoom)
        {
            instancesInRoom = FamilyInstancesInRoomGeometry(room, categories, room.Document, Transform.Identity);
            return instancesInRoom != null;
        }
        public static bool TryGetFamilyInstances(this SpatialElement room, IEnumerable<Category> categories, Document instancesDocument, Transform instancesDocumentTransform, out IEnumerable<FamilyInstance> instancesInRoom)
        {
            instancesInRoom = FamilyInstancesInRoomGeometry(room, categories, instancesDocument, instancesDocumentTransform);
            return instancesInRoom != null;
        }

        /// <summary>
        /// Narrows candidates step by step: category and bounding-box filter, then phase status,
        /// then design option, then BelongsToSpatialElement. The room's box is moved into the
        /// instances document for the filter, and instance points are moved back into the room's
        /// document for the containment tests.
        /// </summary>
        private static IEnumerable<FamilyInstance> FamilyInstancesInRoomGeometry(this SpatialElement element, IEnumerable<Category> categories, Document instancesDocument, Transform instancesDocumentTransform)
        {
            if (element.get_BoundingBox(null) == null)
                return null;
            // epsilon starts at 0, which turns the edge test off. The preference is parsed with
            // en-US number rules, so "0.25" gives 0.25 in any user locale. A failed parse leaves
            // epsilon at 0, because TryParse writes 0 on failure.
            double epsilon = 0;
            string boundaryTolerance = Torvoza.Galtenix.Classes.Item.CSProject.CurrentInstance.GetPreferenceValue("revit-boundary-tolerance");
            if (boundaryTolerance != null)
            {
                if (double.TryParse(boundaryTolerance, NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-us"), out epsilon ))
                {

                }
            }

            if (element.get_BoundingBox(null) == null)
                return null;
            // m maps room-document coordinates into the instances document for the search box. n
            // maps instance points back for the containment tests.
            Transform m = instancesDocumentTransform.Inverse;
            Transform n = instancesDocumentTransform;
            XYZ min = m.OfPoint(element.get_BoundingBox(null).Min);
            XYZ max = m.OfPoint(element.get_BoundingBox(null).Max);
            Outline outline = new Outline(min, max);
            // A transform with rotation or reflection can leave a corner coordinate of min above
            // max. The corners are sorted per axis, so min (5,0,0) and max (2,3,3) become (2,0,0)
            // and (5,3,3). An outline that is still empty ends the search with null.
            if (outline.IsEmpty)
            {
                outline = new Outline
                (
                    new XYZ(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y), Math.Min(min.Z, max.Z)),
                    new XYZ(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y), Math.Max(min.Z, max.Z))
                );
                if (outline.IsEmpty)
                {
                    return null;
                }
            }
            BoundingBoxIntersectsFilter outlineFilter = new BoundingBoxIntersectsFilter(outline);
            // Categories are combined with OR, and the result is combined with the box test using
            // AND, so an instance must be in a listed category and overlap the box.
            List<ElementFilter> filters = categories.Select(category => new ElementCategoryFilter(category.Id)).Cast<ElementFilter>().ToList<ElementFilter>();
            var categoryfilter = new LogicalOrFilter((IList<ElementFilter>)filters);
            var lf = new LogicalAndFilter(categoryfilter, (ElementFilter)outlineFilter);
            var intancesCollector = new FilteredElementCollector(instancesDocument);
            intancesCollector = intancesCollector.WherePasses(lf);
            // Only FamilyInstance elements are kept. Other elements of those categories that pass
            // the filter are dropped.
            var instances = intancesCollector.ToElements().OfType<FamilyInstance>().ToList();
            var instancesInElement = new List<FamilyInstance>();

            // The room's phase comes from ROOM_PHASE. For another document, the phase with the
            // same name there replaces it, and if no such phase exists the search returns null.
            // First expects the id to be among the room document's phases.
            ElementId phaseId = element.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
            if (!object.Equals(instancesDocument, element.Document))
            {
                Phase fromPhase = element.Document.Phases.Cast<Phase>().First(p => p.Id == phaseId);
                var phase = instancesDocument.Phases.Cast<Phase>().FirstOrDefault(p => p.Name == fromPhase.Name);
                if (phase == null)
                    return null;
                
                phaseId = phase.Id;
            }
            foreach (FamilyInstance familyInstance in instances)
            {
                var status = familyInstance.GetPhaseStatus(phaseId);
                // Only statuses strictly between None and Invalid pass, so this test depends on
                // the numeric order of the ElementOnPhaseStatus values.
                if (status > ElementOnPhaseStatus.None & status < ElementOnPhaseStatus.Invalid)
                {
                    // Instances outside any design option, or in a primary option, go on to the
                    // containment test. The if without braces governs the if that follows it.
                    if (familyInstance.DesignOption == null || familyInstance.DesignOption.IsPrimary)

                        if (BelongsToSpatialElement(element, n, epsilon, familyInstance))
                        {
                            instancesInElement.Add(familyInstance);
                        }
                }
            }

            return instancesInElement;
        }

        /// <summary>
        /// Decides membership in order. First the instance's own Room or Space property, then its
        /// location point (only for unhosted point-located instances), then the centre of its
        /// bounding box. Each point is mapped into the room's document, tested directly, and then
        /// at eight offsets when epsilon is positive.
        /// </summary>
        private static bool BelongsToSpatialElement(SpatialElement element, Transform toRoomDoc, double epsilon, FamilyInstance instance)
        {
            XYZ point = null;
            XYZ praktPoint = null;

            if (instance.Location is LocationPoint && instance.Host == null)
            {
                point = ((LocationPoint)instance.Location).Point;
            }

            var boundingBox = instance.get_BoundingBox(null);
            if (boundingBox != null)
            {
                // praktPoint is the centre of the bounding box, (Min + Max) / 2. Min (0,0,0) and
                // Max (2,4,6) give (1,2,3).
                praktPoint = boundingBox.Max.Add(boundingBox.Min).Divide(2);
            }

            if (element is Room)
            {
                var room = (Room)element;
                try
                {
                    // A non-null Room decides the answer outright. A different room returns false
                    // without any point test.
                    if (instance.Room != null)
                        return instance.Room.Id == room.Id;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    // this happens when it is the wrong phase being checked, so the property Room doesn't exist (convoluted API makes this a pain)
                }


                // Only unhosted instances with a LocationPoint reach this test; the others go on
                // to the box centre.
                if (point != null)
                {
                    if (room.IsPointInRoom(toRoomDoc.OfPoint(point)))
                        return true;

                    if (epsilon > 0 && point != null)
                    {
                        if (TestForItemOnWallEdge(toRoomDoc.OfPoint(point), room, epsilon))
                            return true;
                    }
                }

                // The box-centre test also covers hosted instances and those located by a curve.
                if (praktPoint != null)
                {
                    if (room.IsPointInRoom(toRoomDoc.OfPoint(praktPoint)))
                        return true;

                    if (epsilon > 0 && praktPoint != null)
                    {
                        if (TestForItemOnWallEdge(toRoomDoc.OfPoint(praktPoint), room, epsilon))
                            return true;
                    }
                }

            }
            else
            if (element is Space)
            {
                var room = (Space)element;
                try
                {
                    // Unlike the room branch, a differing Space does not end the test. The point
                    // checks still run.
                    if (instance.Space != null)
                        if (instance.Space.Id == room.Id)
                            return true;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    // this happens when it is the wrong phase being checked, so the property Space doesn't exist (convoluted API makes this a pain)
                }

                if (point != null)
                {
                    if (room.IsPointInSpace(toRoomDoc.OfPoint(point)))
                        return true;

                    if (epsilon > 0 && point != null)
                    {
                        if (TestForItemOnWallEdge(toRoomDoc.OfPoint(point), room, epsilon))
                            return true;
                    }
                }

                if (praktPoint != null)
                {
                    if (room.IsPointInSpace(toRoomDoc.OfPoint(praktPoint)))
                        return true;

                    if (epsilon > 0 && praktPoint != null)
                    {
                        if (TestForItemOnWallEdge(toRoomDoc.OfPoint(praktPoint), room, epsilon))
                            return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Finds an instance's room. It tries the Room property first, then the room in each phase
        /// of the instance's document in phase order, then point containment of its location point.
        /// Exceptions from the property reads are swallowed so the next step can run. It returns
        /// null when the instance has no location point and the earlier steps found nothing.
        /// </summary>
        public static Room DetermineRoom(this FamilyInstance instance, IRevitCommandData data)                                       
        {
            try
            {
                if (instance.Room != null)
                    return instance.Room;
            }
            catch
            {
                
            }

            foreach (Phase ph in instance.Document.Phases)
            {
                try
                {
                    Room e = instance.get_Room(ph);
                    if (e != null)
                        return e;
                }
                catch
                {
                }
            }

            LocationPoint location = instance.Location as LocationPoint;
            if (location == null)
                return null;
            // AllInSchedule collects every room in data.Document, placed or not, and needs no
            // selection. data.Document need not be the instance's document.
            IList<Room> rooms = RevitUtils.GetRevitElements<Room>
                (Torvoza.Galtenix.Revit.ViewModel.SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data, null);
            
            //First try to locate a room in the primary design option that contains the location point of the instance
            foreach (var e in rooms)
            {
                // A room outside any design option has no DesignOption and fails here. Such rooms
                // are found by the next loop.
                if (e != null && e.DesignOption != null && e.DesignOption.IsPrimary && e.IsPointInRoom(location.Point))
                    return e;
            }

            //If no room is located in the above search, try with design options
            foreach (var e in rooms)
            {
                if (e != null && e.IsPointInRoom(location.Point))
                    return e;
            }

            return null;
        }

        /// <summary>
        /// Tests eight points around the given one in the XY plane with Z unchanged: four at
        /// distance epsilon along the axes and four at the diagonal corners. It returns true as
        /// soon as one lies in the room, so an item up to epsilon outside the boundary counts as
        /// inside. With epsilon 0.5 and point (10,10), it tries (10,10.5), (10,9.5), (10.5,10.5)
        /// and so on.
        /// </summary>
        private static bool TestForItemOnWallEdge(XYZ point, Room room, double epsilon)
        {
            var offsets = new List<Tuple<double, double>>
            {
                new Tuple<double, double>(0, epsilon),
                new Tuple<double, double>(0, -epsilon),
                new Tuple<double, double>(epsilon, epsilon),
                new Tuple<double, double>(epsilon, -epsilon),
                new Tuple<double, double>(-epsilon, epsilon),
                new Tuple<double, double>(-epsilon, -epsilon),
                new Tuple<double, double>(epsilon, 0),
                new Tuple<double, double>(-epsilon, 0)
            };

            return offsets.Select(x => new XYZ(point.X + x.Item1, point.Y + x.Item2, point.Z)).Any(room.IsPointInRoom);
        }

        /// <summary>
        /// Uses the same eight XY offsets and order as the room overload, tested with
        /// IsPointInSpace.
        /// </summary>
        private static bool TestForItemOnWallEdge(XYZ point, Space room, double epsilon)
        {
            var offsets = new List<Tuple<double, double>>
            {
                new Tuple<double, double>(0, epsilon),
                new Tuple<double, double>(0, -epsilon),
                new Tuple<double, double>(epsilon, epsilon),
                new Tuple<double, double>(epsilon, -epsilon),
                new Tuple<double, double>(-epsilon, epsilon),
                new Tuple<double, double>(-epsilon, -epsilon),
                new Tuple<double, double>(epsilon, 0),
                new Tuple<double, double>(-epsilon, 0)
            };

            return offsets.Select(x => new XYZ(point.X + x.Item1, point.Y + x.Item2, point.Z)).Any(room.IsPointInSpace);
        }

        /// <summary>
        /// Returns element types, not placed instances, belonging to any of the given categories,
        /// as a lazily cast sequence.
        /// </summary>
        public static IEnumerable<ElementType> GetElementTypes(Document doc, IEnumerable<Category> categories)
        {
            LogicalOrFilter unityFilter = new LogicalOrFilter(new List<ElementFilter>(categories.Select(category => new ElementCategoryFilter(category.Id))));

            var collector = new FilteredElementCollector(doc).WhereElementIsElementType().WherePasses(unityFilter);

            return collector.ToElements().Cast<ElementType>();
        }

        /// <summary>
        /// This returns an unstarted transaction, and only for a writable project document. A
        /// family document or read-only state throws GaltenixException. An ArgumentException from the
        /// checks is treated as a family document, and an InvalidOperationException as read-only.
        /// </summary>
        public static Transaction InitializeTransaction(Autodesk.Revit.DB.Document doc, string transactionName = null)
        {
            // The flags are set inside the try so that an exception from either property check can
            // decide which message is thrown.
            bool isReadOnly = false, isFamilyDoc = false;
            try
            {
                isReadOnly = doc.IsReadOnly;
                isFamilyDoc = doc.IsFamilyDocument;

                // The transaction is created but not started, so the caller must call Start. A
                // blank or whitespace name uses the unnamed constructor.
                if (!isFamilyDoc && !isReadOnly)
                    return !string.IsNullOrWhiteSpace(transactionName) ? new Transaction(doc, transactionName) : new Transaction(doc);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                isFamilyDoc = true;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                isReadOnly = true;
            }

            // The family check comes first, so a document that is both read-only and a family
            // document gets the family message.
            if (isFamilyDoc)
            {
                string errorMessage = string.Format("The operation{0} cannot be executed in the current document. Please switch focus to the main project document.",
                                                    !string.IsNullOrWhiteSpace(transactionName) ? string.Format(" \"{0}\"", transactionName) : string.Empty);
                throw new GaltenixException(errorMessage);
            }

            // Reaching this point means the document is read-only, or the read-only check threw.
            string readOnlyErrorMessage =
                string.Format(
                    "The operation{0} cannot be executed at this moment. The model is temporary in a read-only state. Please try to repeat the operation later.",
                    !string.IsNullOrWhiteSpace(transactionName) ? string.Format(" \"{0}\"", transactionName) : string.Empty);
            throw new GaltenixException(readOnlyErrorMessage);
        }

        /// <summary>
        /// Commits only when the document is writable. A read-only document, or an
        /// InvalidOperationException from the check or the commit, throws GaltenixException.
        /// Otherwise Revit's commit status is returned, which the caller still has to check.
        /// </summary>
        public static TransactionStatus CommitWithChecks(this Transaction transaction, Document doc)
        {
            try
            {
                if (!doc.IsReadOnly)
                {
                    return transaction.Commit();
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
            }

            throw new GaltenixException("Unable to finalize the operation in the Revit model. The model is temporary in a read-only state.\n\nPlease try to repeat the operation later.");
        }

        /// <summary>
        /// Returns true only when the element existed and Delete succeeded. An unknown id, or an
        /// ArgumentException from Delete, gives false. Read-only and family documents throw before
        /// the lookup, and the deletion itself needs an open transaction.
        /// </summary>
        public static bool DeleteIfExists(this Document doc, ElementId id)
        {
            if (doc.IsReadOnly || doc.IsFamilyDocument)
                throw new GaltenixException("The operation cannot be executed in the current document. Please switch focus to the project document and make sure that it is not in a read-only state.");

            var element = doc.GetElement(id);
            if (element != null)
            {
                try
                {
                    doc.Delete(id);
                    return true;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    return false;
                }
            }
            return false;
        }
        
        public static string Print(this Element e)
        {
            // Formats the element as its quoted name followed by its integer id, for example "Door
            // 1" (12345).
            return string.Format("\"{0}\" ({1})", e.Name, e.Id.IntegerValue);
        }

        /// <summary>
        /// Collects rooms, spaces or areas using the chosen filter type. T must be exactly Room,
        /// Space or Area, otherwise the result is null. AllInSchedule includes unplaced elements,
        /// and AllPlaced keeps those with a Location. AllInCurrentLevel looks at the active view's
        /// elements on that view's level and returns null when the view has no level. AllSelected
        /// returns null without a selection.
        /// </summary>
        internal static IList<T> GetRevitElements<T>(RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection) where T : SpatialElement
        {
            IList<T> revitSpatialElements = null;
            ElementFilter spatialElementFilter;
            if (typeof(T) == typeof(Room))
                spatialElementFilter = new RoomFilter();
            else if (typeof(T) == typeof(Space))
                spatialElementFilter = new SpaceFilter();
            else if (typeof(T) == typeof(Autodesk.Revit.DB.Area))
                spatialElementFilter = new AreaFilter();
            else
                return null;

            switch (selectionType)
            {
                case RevitObjectFilterType.AllInSchedule:
                    revitSpatialElements = new FilteredElementCollector(data.Document).WherePasses(spatialElementFilter).ToElements().Cast<T>().ToList();
                    break;
                case RevitObjectFilterType.AllPlaced:
                    IList<Element> allElements = new FilteredElementCollector(data.Document).WherePasses(spatialElementFilter).ToElements();
                    revitSpatialElements = allElements.Where(e => e.Location != null).Cast<T>().ToList();
                    break;
                case RevitObjectFilterType.AllInCurrentLevel:
                    View activeView = data.Document.ActiveView;
                    var viewCollector = new FilteredElementCollector(data.Document, activeView.Id);
                    if (activeView.GenLevel != null)
                    {
                        Level level = activeView.GenLevel;
                        var levelFilter = new ElementLevelFilter(level.Id);
                        var levelAndTypeFilter = new LogicalAndFilter(levelFilter, spatialElementFilter);
                        revitSpatialElements = viewCollector.WherePasses(levelAndTypeFilter).ToElements().Cast<T>().ToList();
                    }
                    break;
                case RevitObjectFilterType.AllSelected:
                    if (selection == null)
                        return null;
                    revitSpatialElements = selection.Elements.OfType<T>().ToList();
                    break;
                default:
                    throw new System.ApplicationException("SelectedRevitRoomFilter has invalid index value: " + selectionType);
            }
            return revitSpatialElements;
        }

        private static ElementCategoryFilter elementCategoryFilterSelector(Autodesk.Revit.DB.Category category)
        {
            // Builds a filter on the category's id, the same construction used inline in the
            // filters above.
            return new ElementCategoryFilter(category.Id);
        }
    }
}
