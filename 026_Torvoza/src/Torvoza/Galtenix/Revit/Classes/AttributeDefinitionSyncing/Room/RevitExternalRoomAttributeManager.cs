/*
 * Builds and caches the list of attribute definitions offered for Revit rooms: fixed built-in room
 * parameters, identity and model attributes, the document's instance parameter definitions for the
 * Rooms category, computed height and wall-area attributes, a constant source attribute, and
 * attributes reached through element-id parameters of a sample room. Create resolves the unit
 * converter and unit preferences from the container, and the constructor looks up the Rooms
 * category once. GetAllExternalAttributeDefinitions fills the list on its first call and returns
 * that same list afterwards, so unit choices and document parameters are captured at that moment.
 */
using Integration.Concepts;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts.Configurations;
using Infrastructure;
using Galtenix.UnitConversion;
using Frontend.Infrastructure.DI;
using Domain;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Languages;
using Integration.Concepts.Model;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
	using Language = Languages.Language;
	internal class RevitExternalRoomAttributeManager : ISpatialElementAttributeManager
	{
		private readonly Category category;
		private readonly IRevitCommandData commandData;
		private readonly IUnitPreferences preferenceManager;
		/// <summary>
		/// Null until the first GetAllExternalAttributeDefinitions call, then holds the built list
		/// for every later call.
		/// </summary>
		private List<IExternalAttributeDefinition> attributeDefinitions;
		private readonly IRevitUnitConverter revitUnitConverter;

		private RevitExternalRoomAttributeManager(IRevitCommandData data, IRevitUnitConverter revitUnitConverter, IUnitPreferences preferenceManager)
		{
			commandData = data;
			this.revitUnitConverter = revitUnitConverter;
			this.preferenceManager = preferenceManager;
			// The category is resolved from the document passed at construction, which is also the
			// document the room parameter scan uses later.
			category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
		}

		public Category Category
		{
			get
			{
				return category;
			}
		}

		public bool SupportsAttributeCreation
		{
			get
			{
				return true;
			}
		}

		internal static RevitExternalRoomAttributeManager Create(IRevitCommandData data)
		{
			// Pulls the converter and preferences from the shared container, so callers need only
			// the command data.
			return new RevitExternalRoomAttributeManager(data, Container.Instance.Get<IRevitUnitConverter>(), Container.Instance.Get<IUnitPreferences>());
		}

		public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
		{
			if (attributeDefinitions != null)
			{
				return attributeDefinitions;
			}
			
			attributeDefinitions = new List<IExternalAttributeDefinition>();

			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PHASE, BuiltInParameterGroup.PG_PHASING, true));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_BASE, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_UPPER_OFFSET, BuiltInParameterGroup.PG_CONSTRAINTS, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LEVEL_ID, BuiltInParameterGroup.PG_CONSTRAINTS, true));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			// The area, height and volume definitions carry a request type built from the unit
			// preference read now; since the list is cached, a later change to the preference does
			// not reach these definitions.
			attributeDefinitions.Add(new RevitExternalAttributeDefinitionWithRequestType(BuiltInParameter.ROOM_AREA, BuiltInParameterGroup.PG_GEOMETRY, true, GetElementValueRequestType(AttributeDataType.Area, preferenceManager.GetCurrentAreaUnitType())));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_WALL, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_OCCUPANCY, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinitionWithRequestType(BuiltInParameter.ROOM_COMPUTATION_HEIGHT, BuiltInParameterGroup.PG_GEOMETRY, true, GetElementValueRequestType(AttributeDataType.Length, preferenceManager.GetCurrentLengthUnitType())));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LOWER_OFFSET, BuiltInParameterGroup.PG_CONSTRAINTS, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_UPPER_LEVEL, BuiltInParameterGroup.PG_CONSTRAINTS, true));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DEPARTMENT, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinitionWithRequestType(BuiltInParameter.ROOM_HEIGHT, BuiltInParameterGroup.PG_GEOMETRY, true, GetElementValueRequestType(AttributeDataType.Length, preferenceManager.GetCurrentLengthUnitType())));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_FLOOR, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NUMBER, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinitionWithRequestType(BuiltInParameter.ROOM_VOLUME, BuiltInParameterGroup.PG_GEOMETRY, true, GetElementValueRequestType(AttributeDataType.Numeric, preferenceManager.GetCurrentVolumeUnitType())));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_CEILING, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			attributeDefinitions.Add(new ModelNameAttribute());
			attributeDefinitions.Add(new ElementGlobalIdAttribute());
			attributeDefinitions.Add(new ElementIfcGuidAttribute());

			// Adds one definition per instance parameter that RevitUtils reports for the Rooms
			// category, after the fixed entries.
			foreach (var definition in RevitUtils.GetInstanceParameterDefinitions(category, commandData.Document))
			{
				var customAttribute = new RevitExternalAttributeDefinition(definition);
				attributeDefinitions.Add(customAttribute);
			}

			attributeDefinitions.Add(new RoomHeightAttributeDefinition(revitUnitConverter, preferenceManager));
			attributeDefinitions.Add(new RoomGrossWallAreaDefinition(revitUnitConverter, preferenceManager));
			attributeDefinitions.Add(new RoomNetWallAreaDefinition(revitUnitConverter, preferenceManager));
			attributeDefinitions.Add(new DesignOptionNameAttribute());
			attributeDefinitions.Add(new DesignOptionIsPrimaryAttribute());
			attributeDefinitions.Add(new SpatialElementIsPlacedAttribute());
			// Constant attribute: every object yields the string Revit, whatever its type.
			attributeDefinitions.Add(new CustomAttributeDefinition(
						"source",
						Language.GetLang("LANG_SOURCE"),
						Language.GetLang("LANG_MODEL_INFORMATION"),
						Language.GetLang("LANG_SOURCE_ATTRIBUTE_HELP_TEXT") + ": Revit",
						o => new ElementValue("Revit")
				)
			);

			FilteredElementCollector filtered = new FilteredElementCollector(commandData.Document);
			// The first Room found serves as a sample; with no rooms in the document, properties
			// is empty and no nested attributes are added.
			var sample = filtered.OfClass(typeof(SpatialElement)).OfType<Autodesk.Revit.DB.Architecture.Room>().FirstOrDefault();
			var properties = sample?.Parameters?.OfType<Parameter>() ?? Enumerable.Empty<Parameter>();

			// Keeps only element-id parameters that are not built-in (BuiltInParameter.INVALID),
			// so the parameters of the element they reference can be offered as nested attributes.
			var special = properties.Where(x => x.StorageType == StorageType.ElementId && x.Definition is InternalDefinition && ((InternalDefinition)x.Definition).BuiltInParameter == BuiltInParameter.INVALID);
			foreach (var property in special)
			{
				// Nested attributes come from the element the sample room points to; if the id
				// resolves to nothing, that parameter contributes none.
				var propertyElement = commandData.Document.GetElement(property.AsElementId());
				var nested = propertyElement?.Parameters?.OfType<Parameter>() ?? Enumerable.Empty<Parameter>();

				foreach (var nestedProperty in nested)
				{
					// The key joins both names with spaces turned into underscores. For example,
					// parameter "Fire Zone" with nested "Max Load" gives key Fire_Zone_Max_Load
					// and label "Fire Zone: Max Load". The group label comes from the outer
					// parameter.
					var attribute = new CustomAttributeDefinition(
							property.Definition.Name.Replace(' ', '_') + "_" + nestedProperty.Definition.Name.Replace(' ', '_'),
								property.Definition.Name + ": " + nestedProperty.Definition.Name,
							LabelUtils.GetLabelFor(property.Definition.ParameterGroup),
							string.Empty,
							x =>
							{
								// Non-element input yields an empty value instead of an exception.
								var element = x as Element;
								if (element == null)
								{
									return new ElementValue(null);
								}

								var doc = commandData.Document;
								// Each room is resolved by parameter name, not through the sample,
								// so it follows the element its own parameter points to; the extra
								// name check keeps only exact matches.
								var parameter = element.GetParameters(property.Definition.Name).FirstOrDefault(candidate => candidate.Definition.Name == property.Definition.Name);
								// A missing parameter falls back to InvalidElementId, and a
								// missing element or nested parameter ends the null-conditional
								// chain, so each of these cases returns an empty value.
								var elementValueResult = doc.GetElement(parameter?.AsElementId() ?? ElementId.InvalidElementId)?
									.GetParameters(nestedProperty.Definition.Name)
									.Where(candidate => candidate.Definition.Name == nestedProperty.Definition.Name)
									.Select(np => RevitUtils.GetElementPropertyValue(element.Document, np, Maybe<IGetElementValueRequestType>.Nothing))
									.FirstOrDefault() ?? new ElementValue(null);

								return elementValueResult;
							});

					attributeDefinitions.Add(attribute);
				}
			}

			return attributeDefinitions;
		}

		/// <summary>
		/// Does nothing: a configured attribute absent from the definition list is neither reported
		/// nor repaired here.
		/// </summary>
		public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
		{
		}

		/// <summary>
		/// Precision defaults to null, which every call in this class relies on.
		/// </summary>
		private IGetElementValueRequestType GetElementValueRequestType(AttributeDataType dataType, Infrastructure.Units.UnitTypes unitType, int? precision = null)
		{
			return new GetElementValueRequestType(dataType, unitType, precision);
		}
	}
}
