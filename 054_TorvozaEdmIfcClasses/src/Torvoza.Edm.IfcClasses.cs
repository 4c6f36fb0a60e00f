/*
 * Maps database rows onto read-only objects for lighting, curve, placement, local-time,
 * mapped-item, material and mechanical-property entities. Each class overrides LoadValues, which
 * copies scalar columns into properties through explicit casts, parses enum columns by member
 * name, and turns integer index columns into objects obtained from ObjectStore or wrapped in
 * EdmUnknown. The reference and aggregate getters pass that stored object back to ObjectStore.Get
 * on every read, and return null when the column held no index. Classes derived from another
 * entity class call base.LoadValues before reading their own columns, and the private setters are
 * only assigned inside LoadValues.
 */
namespace Torvoza.Edm.IfcClasses
{
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System.Security.Permissions;
	using System.CodeDom;
	using scg = System.Collections.Generic;

	/// <summary>
	/// Holds one light distribution sample: a main plane angle plus two aggregates of secondary
	/// angles and intensities. It derives straight from EdmInstance and does not call
	/// base.LoadValues.
	/// </summary>
	public class IfcLightDistributionData : EdmInstance
	{
		/// <summary>
		/// Set only when the SecondaryPlaneAngle column holds an index. It stays null otherwise, so
		/// the SecondaryPlaneAngle getter returns null rather than an empty aggregate.
		/// </summary>
		EdmAggregate<IfcPlaneAngleMeasure> aggSecondaryPlaneAngle;
		EdmAggregate<IfcLuminousIntensityDistributionMeasure> aggLuminousIntensity;
		public IfcPlaneAngleMeasure MainPlaneAngle { get; private set; }
		/// <summary>
		/// Re-resolves the stored aggregate through ObjectStore.Get on each read, so callers get
		/// whatever ObjectStore returns for it at that moment.
		/// </summary>
		public EdmAggregate<IfcPlaneAngleMeasure> SecondaryPlaneAngle { get { return (aggSecondaryPlaneAngle != null) ? ObjectStore.Get<EdmAggregate<IfcPlaneAngleMeasure>>(aggSecondaryPlaneAngle) : null; } }
		public EdmAggregate<IfcLuminousIntensityDistributionMeasure> LuminousIntensity { get { return (aggLuminousIntensity != null) ? ObjectStore.Get<EdmAggregate<IfcLuminousIntensityDistributionMeasure>>(aggLuminousIntensity) : null; } }
		protected override void LoadValues(DataRow row)
		{
			// DataRow.Field<decimal?> turns DBNull into null before the cast to
			// IfcPlaneAngleMeasure. It throws InvalidCastException if the column is not stored as
			// decimal.
			this.MainPlaneAngle = (IfcPlaneAngleMeasure)row.Field<decimal?>("MainPlaneAngle");
			// A null index means the row has no aggregate for this attribute, and the field keeps
			// its default of null.
			int? aggIndexSecondaryPlaneAngle = row.Field<int?>("SecondaryPlaneAngle");
			if (aggIndexSecondaryPlaneAngle != null)
				this.aggSecondaryPlaneAngle = ObjectStore.Get<EdmAggregate<IfcPlaneAngleMeasure>>((int)aggIndexSecondaryPlaneAngle, false);
			// Follows the same pattern for the intensity aggregate. The two aggregates are loaded
			// independently, so either, both or neither may be present.
			int? aggIndexLuminousIntensity = row.Field<int?>("LuminousIntensity");
			if (aggIndexLuminousIntensity != null)
				this.aggLuminousIntensity = ObjectStore.Get<EdmAggregate<IfcLuminousIntensityDistributionMeasure>>((int)aggIndexLuminousIntensity, false);
		}
	}

	/// <summary>
	/// Adds an enum-valued predefined type to the inherited flow-terminal-type attributes.
	/// </summary>
	public class IfcLightFixtureType : IfcFlowTerminalType
	{
		public IfcLightFixtureTypeEnum PredefinedType { get; private set; }
		protected override void LoadValues(DataRow row)
		{
			// Inherited columns are filled first, so a failure in the base load stops before
			// PredefinedType is read.
			base.LoadValues(row);
			string __PredefinedType = row.Field<string>("PredefinedType");
			// A null or empty column leaves PredefinedType at the enum's default value. Enum.Parse
			// is case-sensitive here and throws ArgumentException for any text that is not a
			// member name, so the stored strings must match the enum exactly.
			if (!string.IsNullOrEmpty(__PredefinedType))
				this.PredefinedType = (IfcLightFixtureTypeEnum)Enum.Parse(typeof(IfcLightFixtureTypeEnum), __PredefinedType);
		}
	}

