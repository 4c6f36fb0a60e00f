/*
 * Supplies the attribute definitions that can be read from Revit rooms, along with the read-only
 * computed attributes used for them. The manager builds its list once. It combines fixed built-in
 * parameters, identity attributes, every instance parameter the document defines for the room
 * category, computed room height and wall-area definitions, and design-option attributes, and
 * later calls return the cached list. The custom definitions cast the incoming object to a Revit
 * element or room and wrap one value in an ElementValue; writing through them throws
 * NotSupportedException. Create takes the unit converter and preference manager from the
 * configuration container and hands them to the computed definitions.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Galtenix.UnitConversion;
using Infrastructure.Preferences;
using Infrastructure.Framework.Configuration;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Language;
using Category = Autodesk.Revit.DB.Category;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    /// <summary>
    /// Reports whether an element belongs to the primary option of its design option set; an
    /// element outside any design option reports false.
    /// </summary>
    public class DesignOptionIsPrimaryAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name_primary";

        /// <inheritdoc />
        public DesignOptionIsPrimaryAttribute()
            : base(ID, Language.Language.GetLang("LANG_IS_PRIMARY"), Language.Language.GetLang("LANG_DESIGN_OPTION"),
                true)
        {
        }

        /// <inheritdoc />
        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // The cast throws InvalidCastException for a non-Element argument, so this definition
            // only suits Revit elements.
            var element = (Element)fromObject;
            // The null check short-circuits, so an element in the main model with no design option
            // yields false instead of throwing.
            return new ElementValue(element.DesignOption != null && element.DesignOption.IsPrimary, UnitTypes.Custom);
        }

        /// <inheritdoc />
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // Read-only: the value is derived from the element's design option, so a write throws
            // instead of returning false.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reports the name of the design option an element belongs to, under the same design option
    /// group label as the primary flag.
    /// </summary>
    public class DesignOptionNameAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name";

        /// <inheritdoc />
        public DesignOptionNameAttribute()
            : base(ID, Language.Language.GetLang("LANG_NAME"), Language.Language.GetLang("LANG_DESIGN_OPTION"),
                true)
        {
        }

        /// <inheritdoc />
        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var element = (Element)fromObject;
            // The null-conditional access yields a null value for an element that is not in any
            // design option.
            return new ElementValue(element.DesignOption?.Name, UnitTypes.Custom);
        }

        /// <inheritdoc />
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // Read-only for the same reason as the primary flag; callers must not route writes
            // here.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Exposes the element's Revit UniqueId string under the key "UniqueId" in the identity group;
    /// the space manager reuses this type too.
    /// </summary>
    internal class ElementGlobalIdAttribute : AbstractCustomAttributeDefinition
    {
        public ElementGlobalIdAttribute()
            : base("UniqueId", Language.Language.GetLang("LANG_REVIT_UNIQUE_ID"), Language.Language.GetLang("LANG_IDENTITY"), true)
        {
        }

        /// <inheritdoc />
        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // A non-Element argument throws InvalidCastException here.
            var element = (Element)fromObject;
            return new ElementValue(element.UniqueId, UnitTypes.Custom);
        }

        /// <inheritdoc />
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Exposes the string returned by IfcGuid.ToIfcGuid for the element, under the key "IfcGuid" in
    /// the identity group.
    /// </summary>
    internal class ElementIfcGuidAttribute : AbstractCustomAttributeDefinition
    {
        public ElementIfcGuidAttribute()
            : base("IfcGuid", Language.Language.GetLang("LANG_IFC_GLOBAL_ID"), Language.Language.GetLang("LANG_IDENTITY"), true)
        {
        }

        /// <inheritdoc />
        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var elem = (Element)fromObject;
            return new ElementValue(IfcGuid.ToIfcGuid(elem), UnitTypes.Custom);
        }

        /// <inheritdoc />
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // Identity values are only read, so any write throws.
            throw new NotSupportedException();
        }
    }

    // ReSharper disable once InconsistentNaming
    internal class RevitExternalRoomAttributeManager : IExternalAttributeManager
    {
        /// <summary>
        ///     The category mapped to this sync manager.
        /// </summary>
        private readonly Category category;


        /// <summary>
        /// Source of the Revit Document, used both to resolve the room category and to list its
        /// instance parameters.
        /// </summary>
        private readonly IRevitCommandData commandData;

        /// <summary>
        ///     Stores all definitions contained within the command data's Document.
        /// </summary>
        private List<IExternalAttributeDefinition> attributeDefinitions;

        /// <summary>
        /// The preference manager and converter are not used directly; they are passed on to the
        /// computed room definitions.
        /// </summary>
        private readonly IPreferenceManager preferenceManager;
        private readonly IRevitUnitConverter revitUnitConverter;

        /// <summary>
        ///     Creates a new <see cref="RevitExternalRoomAttributeManager" />.
        /// </summary>
        /// <param name="data">An object containing all information sent from Revit.</param>
        private RevitExternalRoomAttributeManager(IRevitCommandData data, IRevitUnitConverter revitUnitConverter, IPreferenceManager preferenceManager)
        {
            commandData = data;
            this.revitUnitConverter = revitUnitConverter;
            this.preferenceManager = preferenceManager;
            // The category is resolved once at construction, and
            // GetAllExternalAttributeDefinitions reads the instance parameters for it.
            category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
        }

        /// <summary>
        ///     Returns the category mapped to this sync manager.
        /// </summary>
        public Category Category => category;

        /// <summary>
        ///     Returns true when this sync manager supports the creation of attributes.
        /// </summary>
        public bool SupportsAttributeCreation => true;

        /// <summary>
        ///     Creates a new instance of <see cref="RevitExternalRoomAttributeManager" />.
        /// </summary>
        /// <param name="data">An object containing all information sent from Revit.</param>
        internal static RevitExternalRoomAttributeManager Create(IRevitCommandData data)
        {
            // Resolves both dependencies from the global configuration container, so the container
            // must be set up before Create is called.
            return new RevitExternalRoomAttributeManager(data,
                Configure.Instance.Container.Get<IRevitUnitConverter>(),
                Configure.Instance.Container.Get<IPreferenceManager>());
        }

        /// <summary>
        ///     Retrieves all attribute definitions from the document.
        /// </summary>
        /// <seealso cref="Document" />
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Lazy cache: the first call builds the list and every later call returns that same
            // instance, so parameters added to the document afterwards are not picked up by this
            // manager.
            if (attributeDefinitions != null) return attributeDefinitions;

            attributeDefinitions = new List<IExternalAttributeDefinition>();
            // Built-in parameters are given as raw enum values cast to BuiltInParameter, each with
            // the parameter group it is listed under and a flag passed through to the definition.
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012113),
                BuiltInParameterGroup.PG_PHASING, true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006909),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006924),
                BuiltInParameterGroup.PG_CONSTRAINTS, false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006916),
                BuiltInParameterGroup.PG_CONSTRAINTS, true));
            // Named built-in parameters sit in the same sequence, and the order of these Add calls
            // is the order callers receive.
            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS,
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition(
                BuiltInParameter.ROOM_AREA, BuiltInParameterGroup.PG_GEOMETRY, true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006906),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006903),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006920),
                BuiltInParameterGroup.PG_GEOMETRY, true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006925),
                BuiltInParameterGroup.PG_CONSTRAINTS, false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006922),
                BuiltInParameterGroup.PG_CONSTRAINTS, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006904),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006917),
                BuiltInParameterGroup.PG_GEOMETRY, true));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition(
                (BuiltInParameter)(-1006905), BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006900),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006921),
                BuiltInParameterGroup.PG_GEOMETRY, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006901),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006907),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            // The identity attributes follow the fixed parameters: model name, Revit UniqueId and
            // IFC GlobalId.
            attributeDefinitions.Add(new ModelNameAttribute());
            attributeDefinitions.Add(new ElementGlobalIdAttribute());
            attributeDefinitions.Add(new ElementIfcGuidAttribute());

            // Adds one definition for each instance parameter definition the document reports for
            // the room category, after all fixed entries.
            var instanceParameters = RevitUtils.GetInstanceParameterDefinitions(category, commandData.Document);
            foreach (Definition p in instanceParameters)
            {
                var instanceDefinition = new RevitExternalAttributeDefinition(p);
                attributeDefinitions.Add(instanceDefinition);
            }

            // The computed room definitions get the document, the converter and the preference
            // manager so that they can produce values in a chosen unit.
            attributeDefinitions.Add(new RoomHeightAttributeDefinition(commandData.Document, revitUnitConverter, preferenceManager));
            attributeDefinitions.Add(new Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room.RoomGrossWallAreaDefinition(commandData.Document,
                revitUnitConverter, preferenceManager));
            attributeDefinitions.Add(new RoomNetWallAreaDefinition(commandData.Document,
                revitUnitConverter, preferenceManager));

            // The design option attributes are appended last.
            attributeDefinitions.Add(new DesignOptionNameAttribute());
            attributeDefinitions.Add(new DesignOptionIsPrimaryAttribute());

            return attributeDefinitions;
        }

        /// <summary>
        ///     Method reserved.
        /// </summary>
        /// <param name="element">The object or node element.</param>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElementPersisted element)
        {
        }
    }

    /// <summary>
    /// Derives a room height and converts it to the requested or preferred length unit. The height
    /// is volume divided by area when the document computes volumes, otherwise the room's unbounded
    /// height.
    /// </summary>
    internal class RoomHeightAttributeDefinition : AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// The document is kept so that each read can check its area and volume settings.
        /// </summary>
        private readonly Document doc;
        private readonly IPreferenceManager preferenceManager;
        private readonly IRevitUnitConverter unitConverter;

        public RoomHeightAttributeDefinition(Document doc, IRevitUnitConverter unitConverter, IPreferenceManager preferenceManager)
            : base("GaltenixExtraAttribute.ROOM_HEIGHT", Language.Language.GetLang("LANG_ROOM_HEIGHT_VOLUME_AREA_OR_UNBOUNDED_HEIGHT"), Language.Language.GetLang("LANG_DIMENSIONS"), true)
        {
            this.doc = doc;
            this.unitConverter = unitConverter;
            this.preferenceManager = preferenceManager;
            // The label description tells the user that the result depends on volume computation
            // being enabled in the document.
            LabelDescription = Language.Language.GetLang("LANG_IF_VOLUME_CALCULATIONS_ARE_ENABLED_IN_THE_DOCUMENT_SETTINGS");
        }

        /// <inheritdoc />
        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // The unit comes from the request when one is given; otherwise Custom serves as a
            // placeholder.
            var typeRequested = getValueAsRequestType.Take(request => request.RequestUnitType)
                .Else(() => Infrastructure.Units.UnitTypes.Custom);
            // Custom means no explicit unit, so it is replaced by the current length unit
            // preference; a caller with no request therefore gets the height in the user's
            // preferred length unit.
            if (typeRequested == UnitTypes.Custom)
                typeRequested = preferenceManager.GetCurrentLengthUnitType();

            // The cast throws for anything that is not a Room, so this definition only suits room
            // elements.
            var room = (Autodesk.Revit.DB.Architecture.Room)fromObject;
            double val;
            // The setting is read on every call, so changing it in the document takes effect
            // without rebuilding the definition.
            bool areaVolumeSettings =
                AreaVolumeSettings.GetAreaVolumeSettings(doc).ComputeVolumes;

            if (areaVolumeSettings)
            {
                // Average height from volume and area: 30 cubic units over 10 square units gives 3
                // in Revit internal length units. Both zero gives NaN, which is handled next; a
                // zero area with a nonzero volume gives infinity, which the range check below
                // catches.
                val = room.Volume / room.Area;
                if (double.IsNaN(val)) return new ElementValue(0, typeRequested);
            }
            else
            {
                // Without volume computation, the room's unbounded height is used as is.
                val = room.UnboundedHeight;
            }

            // Infinite or extremely large results are reported as 0 in the requested unit instead
            // of being converted.
            if (val > 7.922816251426434E+28 || val < -7.922816251426434E+28) return new ElementValue(0, typeRequested);
            // The converter turns the internal value into the resolved unit and returns the
            // ElementValue.
            return unitConverter.ConvertValue(val, typeRequested);
        }

        /// <inheritdoc />
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // Room height is derived, so writing is not supported.
            throw new NotSupportedException();
        }
    }
}
