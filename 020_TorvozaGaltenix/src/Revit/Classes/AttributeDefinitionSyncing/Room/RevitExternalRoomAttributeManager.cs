/*
 * Builds and caches the list of attribute definitions offered for rooms in the current Revit
 * document. The list is assembled on the first call to GetAllExternalAttributeDefinitions, in a
 * fixed order: listed built-in parameters, identity attributes, the room category's instance
 * parameters, computed dimensions, design option and placement attributes, a constant source
 * attribute, and finally one attribute per parameter of each element that the document's first
 * room references through a non-built-in ElementId parameter. Instances come from Create, which
 * pulls the unit converter and unit preferences from the shared container; the room category is
 * resolved once from the document at construction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Galtenix.UnitConversion;
using Domain;
using Infrastructure.DI;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using System.Collections.Generic;
using System.Linq;
using AttributeClass = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room {
    internal class RevitExternalRoomAttributeManager : ISpatialElementAttributeManager {

        private readonly Category category;
        private readonly IRevitCommandData commandData;
        private readonly IUnitPreferences preferenceManager;
        private readonly IRevitUnitConverter revitUnitConverter;
        /// <summary>
        /// Null until the first GetAllExternalAttributeDefinitions call; afterwards the same list
        /// instance is returned, so later document changes are not reflected by this manager.
        /// </summary>
        private List<IExternalAttributeDefinition> attributeDefinitions;

        /// <summary>
        /// Private so callers go through Create; it reads data.Document immediately, so the command
        /// data must already carry a document.
        /// </summary>
        private RevitExternalRoomAttributeManager(IRevitCommandData data, IRevitUnitConverter revitUnitConverter, IUnitPreferences preferenceManager) {
            commandData = data;
            this.revitUnitConverter = revitUnitConverter;
            this.preferenceManager = preferenceManager;
            category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
        }

        public Category Category => category;

        public bool SupportsAttributeCreation => true;

        /// <summary>
        /// Resolves both unit services from Container.Instance, so they must be registered there
        /// before this is called.
        /// </summary>
        internal static RevitExternalRoomAttributeManager Create(IRevitCommandData data) {
            return new RevitExternalRoomAttributeManager(data, Container.Instance.Get<IRevitUnitConverter>(), Container.Instance.Get<IUnitPreferences>());
        }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions() {
            if (attributeDefinitions != null) {
                return attributeDefinitions;
            }

            attributeDefinitions = new List<IExternalAttributeDefinition>();

            // Each entry pairs a built-in parameter with a parameter group, both given as raw enum
            // values, plus a flag passed through to RevitExternalAttributeDefinition.
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012113), (BuiltInParameterGroup)(-5000114), true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006909), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006924), (BuiltInParameterGroup)(-5000119), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006916), (BuiltInParameterGroup)(-5000119), true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010106), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006902), (BuiltInParameterGroup)(-5000101), true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006906), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006903), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006920), (BuiltInParameterGroup)(-5000101), true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006925), (BuiltInParameterGroup)(-5000119), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006922), (BuiltInParameterGroup)(-5000119), true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006904), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006917), (BuiltInParameterGroup)(-5000101), true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006905), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006900), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006921), (BuiltInParameterGroup)(-5000101), true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006901), (BuiltInParameterGroup)(-5000100), false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006907), (BuiltInParameterGroup)(-5000100), false));

            attributeDefinitions.Add(new ModelNameAttribute());
            attributeDefinitions.Add(new ElementGlobalIdAttribute());
            attributeDefinitions.Add(new ElementIfcGuidAttribute());
            // Adds one definition per instance parameter definition that RevitUtils reports for
            // the room category in this document.
            foreach (var definition in RevitUtils.GetInstanceParameterDefinitions(this.category, commandData.Document)) {
                var attrDef = new RevitExternalAttributeDefinition(definition);
                attributeDefinitions.Add(attrDef);
            }

            // The computed dimension attributes share this manager's unit converter and unit
            // preferences.
            attributeDefinitions.Add(new RoomHeightAttributeDefinition(this.revitUnitConverter, this.preferenceManager));
            attributeDefinitions.Add(new RoomGrossWallAreaDefinition(this.revitUnitConverter, this.preferenceManager));
            attributeDefinitions.Add(new RoomNetWallAreaDefinition(this.revitUnitConverter, this.preferenceManager));

            attributeDefinitions.Add(new DesignOptionNameAttribute());
            attributeDefinitions.Add(new DesignOptionIsPrimaryAttribute());
            attributeDefinitions.Add(new SpatialElementIsPlacedAttribute());

            // A constant attribute whose reader ignores the element and returns "Revit".
            attributeDefinitions.Add(new CustomAttributeDefinition("source", AttributeClass.GetLang("LANG_SOURCE"), AttributeClass.GetLang("LANG_MODEL_INFORMATION"), $"{AttributeClass.GetLang("LANG_SOURCE_ATTRIBUTE_HELP_TEXT")}: Revit", o => new ElementValue("Revit")));


            // Only the first room found is inspected, so nested attributes reflect the ElementId
            // parameters that room carries; with no rooms in the document the sequence is empty
            // and no nested attributes are added.
            var room = new FilteredElementCollector(commandData.Document).OfClass(typeof(SpatialElement)).OfType<Autodesk.Revit.DB.Architecture.Room>().FirstOrDefault();
            // Keeps ElementId parameters whose internal definition has BuiltInParameter.INVALID,
            // that is, parameters that are not among Revit's built-in ones.
            var properties = room?.Parameters?.OfType<Parameter>().Where(x => x.StorageType == StorageType.ElementId && x.Definition is InternalDefinition internalDefinition && internalDefinition.BuiltInParameter == BuiltInParameter.INVALID) ?? Enumerable.Empty<Parameter>();
            foreach (var property in properties) {
                // If the referenced id resolves to no element, nestedProperties is empty and this
                // property contributes no attributes.
                var element = commandData.Document.GetElement(property.AsElementId());
                var nestedProperties = element?.Parameters?.OfType<Parameter>() ?? Enumerable.Empty<Parameter>();
                foreach (var nestedProperty in nestedProperties) {
                    // Example: a property "Zone Ref" pointing at an element with parameter "Fire
                    // Rating" gives id "Zone_Ref_Fire_Rating" and label "Zone Ref: Fire Rating",
                    // grouped under the property's parameter group label, with no help text.
                    var attributeDefinition = new CustomAttributeDefinition(
                        $"{property.Definition.Name.Replace(' ', '_')}_{nestedProperty.Definition.Name.Replace(' ', '_')}",
                        $"{property.Definition.Name}: {nestedProperty.Definition.Name}",
                        LabelUtils.GetLabelFor(property.Definition.ParameterGroup),
                        string.Empty,
                        x => {
                            // The reader runs later for each element being read, so it looks up
                            // the referencing parameter by name on that element instead of reusing
                            // the first room's value.
                            if (!(x is Element documentElement))
                                return new ElementValue(null);
                            var document = commandData.Document;
                            // A missing parameter falls back to InvalidElementId, which GetElement
                            // resolves to null so the check below returns an empty value.
                            var currentElement = document.GetElement(
                                documentElement.Parameters.OfType<Parameter>().FirstOrDefault(p => p.Definition.Name == property.Definition.Name)?.AsElementId() ??
                                ElementId.InvalidElementId);
                            // An empty value when the room references no element.
                            if (currentElement == null) return new ElementValue(null);

                            var currentParameters = currentElement.Parameters.OfType<Parameter>();
                            // Nested parameters are matched by name and read through RevitUtils
                            // with no request type; when several share the name the first wins,
                            // and when none match the result is an empty value.
                            return currentParameters.Where(np => np.Definition.Name == nestedProperty.Definition.Name)
                                .Select(np => RevitUtils.GetElementPropertyValue(documentElement.Document, np, Maybe<IGetElementValueRequestType>.Nothing))
                                .DefaultIfEmpty(new ElementValue(null)).First();
                        });
                    attributeDefinitions.Add(attributeDefinition);
                }
            }

            return attributeDefinitions;
        }

        /// <summary>
        /// Configured attributes that cannot be found for rooms cause no action in this manager.
        /// </summary>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element) { }
    }
}