	/// <summary>
	/// Pairs a distribution-curve enum with an aggregate of IfcLightDistributionData samples. It
	/// can be used wherever IfcLightDistributionDataSourceSelect is expected.
	/// </summary>
	public class IfcLightIntensityDistribution : EdmInstance, IfcLightDistributionDataSourceSelect
	{
		EdmAggregate<IfcLightDistributionData> aggDistributionData;
		public IfcLightDistributionCurveEnum LightDistributionCurve { get; private set; }
		public EdmAggregate<IfcLightDistributionData> DistributionData { get { return (aggDistributionData != null) ? ObjectStore.Get<EdmAggregate<IfcLightDistributionData>>(aggDistributionData) : null; } }
		protected override void LoadValues(DataRow row)
		{
			// Read and parsed before the aggregate index. An unknown curve name throws at this
			// point, and DistributionData is then never loaded.
			string __LightDistributionCurve = row.Field<string>("LightDistributionCurve");
			if (!string.IsNullOrEmpty(__LightDistributionCurve))
				this.LightDistributionCurve = (IfcLightDistributionCurveEnum)Enum.Parse(typeof(IfcLightDistributionCurveEnum), __LightDistributionCurve);
			int? aggIndexDistributionData = row.Field<int?>("DistributionData");
			if (aggIndexDistributionData != null)
				this.aggDistributionData = ObjectStore.Get<EdmAggregate<IfcLightDistributionData>>((int)aggIndexDistributionData, false);
		}
	}

