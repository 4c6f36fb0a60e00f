/*
 * Lists the external attributes that a Galtenix configuration can map onto Revit MEP spaces.
 * Instances come only from the Create factory, which captures the command data and the document's
 * MEP space category once. Each call to GetAllExternalAttributeDefinitions builds a fresh list.
 * That list combines built-in space parameters with their parameter groups, two parameters
 * referenced by name, and custom attribute classes for power load, occupiability, number of people
 * and model name. It ends with the instance parameter definitions that RevitUtils returns for the
 * space category.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes
{
	internal class RevitExternalSpaceAttributeManager : IExternalAttributeManager
	{
		/// <summary>
		/// Kept so the shared parameter lookup reads the command's document each time definitions
		/// are requested.
		/// </summary>
		private readonly IRevitCommandData commandData;
		private readonly Category category;

		private RevitExternalSpaceAttributeManager(IRevitCommandData data)
		{
			this.commandData = data;
			// The MEP spaces category is used both as the reported Category and as the only
			// category searched for instance parameter definitions.
			this.category = data.Document.Settings.Categories[BuiltInCategory.OST_MEPSpaces];
		}

		internal static RevitExternalSpaceAttributeManager Create(IRevitCommandData data)
		{
			return new RevitExternalSpaceAttributeManager(data);
		}

		public Category Category
		{
			get { return category; }
		}

		public bool SupportsAttributeCreation
		{
			get { return true; }
		}

		public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
		{
			var externalAttributeDefinitions = new List<IExternalAttributeDefinition>();
			
			// Each built-in parameter is paired with the group it is listed under and a flag.
			// Values such as area, volume, heights, level, phase, zone, space type and calculated
			// loads are passed true. Comments, name, number, offsets, reflectivities and design
			// values are passed false.
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA, BuiltInParameterGroup.PG_GEOMETRY, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PERIMETER, BuiltInParameterGroup.PG_GEOMETRY, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_COMPUTATION_HEIGHT, BuiltInParameterGroup.PG_GEOMETRY, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_UPPER_OFFSET, BuiltInParameterGroup.PG_CONSTRAINTS, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LOWER_OFFSET, BuiltInParameterGroup.PG_CONSTRAINTS, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LEVEL_ID, BuiltInParameterGroup.PG_CONSTRAINTS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_HEIGHT, BuiltInParameterGroup.PG_GEOMETRY, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NUMBER, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_VOLUME, BuiltInParameterGroup.PG_GEOMETRY, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PHASE, BuiltInParameterGroup.PG_PHASING, true));
			// These are the name and number of the room associated with the space, listed under
			// identity data.
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.SPACE_ASSOC_ROOM_NAME, BuiltInParameterGroup.PG_IDENTITY_DATA, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER, BuiltInParameterGroup.PG_IDENTITY_DATA, true));

			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_ACTUAL_SUPPLY_AIRFLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_ACTUAL_RETURN_AIRFLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_ACTUAL_EXHAUST_AIRFLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AIR_CHANGES_PER_HOUR_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_SUPPLY_AIRFLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));

			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_ROOM_AVERAGE_ILLUMINATION, BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_ROOM_LIGHTING_CALC_WORKPLANE, BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_ROOM_CAVITY_RATIO, BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_ROOM_REFLECTIVITY_CEILINGS, BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_ROOM_REFLECTIVITY_WALLS, BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_ROOM_REFLECTIVITY_FLOORS, BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));

			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_MECHANICAL_LOAD_PER_AREA_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_LOADS, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_OTHER_LOAD_PER_AREA_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_LOADS, false));
			// These two loads are referenced by parameter name rather than by a built-in parameter
			// id.
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition("Actual Lighting Load", BuiltInParameterGroup.PG_ELECTRICAL_LOADS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition("Actual Other Load", BuiltInParameterGroup.PG_ELECTRICAL_LOADS, true));
			// Power load is read through a delegate on Space.ActualPowerLoad, so the object passed
			// in must be a space or the cast throws.
			externalAttributeDefinitions.Add(new CustomAttributeDefinition("Actual Power Load", "Actual Power Load", null, LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_LOADS), delegate(object o) { 
                return ((Space)o).ActualPowerLoad; 
            }));

			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_HEATING_LOAD_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_HEATING_LOAD_PER_AREA_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.SPACE_ZONE_NAME, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_SPACE_TYPE_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false));
			// The default occupancy parameter is listed directly, next to the occupiable
			// attribute, which resets it to 0 whenever it is written.
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SPACE_DEFAULT_OCCUPANCY_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false));
			externalAttributeDefinitions.Add(new MEPSpaceIsOccupiableAttribute());
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CONSTRUCTION_TYPE_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_COOLING_LOAD_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_COOLING_LOAD_PER_AREA_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
			externalAttributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_SUPPLY_AIRFLOW_PER_AREA_PARAM, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            // Custom definitions follow the built-in ones; the model name attribute reads project
            // information rather than the space itself.
            externalAttributeDefinitions.Add(new MEPSpaceNumberOfPeopleAttribute());

            externalAttributeDefinitions.Add(new ModelNameAttribute());
        
            // Shared
            var revitExternalParameterDefinition = new List<Category> { category };
            // Adds a definition for each instance parameter found on the spaces category. The
            // lookup runs at call time, so parameters added since an earlier call are included.
            foreach (var definition in RevitUtils.GetInstanceParameterDefinitions(revitExternalParameterDefinition, commandData.Document))
			{
				var ad = new RevitExternalAttributeDefinition(definition);
				externalAttributeDefinitions.Add(ad);
			}

			return externalAttributeDefinitions;
		}

		/// <summary>
		/// Left empty, so a configuration element whose external attribute cannot be found gets no
		/// handling here.
		/// </summary>
		public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
		{
		}
	}
}