	/// <summary>
	/// Abstract base for every light source here. It loads the name, the ambient and main
	/// intensities, and an optional colour reference. Subclasses extend the column set by calling
	/// this method first.
	/// </summary>
	public abstract class IfcLightSource : IfcGeometricRepresentationItem
	{
		IfcColourRgb refLightColour;
		public IfcLabel Name { get; private set; }
		public IfcNormalisedRatioMeasure AmbientIntensity { get; private set; }
		public IfcNormalisedRatioMeasure Intensity { get; private set; }
		public IfcColourRgb LightColour { get { return (refLightColour != null) ? ObjectStore.Get<IfcColourRgb>(refLightColour) : null; } }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Text columns come back as string, with DBNull becoming null, and go through the
			// explicit conversion to IfcLabel.
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.AmbientIntensity = (IfcNormalisedRatioMeasure)row.Field<decimal?>("AmbientIntensity");
			this.Intensity = (IfcNormalisedRatioMeasure)row.Field<decimal?>("Intensity");
			// The colour is an index into ObjectStore, not an inline value. A null index leaves
			// refLightColour null, so LightColour returns null.
			int? refIndexLightColour = row.Field<int?>("LightColour");
			if (refIndexLightColour != null)
				this.refLightColour = ObjectStore.Get<IfcColourRgb>((int)refIndexLightColour, false);
		}
	}

	/// <summary>
	/// Has no columns of its own, so its load is exactly the IfcLightSource load.
	/// </summary>
	public class IfcLightSourceAmbient : IfcLightSource
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}

	/// <summary>
	/// Adds one direction reference to the common light-source attributes.
	/// </summary>
	public class IfcLightSourceDirectional : IfcLightSource
	{
		IfcDirection refOrientation;
		public IfcDirection Orientation { get { return (refOrientation != null) ? ObjectStore.Get<IfcDirection>(refOrientation) : null; } }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Only non-null indices are resolved, and Orientation returns null for rows without
			// one.
			int? refIndexOrientation = row.Field<int?>("Orientation");
			if (refIndexOrientation != null)
				this.refOrientation = ObjectStore.Get<IfcDirection>((int)refIndexOrientation, false);
		}
	}

	/// <summary>
	/// Extends the light source with a colour temperature, a luminous flux, an emission-source
	/// enum, a 3D placement and a second colour reference.
	/// </summary>
	public class IfcLightSourceGoniometric : IfcLightSource
	{
		IfcAxis2Placement3D refPosition;
		IfcColourRgb refColourAppearance;
		public IfcThermodynamicTemperatureMeasure ColourTemperature { get; private set; }
		public IfcLuminousFluxMeasure LuminousFlux { get; private set; }
		/// <summary>
		/// Keeps the enum default when the LightEmissionSource column is null or empty.
		/// </summary>
		public IfcLightEmissionSourceEnum LightEmissionSource { get; private set; }
		public IfcAxis2Placement3D Position { get { return (refPosition != null) ? ObjectStore.Get<IfcAxis2Placement3D>(refPosition) : null; } }
		public IfcColourRgb ColourAppearance { get { return (refColourAppearance != null) ? ObjectStore.Get<IfcColourRgb>(refColourAppearance) : null; } }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.ColourTemperature = (IfcThermodynamicTemperatureMeasure)row.Field<decimal?>("ColourTemperature");
			this.LuminousFlux = (IfcLuminousFluxMeasure)row.Field<decimal?>("LuminousFlux");
			// Parsed before the two references are read. An unrecognised name therefore throws
			// with Position and ColourAppearance still unset.
			string __LightEmissionSource = row.Field<string>("LightEmissionSource");
			if (!string.IsNullOrEmpty(__LightEmissionSource))
				this.LightEmissionSource = (IfcLightEmissionSourceEnum)Enum.Parse(typeof(IfcLightEmissionSourceEnum), __LightEmissionSource);
			// Position and ColourAppearance are resolved independently. A row may supply one, both
			// or neither, and each missing one reads back as null.
			int? refIndexPosition = row.Field<int?>("Position");
			if (refIndexPosition != null)
				this.refPosition = ObjectStore.Get<IfcAxis2Placement3D>((int)refIndexPosition, false);
			int? refIndexColourAppearance = row.Field<int?>("ColourAppearance");
			if (refIndexColourAppearance != null)
				this.refColourAppearance = ObjectStore.Get<IfcColourRgb>((int)refIndexColourAppearance, false);
		}
	}

	/// <summary>
	/// Point light with a radius, three attenuation terms and a position. IfcLightSourceSpot builds
	/// on it.
	/// </summary>
	public class IfcLightSourcePositional : IfcLightSource
	{
		IfcCartesianPoint refPosition;
		public IfcPositiveLengthMeasure Radius { get; private set; }
		public IfcReal ConstantAttenuation { get; private set; }
		public IfcReal DistanceAttenuation { get; private set; }
		public IfcReal QuadricAttenuation { get; private set; }
		public IfcCartesianPoint Position { get { return (refPosition != null) ? ObjectStore.Get<IfcCartesianPoint>(refPosition) : null; } }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");
			// The three attenuation columns are read as decimal and converted to IfcReal. They are
			// not combined or checked against each other here.
			this.ConstantAttenuation = (IfcReal)row.Field<decimal?>("ConstantAttenuation");
			this.DistanceAttenuation = (IfcReal)row.Field<decimal?>("DistanceAttenuation");
			this.QuadricAttenuation = (IfcReal)row.Field<decimal?>("QuadricAttenuation");
			int? refIndexPosition = row.Field<int?>("Position");
			if (refIndexPosition != null)
				this.refPosition = ObjectStore.Get<IfcCartesianPoint>((int)refIndexPosition, false);
		}
	}

	/// <summary>
	/// Spot light built on the positional light. Its load runs the whole chain in order:
	/// IfcGeometricRepresentationItem, then IfcLightSource, then IfcLightSourcePositional, then the
	/// columns below.
	/// </summary>
	public class IfcLightSourceSpot : IfcLightSourcePositional
	{
		/// <summary>
		/// This field is separate from IfcLightSourceDirectional.refOrientation because this class
		/// derives from the positional light, not the directional one.
		/// </summary>
		IfcDirection refOrientation;
		public IfcReal ConcentrationExponent { get; private set; }
		public IfcPositivePlaneAngleMeasure SpreadAngle { get; private set; }
		public IfcPositivePlaneAngleMeasure BeamWidthAngle { get; private set; }
		public IfcDirection Orientation { get { return (refOrientation != null) ? ObjectStore.Get<IfcDirection>(refOrientation) : null; } }
		protected override void LoadValues(DataRow row)
		{
			// Must come first, so that Position, Radius and the attenuation terms are already
			// loaded when the spot-specific columns are read.
			base.LoadValues(row);
			this.ConcentrationExponent = (IfcReal)row.Field<decimal?>("ConcentrationExponent");
			this.SpreadAngle = (IfcPositivePlaneAngleMeasure)row.Field<decimal?>("SpreadAngle");
			this.BeamWidthAngle = (IfcPositivePlaneAngleMeasure)row.Field<decimal?>("BeamWidthAngle");
			int? refIndexOrientation = row.Field<int?>("Orientation");
			if (refIndexOrientation != null)
				this.refOrientation = ObjectStore.Get<IfcDirection>((int)refIndexOrientation, false);
		}
	}

	/// <summary>
	/// A curve defined by a point reference and a vector reference, with both resolved from index
	/// columns.
	/// </summary>
	public class IfcLine : IfcCurve
	{
		IfcCartesianPoint refPnt;
		IfcVector refDir;
		public IfcCartesianPoint Pnt { get { return (refPnt != null) ? ObjectStore.Get<IfcCartesianPoint>(refPnt) : null; } }
		public IfcVector Dir { get { return (refDir != null) ? ObjectStore.Get<IfcVector>(refDir) : null; } }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Either index may be absent. Pnt or Dir then returns null instead of throwing.
			int? refIndexPnt = row.Field<int?>("Pnt");
			if (refIndexPnt != null)
				this.refPnt = ObjectStore.Get<IfcCartesianPoint>((int)refIndexPnt, false);
			int? refIndexDir = row.Field<int?>("Dir");
			if (refIndexDir != null)
				this.refDir = ObjectStore.Get<IfcVector>((int)refIndexDir, false);
		}
	}

	/// <summary>
	/// Adds no columns, so loading is entirely inherited from IfcDimensionCurveDirectedCallout.
	/// </summary>
	public class IfcLinearDimension : IfcDimensionCurveDirectedCallout
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}

	public class IfcLocalPlacement : IfcObjectPlacement
	{
		/// <summary>
		/// Held as an EdmUnknown built from the raw index rather than an object fetched from
		/// ObjectStore at load time. The getter asks ObjectStore for an IfcObjectPlacement only
		/// when it is read.
		/// </summary>
		EdmUnknown refPlacementRelTo;
		public IfcObjectPlacement PlacementRelTo { get { return (refPlacementRelTo != null) ? ObjectStore.Get<IfcObjectPlacement>(refPlacementRelTo) : null; } }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// For example, a PlacementRelTo value of 42 stores new EdmUnknown(42), and reading
			// PlacementRelTo later calls ObjectStore.Get<IfcObjectPlacement> with that wrapper. A
			// null column stores nothing, and the property returns null.
			int? refIndexPlacementRelTo = row.Field<int?>("PlacementRelTo");
			if (refIndexPlacementRelTo != null)
				this.refPlacementRelTo = new EdmUnknown((int)refIndexPlacementRelTo);
		}
	}

	/// <summary>
	/// Holds a time of day as separate hour, minute, second and daylight-saving parts plus an
	/// optional zone reference.
	/// </summary>
	public class IfcLocalTime : EdmInstance, IfcDateTimeSelect, IfcObjectReferenceSelect
	{
		IfcCoordinatedUniversalTimeOffset refZone;
		public IfcHourInDay HourComponent { get; private set; }
		public IfcMinuteInHour MinuteComponent { get; private set; }
		public IfcSecondInMinute SecondComponent { get; private set; }
		public IfcDaylightSavingHour DaylightSavingOffset { get; private set; }
		public IfcCoordinatedUniversalTimeOffset Zone { get { return (refZone != null) ? ObjectStore.Get<IfcCoordinatedUniversalTimeOffset>(refZone) : null; } }
		protected override void LoadValues(DataRow row)
		{
			// Hour, minute and daylight offset are read as int?, while SecondComponent is read as
			// decimal?. Each column's stored type must match, or DataRow.Field throws
			// InvalidCastException.
			this.HourComponent = (IfcHourInDay)row.Field<int?>("HourComponent");
			this.MinuteComponent = (IfcMinuteInHour)row.Field<int?>("MinuteComponent");
			this.SecondComponent = (IfcSecondInMinute)row.Field<decimal?>("SecondComponent");
			this.DaylightSavingOffset = (IfcDaylightSavingHour)row.Field<int?>("DaylightSavingOffset");
			int? refIndexZone = row.Field<int?>("Zone");
			if (refIndexZone != null)
				this.refZone = ObjectStore.Get<IfcCoordinatedUniversalTimeOffset>((int)refIndexZone, false);
		}
	}

	/// <summary>
	/// Links a representation map to a transformation operator. The map is resolved at load, while
	/// the target is only wrapped in EdmUnknown.
	/// </summary>
	public class IfcMappedItem : IfcRepresentationItem
	{
		IfcRepresentationMap refMappingSource;
		EdmUnknown refMappingTarget;
		public IfcRepresentationMap MappingSource { get { return (refMappingSource != null) ? ObjectStore.Get<IfcRepresentationMap>(refMappingSource) : null; } }
		public IfcCartesianTransformationOperator MappingTarget { get { return (refMappingTarget != null) ? ObjectStore.Get<IfcCartesianTransformationOperator>(refMappingTarget) : null; } }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			int? refIndexMappingSource = row.Field<int?>("MappingSource");
			if (refIndexMappingSource != null)
				this.refMappingSource = ObjectStore.Get<IfcRepresentationMap>((int)refIndexMappingSource, false);
			// Like PlacementRelTo in IfcLocalPlacement, the target index is wrapped without an
			// ObjectStore lookup. The cast to IfcCartesianTransformationOperator happens inside
			// ObjectStore.Get on each read of MappingTarget.
			int? refIndexMappingTarget = row.Field<int?>("MappingTarget");
			if (refIndexMappingTarget != null)
				this.refMappingTarget = new EdmUnknown((int)refIndexMappingTarget);
		}
	}

	/// <summary>
	/// A named material with two aggregate-backed collections, both resolved from index columns.
	/// </summary>
	public class IfcMaterial : EdmInstance, IfcMaterialSelect, IfcObjectReferenceSelect
	{
		EdmAggregate<IfcMaterialDefinitionRepresentation> invAggHasRepresentation;
		EdmAggregate<IfcMaterialClassificationRelationship> invAggClassifiedAs;
		public IfcLabel Name { get; private set; }
		public EdmAggregate<IfcMaterialDefinitionRepresentation> HasRepresentation { get { return (invAggHasRepresentation != null) ? ObjectStore.Get<EdmAggregate<IfcMaterialDefinitionRepresentation>>(invAggHasRepresentation) : null; } }
		public EdmAggregate<IfcMaterialClassificationRelationship> ClassifiedAs { get { return (invAggClassifiedAs != null) ? ObjectStore.Get<EdmAggregate<IfcMaterialClassificationRelationship>>(invAggClassifiedAs) : null; } }
		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			// The HasRepresentation and ClassifiedAs columns hold aggregate indices, loaded the
			// same way as other aggregates. A null column leaves the matching property returning
			// null.
			int? invAggIndexHasRepresentation = row.Field<int?>("HasRepresentation");
			if (invAggIndexHasRepresentation != null)
				this.invAggHasRepresentation = ObjectStore.Get<EdmAggregate<IfcMaterialDefinitionRepresentation>>((int)invAggIndexHasRepresentation, false);
			int? invAggIndexClassifiedAs = row.Field<int?>("ClassifiedAs");
			if (invAggIndexClassifiedAs != null)
				this.invAggClassifiedAs = ObjectStore.Get<EdmAggregate<IfcMaterialClassificationRelationship>>((int)invAggIndexClassifiedAs, false);
		}
	}

	/// <summary>
	/// Connects one material to an aggregate of classification notations. Both sides come from
	/// index columns and may each be absent.
	/// </summary>
	public class IfcMaterialClassificationRelationship : EdmInstance
	{
		EdmAggregate<IfcClassificationNotationSelect> aggMaterialClassifications;
		IfcMaterial refClassifiedMaterial;
		public EdmAggregate<IfcClassificationNotationSelect> MaterialClassifications { get { return (aggMaterialClassifications != null) ? ObjectStore.Get<EdmAggregate<IfcClassificationNotationSelect>>(aggMaterialClassifications) : null; } }
		public IfcMaterial ClassifiedMaterial { get { return (refClassifiedMaterial != null) ? ObjectStore.Get<IfcMaterial>(refClassifiedMaterial) : null; } }
		protected override void LoadValues(DataRow row)
		{
			int? aggIndexMaterialClassifications = row.Field<int?>("MaterialClassifications");
			if (aggIndexMaterialClassifications != null)
				this.aggMaterialClassifications = ObjectStore.Get<EdmAggregate<IfcClassificationNotationSelect>>((int)aggIndexMaterialClassifications, false);
			int? refIndexClassifiedMaterial = row.Field<int?>("ClassifiedMaterial");
			if (refIndexClassifiedMaterial != null)
				this.refClassifiedMaterial = ObjectStore.Get<IfcMaterial>((int)refIndexClassifiedMaterial, false);
		}
	}

	/// <summary>
	/// Base for representation holders: a name, a description and an aggregate of representations.
	/// It derives from EdmInstance and does not call base.LoadValues.
	/// </summary>
	public class IfcProductRepresentation : EdmInstance
	{
		EdmAggregate<IfcRepresentation> aggRepresentations;
		public IfcLabel Name { get; private set; }
		public IfcText Description { get; private set; }
		public EdmAggregate<IfcRepresentation> Representations { get { return (aggRepresentations != null) ? ObjectStore.Get<EdmAggregate<IfcRepresentation>>(aggRepresentations) : null; } }
		protected override void LoadValues(DataRow row)
		{
			// Name and Description are read as strings, with null when the column is DBNull, and
			// converted to IfcLabel and IfcText.
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			int? aggIndexRepresentations = row.Field<int?>("Representations");
			if (aggIndexRepresentations != null)
				this.aggRepresentations = ObjectStore.Get<EdmAggregate<IfcRepresentation>>((int)aggIndexRepresentations, false);
		}
	}

	/// <summary>
	/// A product representation that also points back to the material it represents.
	/// </summary>
	public class IfcMaterialDefinitionRepresentation : IfcProductRepresentation
	{
		IfcMaterial refRepresentedMaterial;
		public IfcMaterial RepresentedMaterial { get { return (refRepresentedMaterial != null) ? ObjectStore.Get<IfcMaterial>(refRepresentedMaterial) : null; } }
		protected override void LoadValues(DataRow row)
		{
			// Loads Name, Description and Representations through IfcProductRepresentation before
			// adding RepresentedMaterial.
			base.LoadValues(row);
			int? refIndexRepresentedMaterial = row.Field<int?>("RepresentedMaterial");
			if (refIndexRepresentedMaterial != null)
				this.refRepresentedMaterial = ObjectStore.Get<IfcMaterial>((int)refIndexRepresentedMaterial, false);
		}
	}

	/// <summary>
	/// One layer of a layer set: thickness, ventilation flag, material reference and an aggregate
	/// used to find the owning set.
	/// </summary>
	public class IfcMaterialLayer : EdmInstance, IfcMaterialSelect, IfcObjectReferenceSelect
	{
		IfcMaterial refMaterial;
		EdmAggregate<IfcMaterialLayerSet> invAggRefToMaterialLayerSet;
		public IfcPositiveLengthMeasure LayerThickness { get; private set; }
		public IfcLogical IsVentilated { get; private set; }
		public IfcMaterial Material { get { return (refMaterial != null) ? ObjectStore.Get<IfcMaterial>(refMaterial) : null; } }
		/// <summary>
		/// Turns the aggregate into a single value. It returns null when no index was loaded or the
		/// aggregate is empty, and otherwise only element 0. For example, an aggregate holding two
		/// layer sets yields the first and ignores the second.
		/// </summary>
		public IfcMaterialLayerSet ToMaterialLayerSet { get { if (invAggRefToMaterialLayerSet == null) return null; EdmAggregate<IfcMaterialLayerSet> invAggSelected = ObjectStore.Get<EdmAggregate<IfcMaterialLayerSet>>(invAggRefToMaterialLayerSet); if (invAggSelected.Count > 0) return invAggSelected[0]; return null;} }
		protected override void LoadValues(DataRow row)
		{
			this.LayerThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("LayerThickness");
			// The column is read as bool? and converted to IfcLogical, so it must be stored as a
			// boolean type for DataRow.Field to succeed.
			this.IsVentilated = (IfcLogical)row.Field<bool?>("IsVentilated");
			int? refIndexMaterial = row.Field<int?>("Material");
			if (refIndexMaterial != null)
				this.refMaterial = ObjectStore.Get<IfcMaterial>((int)refIndexMaterial, false);
			int? invAggIndexToMaterialLayerSet = row.Field<int?>("ToMaterialLayerSet");
			if (invAggIndexToMaterialLayerSet != null)
				this.invAggRefToMaterialLayerSet = ObjectStore.Get<EdmAggregate<IfcMaterialLayerSet>>((int)invAggIndexToMaterialLayerSet, false);
		}
	}

	/// <summary>
	/// A named, ordered set of layers held in one aggregate. Each IfcMaterialLayer can reach its
	/// set through ToMaterialLayerSet.
	/// </summary>
	public class IfcMaterialLayerSet : EdmInstance, IfcMaterialSelect
	{
		EdmAggregate<IfcMaterialLayer> aggMaterialLayers;
		public IfcLabel LayerSetName { get; private set; }
		public EdmAggregate<IfcMaterialLayer> MaterialLayers { get { return (aggMaterialLayers != null) ? ObjectStore.Get<EdmAggregate<IfcMaterialLayer>>(aggMaterialLayers) : null; } }
		protected override void LoadValues(DataRow row)
		{
			this.LayerSetName = (IfcLabel)row.Field<string>("LayerSetName");
			int? aggIndexMaterialLayers = row.Field<int?>("MaterialLayers");
			if (aggIndexMaterialLayers != null)
				this.aggMaterialLayers = ObjectStore.Get<EdmAggregate<IfcMaterialLayer>>((int)aggIndexMaterialLayers, false);
		}
	}

	/// <summary>
	/// Applies a layer set with a direction enum, a sense enum and an offset length.
	/// </summary>
	public class IfcMaterialLayerSetUsage : EdmInstance, IfcMaterialSelect
	{
		IfcMaterialLayerSet refForLayerSet;
		public IfcLayerSetDirectionEnum LayerSetDirection { get; private set; }
		public IfcDirectionSenseEnum DirectionSense { get; private set; }
		public IfcLengthMeasure OffsetFromReferenceLine { get; private set; }
		public IfcMaterialLayerSet ForLayerSet { get { return (refForLayerSet != null) ? ObjectStore.Get<IfcMaterialLayerSet>(refForLayerSet) : null; } }
		protected override void LoadValues(DataRow row)
		{
			// Each enum falls back to its default on a null or empty column. An invalid name
			// throws and stops the load before OffsetFromReferenceLine and ForLayerSet are read.
			string __LayerSetDirection = row.Field<string>("LayerSetDirection");
			if (!string.IsNullOrEmpty(__LayerSetDirection))
				this.LayerSetDirection = (IfcLayerSetDirectionEnum)Enum.Parse(typeof(IfcLayerSetDirectionEnum), __LayerSetDirection);
			string __DirectionSense = row.Field<string>("DirectionSense");
			if (!string.IsNullOrEmpty(__DirectionSense))
				this.DirectionSense = (IfcDirectionSenseEnum)Enum.Parse(typeof(IfcDirectionSenseEnum), __DirectionSense);
			this.OffsetFromReferenceLine = (IfcLengthMeasure)row.Field<decimal?>("OffsetFromReferenceLine");
			int? refIndexForLayerSet = row.Field<int?>("ForLayerSet");
			if (refIndexForLayerSet != null)
				this.refForLayerSet = ObjectStore.Get<IfcMaterialLayerSet>((int)refIndexForLayerSet, false);
		}
	}

	/// <summary>
	/// A plain list of materials loaded from a single aggregate index.
	/// </summary>
	public class IfcMaterialList : EdmInstance, IfcMaterialSelect, IfcObjectReferenceSelect
	{
		EdmAggregate<IfcMaterial> aggMaterials;
		public EdmAggregate<IfcMaterial> Materials { get { return (aggMaterials != null) ? ObjectStore.Get<EdmAggregate<IfcMaterial>>(aggMaterials) : null; } }
		protected override void LoadValues(DataRow row)
		{
			int? aggIndexMaterials = row.Field<int?>("Materials");
			if (aggIndexMaterials != null)
				this.aggMaterials = ObjectStore.Get<EdmAggregate<IfcMaterial>>((int)aggIndexMaterials, false);
		}
	}

	public class IfcMeasureWithUnit : EdmInstance, IfcAppliedValueSelect, IfcConditionCriterionSelect, IfcMetricValueSelect
	{
		protected override void LoadValues(DataRow row)
		{
		}
	}

	/// <summary>
	/// Adds five decimal-valued mechanical properties on top of the inherited material-properties
	/// columns.
	/// </summary>
	public class IfcMechanicalMaterialProperties : IfcMaterialProperties
	{
		public IfcDynamicViscosityMeasure DynamicViscosity { get; private set; }
		public IfcModulusOfElasticityMeasure YoungModulus { get; private set; }
		public IfcModulusOfElasticityMeasure ShearModulus { get; private set; }
		public IfcPositiveRatioMeasure PoissonRatio { get; private set; }
		public IfcThermalExpansionCoefficientMeasure ThermalExpansionCoefficient { get; private set; }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Every column is read as decimal? and cast to its measure type. Young's and shear
			// moduli share the IfcModulusOfElasticityMeasure type but come from separate columns.
			this.DynamicViscosity = (IfcDynamicViscosityMeasure)row.Field<decimal?>("DynamicViscosity");
			this.YoungModulus = (IfcModulusOfElasticityMeasure)row.Field<decimal?>("YoungModulus");
			this.ShearModulus = (IfcModulusOfElasticityMeasure)row.Field<decimal?>("ShearModulus");
			this.PoissonRatio = (IfcPositiveRatioMeasure)row.Field<decimal?>("PoissonRatio");
			this.ThermalExpansionCoefficient = (IfcThermalExpansionCoefficientMeasure)row.Field<decimal?>("ThermalExpansionCoefficient");
		}
	}

	/// <summary>
	/// Concrete-specific properties on top of the general mechanical ones. The base chain loads
	/// those first.
	/// </summary>
	public class IfcMechanicalConcreteMaterialProperties : IfcMechanicalMaterialProperties
	{
		public IfcPressureMeasure CompressiveStrength { get; private set; }
		public IfcPositiveLengthMeasure MaxAggregateSize { get; private set; }
		public IfcText AdmixturesDescription { get; private set; }
		public IfcText Workability { get; private set; }
		public IfcNormalisedRatioMeasure ProtectivePoreRatio { get; private set; }
		public IfcText WaterImpermeability { get; private set; }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Numeric columns are read as decimal?, while the three descriptive columns are read
			// as strings. A column stored with the other type makes DataRow.Field throw.
			this.CompressiveStrength = (IfcPressureMeasure)row.Field<decimal?>("CompressiveStrength");
			this.MaxAggregateSize = (IfcPositiveLengthMeasure)row.Field<decimal?>("MaxAggregateSize");
			this.AdmixturesDescription = (IfcText)row.Field<string>("AdmixturesDescription");
			this.Workability = (IfcText)row.Field<string>("Workability");
			this.ProtectivePoreRatio = (IfcNormalisedRatioMeasure)row.Field<decimal?>("ProtectivePoreRatio");
			this.WaterImpermeability = (IfcText)row.Field<string>("WaterImpermeability");
		}
	}

	/// <summary>
	/// A fastener with nominal diameter and length, loaded after the inherited IfcFastener columns.
	/// </summary>
	public class IfcMechanicalFastener : IfcFastener
	{
		public IfcPositiveLengthMeasure NominalDiameter { get; private set; }
		public IfcPositiveLengthMeasure NominalLength { get; private set; }
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.NominalDiameter = (IfcPositiveLengthMeasure)row.Field<decimal?>("NominalDiameter");
			this.NominalLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("NominalLength");
		}
	}

	/// <summary>
	/// Adds no columns, so loading is entirely inherited from IfcFastenerType.
	/// </summary>
	public class IfcMechanicalFastenerType : IfcFastenerType
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}

}
