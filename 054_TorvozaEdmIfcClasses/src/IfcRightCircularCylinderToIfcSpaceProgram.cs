/*
 * Entity classes that fill their attributes from one DataRow each, through a LoadValues override.
 * Numeric and text columns are read with Field<T> and cast to the model's measure and label types.
 * Enum columns are parsed by name only when the string is non-empty. Integer object-id columns
 * become references in one of two ways: they are resolved at load time with ObjectStore.Get(id,
 * false), or they are kept as EdmUnknown wrappers and resolved in the property getter. Every
 * reference getter returns null when the row had no id, and otherwise calls ObjectStore.Get again
 * on each read. All properties keep their defaults until LoadValues has run.
 */
using System;
using System.Data;
using System.Data.Common;


namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Holds two positive-length values taken directly from the row. Inherited attributes are left to
/// the base LoadValues, which runs first.
/// </summary>
public class IfcRightCircularCylinder : IfcCsgPrimitive3D { // ENTITY
    public IfcPositiveLengthMeasure Height { get; private set; } // DERIVED: Height : IfcPositiveLengthMeasure;
    public IfcPositiveLengthMeasure Radius { get; private set; } // DERIVED: Radius : IfcPositiveLengthMeasure;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        // Field<decimal?> turns a DBNull column into null instead of throwing. The explicit cast
        // to IfcPositiveLengthMeasure then receives that null, so what an absent height becomes is
        // decided by that conversion. A column missing from the table, or one holding a
        // non-decimal type, makes Field throw.
        Height = (IfcPositiveLengthMeasure)row.Field<System.Nullable<decimal>>("Height");
        Radius = (IfcPositiveLengthMeasure)row.Field<System.Nullable<decimal>>("Radius");
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Adds one enum attribute to the building-element columns loaded by the base class.
/// </summary>
public class IfcRoof : IfcBuildingElement { // ENTITY
    public IfcRoofTypeEnum ShapeType { get; private set; } // DERIVED: ShapeType : IfcRoofTypeEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempShapeType = row.Field<string>("ShapeType");
        // A null or empty string skips parsing, so ShapeType keeps the enum's default value rather
        // than failing the load.
        if (!String.IsNullOrEmpty(tempShapeType)) {
            // Enum.Parse is case-sensitive in this overload and throws ArgumentException for a
            // name the enum does not define, which aborts the rest of the load. A digit string
            // such as "2" is also accepted and becomes that underlying value, even if no named
            // member has it.
            ShapeType = (IfcRoofTypeEnum)Enum.Parse(typeof(IfcRoofTypeEnum), tempShapeType);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Stores a single radius on top of the edge-feature columns handled by the base LoadValues.
/// </summary>
public class IfcRoundedEdgeFeature : IfcEdgeFeature { // ENTITY
    public IfcPositiveLengthMeasure Radius { get; private set; } // DERIVED: Radius : IfcPositiveLengthMeasure;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        Radius = (IfcPositiveLengthMeasure)row.Field<System.Nullable<decimal>>("Radius");
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Extends the rectangle profile with one rounding radius. Its width and height columns are read by
/// IfcRectangleProfileDef.LoadValues, which runs before this class's own column.
/// </summary>
public class IfcRoundedRectangleProfileDef : IfcRectangleProfileDef { // ENTITY
    public IfcPositiveLengthMeasure RoundingRadius { get; private set; } // DERIVED: RoundingRadius : IfcPositiveLengthMeasure;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        RoundingRadius = (IfcPositiveLengthMeasure)row.Field<System.Nullable<decimal>>("RoundingRadius");
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Reads two enum attributes independently, each guarded against null or empty text.
/// </summary>
public class IfcSIUnit : IfcNamedUnit { // ENTITY
    public IfcSIPrefix Prefix { get; private set; } // DERIVED: Prefix : IfcSIPrefix;
    public IfcSIUnitName Name { get; private set; } // DERIVED: Name : IfcSIUnitName;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempPrefix = row.Field<string>("Prefix");
        if (!String.IsNullOrEmpty(tempPrefix)) {
            // If Prefix holds an unknown name, Enum.Parse throws here and Name is never read, so
            // the two attributes do not load independently on failure.
            Prefix = (IfcSIPrefix)Enum.Parse(typeof(IfcSIPrefix), tempPrefix);
        }
        string tempName = row.Field<string>("Name");
        if (!String.IsNullOrEmpty(tempName)) {
            // An empty Name column leaves Name at its default enum value, the same as an absent
            // Prefix. A caller cannot tell "unset" from the enum's zero member by looking at the
            // property alone.
            Name = (IfcSIUnitName)Enum.Parse(typeof(IfcSIUnitName), tempName);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Same guarded enum pattern as the other type classes: empty text keeps the default, and an
/// unknown name throws.
/// </summary>
public class IfcSanitaryTerminalType : IfcFlowTerminalType { // ENTITY
    public IfcSanitaryTerminalTypeEnum PredefinedType { get; private set; } // DERIVED: PredefinedType : IfcSanitaryTerminalTypeEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempPredefinedType = row.Field<string>("PredefinedType");
        if (!String.IsNullOrEmpty(tempPredefinedType)) {
            PredefinedType = (IfcSanitaryTerminalTypeEnum)Enum.Parse(typeof(IfcSanitaryTerminalTypeEnum), tempPredefinedType);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Combines nine scalar schedule values with one relation reference, which is resolved at load time
/// and narrowed to a single element by its getter.
/// </summary>
public class IfcScheduleTimeControl : IfcControl { // ENTITY
    public IfcTimeMeasure ScheduleDuration { get; private set; } // DERIVED: ScheduleDuration : IfcTimeMeasure;
    public IfcTimeMeasure ActualDuration { get; private set; } // DERIVED: ActualDuration : IfcTimeMeasure;
    public IfcTimeMeasure RemainingTime { get; private set; } // DERIVED: RemainingTime : IfcTimeMeasure;
    public IfcTimeMeasure FreeFloat { get; private set; } // DERIVED: FreeFloat : IfcTimeMeasure;
    public IfcTimeMeasure TotalFloat { get; private set; } // DERIVED: TotalFloat : IfcTimeMeasure;
    /// <summary>
    /// Read as bool? without any conversion, so a DBNull column gives null here. The measure
    /// properties around it instead pass their null through a cast.
    /// </summary>
    public System.Nullable<bool> IsCritical { get; private set; } // DERIVED: IsCritical : Nullable<IfcBoolean>;
    public IfcTimeMeasure StartFloat { get; private set; } // DERIVED: StartFloat : IfcTimeMeasure;
    public IfcTimeMeasure FinishFloat { get; private set; } // DERIVED: FinishFloat : IfcTimeMeasure;
    public IfcPositiveRatioMeasure Completion { get; private set; } // DERIVED: Completion : IfcPositiveRatioMeasure;
    /// <summary>
    /// Holds the aggregate object fetched during LoadValues. It stays null when the row's id column
    /// was null, which the getter below checks first.
    /// </summary>
    private EdmAggregate<IfcRelAssignsTasks> invAggRefScheduleTimeControlAssigned; // INVERSE: RefScheduleTimeControlAssigned : IfcRelAssignsTasks;
    /// <summary>
    /// Exposes one element of an aggregate rather than the aggregate itself.
    /// </summary>
    public IfcRelAssignsTasks ScheduleTimeControlAssigned {
        get {
            if (invAggRefScheduleTimeControlAssigned == null) {
                return null;
            }
            // Each read goes back through ObjectStore.Get with the stored aggregate, so the count
            // is checked on what the store returns now, not on a cached copy.
            EdmAggregate<IfcRelAssignsTasks> tempAggRef = ObjectStore.Get<EdmAggregate<IfcRelAssignsTasks>>(invAggRefScheduleTimeControlAssigned);
            // With a count of 0 the getter returns null. With a count of 3 it returns element 0,
            // and elements 1 and 2 cannot be reached through this property.
            if (tempAggRef.Count > 0) {
                return tempAggRef[0];
            } else {
                return null;
            }
        }
    }
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        ScheduleDuration = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("ScheduleDuration");
        ActualDuration = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("ActualDuration");
        RemainingTime = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("RemainingTime");
        FreeFloat = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("FreeFloat");
        TotalFloat = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("TotalFloat");
        IsCritical = row.Field<System.Nullable<bool>>("IsCritical");
        StartFloat = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("StartFloat");
        FinishFloat = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("FinishFloat");
        Completion = (IfcPositiveRatioMeasure)row.Field<System.Nullable<decimal>>("Completion");
        // The column is named ScheduleTimeControlAssigned while the field carries a Ref prefix. A
        // rename on either side must keep this string in step with the table.
        System.Nullable<int> tempOID_RefScheduleTimeControlAssigned = row.Field<System.Nullable<int>>("ScheduleTimeControlAssigned");
        if (tempOID_RefScheduleTimeControlAssigned != null) {
            // Resolution happens here, during the load, rather than lazily in the getter as the
            // EdmUnknown references elsewhere in this file do.
            invAggRefScheduleTimeControlAssigned = ObjectStore.Get<EdmAggregate<IfcRelAssignsTasks>>((int)tempOID_RefScheduleTimeControlAssigned, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Derives straight from EdmInstance and keeps its two profile references as unresolved ids until
/// they are read.
/// </summary>
public class IfcSectionProperties : EdmInstance { // ENTITY
    /// <summary>
    /// EdmUnknown wraps only the integer id from the row. Turning it into an IfcProfileDef is
    /// deferred to the getter.
    /// </summary>
    private EdmUnknown refStartProfile; // SIMPLE: StartProfile : IfcProfileDef;
    public IfcProfileDef StartProfile {
        get {
            if (refStartProfile == null) {
                return null;
            }
            // Every read hands the wrapper to ObjectStore.Get<IfcProfileDef>. Whether the result
            // is cached, and what happens if the id names an object of another type, is left to
            // the store.
            return ObjectStore.Get<IfcProfileDef>(refStartProfile);
        }
    }
    private EdmUnknown refEndProfile; // SIMPLE: EndProfile : IfcProfileDef;
    public IfcProfileDef EndProfile {
        get {
            if (refEndProfile == null) {
                return null;
            }
            return ObjectStore.Get<IfcProfileDef>(refEndProfile);
        }
    }
    public IfcSectionTypeEnum SectionType { get; private set; } // COMMON: SectionType : IfcSectionTypeEnum;
    /// <summary>
    /// Does not call base.LoadValues, unlike the subclasses of other entity types in this file, so
    /// only the three columns named here are read.
    /// </summary>
    protected override void LoadValues(DataRow row) {
        string tempSectionType = row.Field<string>("SectionType");
        if (!String.IsNullOrEmpty(tempSectionType)) {
            // SectionType is parsed before the references are recorded. An invalid name therefore
            // throws while both profile fields are still null.
            SectionType = (IfcSectionTypeEnum)Enum.Parse(typeof(IfcSectionTypeEnum), tempSectionType);
        }
        System.Nullable<int> tempOID_StartProfile = row.Field<System.Nullable<int>>("StartProfile");
        if (tempOID_StartProfile != null) {
            // Only the id is stored. No lookup happens at load time, so a dangling id is not
            // detected until StartProfile is read.
            refStartProfile = new EdmUnknown((int)tempOID_StartProfile);
        }
        System.Nullable<int> tempOID_EndProfile = row.Field<System.Nullable<int>>("EndProfile");
        if (tempOID_EndProfile != null) {
            // Same deferred handling as the start profile. The two ids are read from separate
            // columns and are not compared with each other.
            refEndProfile = new EdmUnknown((int)tempOID_EndProfile);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Also derives directly from EdmInstance. It mixes three lengths, an enum, an eagerly resolved
/// section reference and an aggregate of bar properties.
/// </summary>
public class IfcSectionReinforcementProperties : EdmInstance { // ENTITY
    public IfcLengthMeasure LongitudinalStartPosition { get; private set; } // DERIVED: LongitudinalStartPosition : IfcLengthMeasure;
    public IfcLengthMeasure LongitudinalEndPosition { get; private set; } // DERIVED: LongitudinalEndPosition : IfcLengthMeasure;
    public IfcLengthMeasure TransversePosition { get; private set; } // DERIVED: TransversePosition : IfcLengthMeasure;
    public IfcReinforcingBarRoleEnum ReinforcementRole { get; private set; } // DERIVED: ReinforcementRole : IfcReinforcingBarRoleEnum;
    /// <summary>
    /// Unlike the EdmUnknown fields in IfcSectionProperties, this field is typed as the target
    /// class and filled with an object from the store during load.
    /// </summary>
    private IfcSectionProperties refSectionDefinition; // SIMPLE: SectionDefinition : IfcSectionProperties;
    public IfcSectionProperties SectionDefinition {
        get {
            if (refSectionDefinition == null) {
                return null;
            }
            // The stored object is passed back to ObjectStore.Get on every read instead of being
            // returned directly.
            return ObjectStore.Get<IfcSectionProperties>(refSectionDefinition);
        }
    }
    private EdmAggregate<IfcReinforcementBarProperties> aggCrossSectionReinforcementDefinitions; // AGGR: CrossSectionReinforcementDefinitions : IfcReinforcementBarProperties;
    public EdmAggregate<IfcReinforcementBarProperties> CrossSectionReinforcementDefinitions {
        get {
            if (aggCrossSectionReinforcementDefinitions == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcReinforcementBarProperties>>(aggCrossSectionReinforcementDefinitions);
        }
    }
    /// <summary>
    /// No base.LoadValues call, so nothing beyond these columns is populated by this override.
    /// </summary>
    protected override void LoadValues(DataRow row) {
        LongitudinalStartPosition = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("LongitudinalStartPosition");
        LongitudinalEndPosition = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("LongitudinalEndPosition");
        TransversePosition = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("TransversePosition");
        string tempReinforcementRole = row.Field<string>("ReinforcementRole");
        if (!String.IsNullOrEmpty(tempReinforcementRole)) {
            // An unknown role name throws here, after the three positions are set but before
            // SectionDefinition and the aggregate are fetched.
            ReinforcementRole = (IfcReinforcingBarRoleEnum)Enum.Parse(typeof(IfcReinforcingBarRoleEnum), tempReinforcementRole);
        }
        System.Nullable<int> tempOID_SectionDefinition = row.Field<System.Nullable<int>>("SectionDefinition");
        if (tempOID_SectionDefinition != null) {
            // Fetched during load with false as the second argument, the same call shape used for
            // every eager reference in this file.
            refSectionDefinition = ObjectStore.Get<IfcSectionProperties>((int)tempOID_SectionDefinition, false);
        }
        System.Nullable<int> tempOID_CrossSectionReinforcementDefinitions = row.Field<System.Nullable<int>>("CrossSectionReinforcementDefinitions");
        if (tempOID_CrossSectionReinforcementDefinitions != null) {
            // The aggregate is fetched as a whole from its own object id. Its element count is not
            // checked here.
            aggCrossSectionReinforcementDefinitions = ObjectStore.Get<EdmAggregate<IfcReinforcementBarProperties>>((int)tempOID_CrossSectionReinforcementDefinitions, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Mixes one deferred curve reference with two aggregates that are resolved during load.
/// </summary>
public class IfcSectionedSpine : IfcGeometricRepresentationItem { // ENTITY
    /// <summary>
    /// Kept as an EdmUnknown id, so the composite curve is looked up only when SpineCurve is read.
    /// </summary>
    private EdmUnknown refSpineCurve; // SIMPLE: SpineCurve : IfcCompositeCurve;
    public IfcCompositeCurve SpineCurve {
        get {
            if (refSpineCurve == null) {
                return null;
            }
            return ObjectStore.Get<IfcCompositeCurve>(refSpineCurve);
        }
    }
    /// <summary>
    /// Cross sections and their positions are loaded from two separate columns. Nothing here checks
    /// that the aggregates have matching counts or pairs their elements.
    /// </summary>
    private EdmAggregate<IfcProfileDef> aggCrossSections; // AGGR: CrossSections : IfcProfileDef;
    public EdmAggregate<IfcProfileDef> CrossSections {
        get {
            if (aggCrossSections == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcProfileDef>>(aggCrossSections);
        }
    }
    /// <summary>
    /// Resolved at load, like CrossSections. It returns null when the row's column was null, not an
    /// empty aggregate.
    /// </summary>
    private EdmAggregate<IfcAxis2Placement3D> aggCrossSectionPositions; // AGGR: CrossSectionPositions : IfcAxis2Placement3D;
    public EdmAggregate<IfcAxis2Placement3D> CrossSectionPositions {
        get {
            if (aggCrossSectionPositions == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcAxis2Placement3D>>(aggCrossSectionPositions);
        }
    }
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        System.Nullable<int> tempOID_SpineCurve = row.Field<System.Nullable<int>>("SpineCurve");
        if (tempOID_SpineCurve != null) {
            refSpineCurve = new EdmUnknown((int)tempOID_SpineCurve);
        }
        System.Nullable<int> tempOID_CrossSections = row.Field<System.Nullable<int>>("CrossSections");
        if (tempOID_CrossSections != null) {
            aggCrossSections = ObjectStore.Get<EdmAggregate<IfcProfileDef>>((int)tempOID_CrossSections, false);
        }
        System.Nullable<int> tempOID_CrossSectionPositions = row.Field<System.Nullable<int>>("CrossSectionPositions");
        if (tempOID_CrossSectionPositions != null) {
            aggCrossSectionPositions = ObjectStore.Get<EdmAggregate<IfcAxis2Placement3D>>((int)tempOID_CrossSectionPositions, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// One guarded enum attribute on top of the distribution-control type columns loaded by the base.
/// </summary>
public class IfcSensorType : IfcDistributionControlElementType { // ENTITY
    public IfcSensorTypeEnum PredefinedType { get; private set; } // DERIVED: PredefinedType : IfcSensorTypeEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempPredefinedType = row.Field<string>("PredefinedType");
        if (!String.IsNullOrEmpty(tempPredefinedType)) {
            PredefinedType = (IfcSensorTypeEnum)Enum.Parse(typeof(IfcSensorTypeEnum), tempPredefinedType);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Loads a life-type enum and a duration. The enum is parsed first.
/// </summary>
public class IfcServiceLife : IfcControl { // ENTITY
    public IfcServiceLifeTypeEnum ServiceLifeType { get; private set; } // DERIVED: ServiceLifeType : IfcServiceLifeTypeEnum;
    public IfcTimeMeasure ServiceLifeDuration { get; private set; } // DERIVED: ServiceLifeDuration : IfcTimeMeasure;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempServiceLifeType = row.Field<string>("ServiceLifeType");
        if (!String.IsNullOrEmpty(tempServiceLifeType)) {
            ServiceLifeType = (IfcServiceLifeTypeEnum)Enum.Parse(typeof(IfcServiceLifeTypeEnum), tempServiceLifeType);
        }
        // Read after the enum, so an unparseable ServiceLifeType throws before the duration is
        // assigned.
        ServiceLifeDuration = (IfcTimeMeasure)row.Field<System.Nullable<decimal>>("ServiceLifeDuration");
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Adds one guarded enum to the property-set-definition columns read by the base class.
/// </summary>
public class IfcServiceLifeFactor : IfcPropertySetDefinition { // ENTITY
    public IfcServiceLifeFactorTypeEnum PredefinedType { get; private set; } // DERIVED: PredefinedType : IfcServiceLifeFactorTypeEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempPredefinedType = row.Field<string>("PredefinedType");
        if (!String.IsNullOrEmpty(tempPredefinedType)) {
            PredefinedType = (IfcServiceLifeFactorTypeEnum)Enum.Parse(typeof(IfcServiceLifeFactorTypeEnum), tempPredefinedType);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Its ShapeRepresentations aggregate holds IfcShapeModel objects, and IfcShapeModel's
/// OfShapeAspect aggregate points back to IfcShapeAspect. Both sides are loaded from their own rows
/// by id.
/// </summary>
public class IfcShapeAspect : EdmInstance { // ENTITY
    private EdmAggregate<IfcShapeModel> aggShapeRepresentations; // AGGR: ShapeRepresentations : IfcShapeModel;
    public EdmAggregate<IfcShapeModel> ShapeRepresentations {
        get {
            if (aggShapeRepresentations == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcShapeModel>>(aggShapeRepresentations);
        }
    }
    public IfcLabel Name { get; private set; } // COMMON: Name : IfcLabel;
    public IfcText Description { get; private set; } // COMMON: Description : IfcText;
    /// <summary>
    /// Read as bool?, so a DBNull column stays null, while true and false pass through unchanged.
    /// </summary>
    public System.Nullable<bool> ProductDefinitional { get; private set; } // COMMON: ProductDefinitional : Nullable<IfcLogical>;
    private IfcProductDefinitionShape refPartOfProductDefinitionShape; // SIMPLE: PartOfProductDefinitionShape : IfcProductDefinitionShape;
    public IfcProductDefinitionShape PartOfProductDefinitionShape {
        get {
            if (refPartOfProductDefinitionShape == null) {
                return null;
            }
            return ObjectStore.Get<IfcProductDefinitionShape>(refPartOfProductDefinitionShape);
        }
    }
    /// <summary>
    /// Derives from EdmInstance and does not call base.LoadValues. All five attributes come from
    /// the columns read below.
    /// </summary>
    protected override void LoadValues(DataRow row) {
        // A null string column is handed to the IfcLabel conversion as null. The result for an
        // absent name is whatever that conversion produces.
        Name = (IfcLabel)row.Field<string>("Name");
        Description = (IfcText)row.Field<string>("Description");
        ProductDefinitional = row.Field<System.Nullable<bool>>("ProductDefinitional");
        System.Nullable<int> tempOID_ShapeRepresentations = row.Field<System.Nullable<int>>("ShapeRepresentations");
        if (tempOID_ShapeRepresentations != null) {
            aggShapeRepresentations = ObjectStore.Get<EdmAggregate<IfcShapeModel>>((int)tempOID_ShapeRepresentations, false);
        }
        System.Nullable<int> tempOID_PartOfProductDefinitionShape = row.Field<System.Nullable<int>>("PartOfProductDefinitionShape");
        if (tempOID_PartOfProductDefinitionShape != null) {
            // Resolved during load rather than kept as an EdmUnknown id, so the product shape
            // object is obtained before the getter is first used.
            refPartOfProductDefinitionShape = ObjectStore.Get<IfcProductDefinitionShape>((int)tempOID_PartOfProductDefinitionShape, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Abstract base whose only addition is the inverse aggregate of aspects that reference this shape
/// model.
/// </summary>
public abstract class IfcShapeModel : IfcRepresentation { // ABSTRACT SUPERTYPE OF(ONEOF(IfcShapeRepresentation))
    private EdmAggregate<IfcShapeAspect> invAggOfShapeAspect; // INVERSE: OfShapeAspect : IfcShapeAspect;
    public EdmAggregate<IfcShapeAspect> OfShapeAspect {
        get {
            if (invAggOfShapeAspect == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcShapeAspect>>(invAggOfShapeAspect);
        }
    }
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        System.Nullable<int> tempOID_OfShapeAspect = row.Field<System.Nullable<int>>("OfShapeAspect");
        if (tempOID_OfShapeAspect != null) {
            // Stays null when the column is null, and the getter then returns null instead of an
            // empty aggregate.
            invAggOfShapeAspect = ObjectStore.Get<EdmAggregate<IfcShapeAspect>>((int)tempOID_OfShapeAspect, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Adds no columns. The override only forwards to IfcShapeModel, which loads the inverse aspect
/// aggregate.
/// </summary>
public class IfcShapeRepresentation : IfcShapeModel { // ENTITY
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Holds a single aggregate of shells that is fetched during load.
/// </summary>
public class IfcShellBasedSurfaceModel : IfcGeometricRepresentationItem { // ENTITY
    private EdmAggregate<IfcShell> aggSbsmBoundary; // AGGR: SbsmBoundary : IfcShell;
    public EdmAggregate<IfcShell> SbsmBoundary {
        get {
            if (aggSbsmBoundary == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcShell>>(aggSbsmBoundary);
        }
    }
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        System.Nullable<int> tempOID_SbsmBoundary = row.Field<System.Nullable<int>>("SbsmBoundary");
        if (tempOID_SbsmBoundary != null) {
            // A null id leaves the field null, and the SbsmBoundary getter then returns null.
            aggSbsmBoundary = ObjectStore.Get<EdmAggregate<IfcShell>>((int)tempOID_SbsmBoundary, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Loads two scalar values and three references. All references are resolved at load time.
/// </summary>
public class IfcSite : IfcSpatialStructureElement { // ENTITY
    /// <summary>
    /// Despite the refAgg prefix, the field holds one IfcCompoundPlaneAngleMeasure object fetched
    /// from the store, not an EdmAggregate wrapper.
    /// </summary>
    private IfcCompoundPlaneAngleMeasure refAggRefLatitude; // OPTION/AGR/UNIQUE:RefLatitude : IfcCompoundPlaneAngleMeasure;
    public IfcCompoundPlaneAngleMeasure RefLatitude {
        get {
            if (refAggRefLatitude == null) {
                return null;
            }
            return ObjectStore.Get<IfcCompoundPlaneAngleMeasure>(refAggRefLatitude);
        }
    }
    private IfcCompoundPlaneAngleMeasure refAggRefLongitude; // OPTION/AGR/UNIQUE:RefLongitude : IfcCompoundPlaneAngleMeasure;
    public IfcCompoundPlaneAngleMeasure RefLongitude {
        get {
            if (refAggRefLongitude == null) {
                return null;
            }
            return ObjectStore.Get<IfcCompoundPlaneAngleMeasure>(refAggRefLongitude);
        }
    }
    private IfcPostalAddress refSiteAddress; // OPTION/SIMPLE: SiteAddress : IfcPostalAddress;
    public IfcPostalAddress SiteAddress {
        get {
            if (refSiteAddress == null) {
                return null;
            }
            return ObjectStore.Get<IfcPostalAddress>(refSiteAddress);
        }
    }
    /// <summary>
    /// Both scalars are assigned before any reference is looked up, so they are set even if a later
    /// ObjectStore.Get throws.
    /// </summary>
    public IfcLengthMeasure RefElevation { get; private set; } // DERIVED: RefElevation : Nullable<IfcLengthMeasure>;
    public IfcLabel LandTitleNumber { get; private set; } // DERIVED: LandTitleNumber : Nullable<IfcLabel>;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        RefElevation = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("RefElevation");
        LandTitleNumber = (IfcLabel)row.Field<string>("LandTitleNumber");
        System.Nullable<int> tempOID_RefLatitude = row.Field<System.Nullable<int>>("RefLatitude");
        if (tempOID_RefLatitude != null) {
            // Latitude and longitude come from independent columns. Either may be present without
            // the other, and each getter returns null on its own.
            refAggRefLatitude = ObjectStore.Get<IfcCompoundPlaneAngleMeasure>((int)tempOID_RefLatitude, false);
        }
        System.Nullable<int> tempOID_RefLongitude = row.Field<System.Nullable<int>>("RefLongitude");
        if (tempOID_RefLongitude != null) {
            refAggRefLongitude = ObjectStore.Get<IfcCompoundPlaneAngleMeasure>((int)tempOID_RefLongitude, false);
        }
        System.Nullable<int> tempOID_SiteAddress = row.Field<System.Nullable<int>>("SiteAddress");
        if (tempOID_SiteAddress != null) {
            // Resolved eagerly like the angle measures. A row with no address id leaves
            // SiteAddress returning null.
            refSiteAddress = ObjectStore.Get<IfcPostalAddress>((int)tempOID_SiteAddress, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Uses the same IfcSlabTypeEnum and column name as IfcSlabType. The same text yields the same
/// value in both classes.
/// </summary>
public class IfcSlab : IfcBuildingElement { // ENTITY
    public IfcSlabTypeEnum PredefinedType { get; private set; } // DERIVED: PredefinedType : IfcSlabTypeEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempPredefinedType = row.Field<string>("PredefinedType");
        if (!String.IsNullOrEmpty(tempPredefinedType)) {
            PredefinedType = (IfcSlabTypeEnum)Enum.Parse(typeof(IfcSlabTypeEnum), tempPredefinedType);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Mirror of IfcSlab's enum handling on a building-element type instead of an occurrence.
/// </summary>
public class IfcSlabType : IfcBuildingElementType { // ENTITY
    public IfcSlabTypeEnum PredefinedType { get; private set; } // DERIVED: PredefinedType : IfcSlabTypeEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempPredefinedType = row.Field<string>("PredefinedType");
        if (!String.IsNullOrEmpty(tempPredefinedType)) {
            PredefinedType = (IfcSlabTypeEnum)Enum.Parse(typeof(IfcSlabTypeEnum), tempPredefinedType);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Three independent slippage lengths with no enum or reference columns.
/// </summary>
public class IfcSlippageConnectionCondition : IfcStructuralConnectionCondition { // ENTITY
    public IfcLengthMeasure SlippageX { get; private set; } // DERIVED: SlippageX : Nullable<IfcLengthMeasure>;
    public IfcLengthMeasure SlippageY { get; private set; } // DERIVED: SlippageY : Nullable<IfcLengthMeasure>;
    public IfcLengthMeasure SlippageZ { get; private set; } // DERIVED: SlippageZ : Nullable<IfcLengthMeasure>;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        // Each axis is read separately. A DBNull in one column does not affect the other two, and
        // each null goes through the IfcLengthMeasure cast.
        SlippageX = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("SlippageX");
        SlippageY = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("SlippageY");
        SlippageZ = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("SlippageZ");
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Loads a flag, a scale enum and an aggregate of sound values. The aggregate is resolved last.
/// </summary>
public class IfcSoundProperties : IfcPropertySetDefinition { // ENTITY
    private EdmAggregate<IfcSoundValue> aggSoundValues; // AGGR: SoundValues : IfcSoundValue;
    public EdmAggregate<IfcSoundValue> SoundValues {
        get {
            if (aggSoundValues == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcSoundValue>>(aggSoundValues);
        }
    }
    public IfcBoolean IsAttenuating { get; private set; } // DERIVED: IsAttenuating : IfcBoolean;
    public IfcSoundScaleEnum SoundScale { get; private set; } // DERIVED: SoundScale : IfcSoundScaleEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        // The bool? from the row is cast to IfcBoolean. How a DBNull flag is represented depends
        // on that conversion, unlike the plain bool? properties elsewhere in this file.
        IsAttenuating = (IfcBoolean)row.Field<System.Nullable<bool>>("IsAttenuating");
        string tempSoundScale = row.Field<string>("SoundScale");
        if (!String.IsNullOrEmpty(tempSoundScale)) {
            // An unknown scale name throws before the SoundValues aggregate is fetched, so the
            // aggregate field stays null on that failure.
            SoundScale = (IfcSoundScaleEnum)Enum.Parse(typeof(IfcSoundScaleEnum), tempSoundScale);
        }
        System.Nullable<int> tempOID_SoundValues = row.Field<System.Nullable<int>>("SoundValues");
        if (tempOID_SoundValues != null) {
            aggSoundValues = ObjectStore.Get<EdmAggregate<IfcSoundValue>>((int)tempOID_SoundValues, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Holds a frequency and a time-series reference. The reference is kept as an unresolved id.
/// </summary>
public class IfcSoundValue : IfcPropertySetDefinition { // ENTITY
    private EdmUnknown refSoundLevelTimeSeries; // SIMPLE: SoundLevelTimeSeries : IfcTimeSeries;
    public IfcTimeSeries SoundLevelTimeSeries {
        get {
            if (refSoundLevelTimeSeries == null) {
                return null;
            }
            return ObjectStore.Get<IfcTimeSeries>(refSoundLevelTimeSeries);
        }
    }
    public IfcFrequencyMeasure Frequency { get; private set; } // DERIVED: Frequency : IfcFrequencyMeasure;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        Frequency = (IfcFrequencyMeasure)row.Field<System.Nullable<decimal>>("Frequency");
        System.Nullable<int> tempOID_SoundLevelTimeSeries = row.Field<System.Nullable<int>>("SoundLevelTimeSeries");
        if (tempOID_SoundLevelTimeSeries != null) {
            // Only the id is wrapped. The IfcTimeSeries is fetched from the store on each read of
            // SoundLevelTimeSeries.
            refSoundLevelTimeSeries = new EdmUnknown((int)tempOID_SoundLevelTimeSeries);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Adds an interior/exterior enum, an elevation and two inverse relation aggregates to the
/// spatial-element columns.
/// </summary>
public class IfcSpace : IfcSpatialStructureElement { // ENTITY
    public IfcInternalOrExternalEnum InteriorOrExteriorSpace { get; private set; } // COMMON: InteriorOrExteriorSpace : IfcInternalOrExternalEnum;
    public IfcLengthMeasure ElevationWithFlooring { get; private set; } // COMMON: ElevationWithFlooring : IfcLengthMeasure;
    private EdmAggregate<IfcRelCoversSpaces> invAggHasCoverings; // INVERSE: HasCoverings : IfcRelCoversSpaces;
    public EdmAggregate<IfcRelCoversSpaces> HasCoverings {
        get {
            if (invAggHasCoverings == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcRelCoversSpaces>>(invAggHasCoverings);
        }
    }
    private EdmAggregate<IfcRelSpaceBoundary> invAggBoundedBy; // INVERSE: BoundedBy : IfcRelSpaceBoundary;
    public EdmAggregate<IfcRelSpaceBoundary> BoundedBy {
        get {
            if (invAggBoundedBy == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcRelSpaceBoundary>>(invAggBoundedBy);
        }
    }
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempInteriorOrExteriorSpace = row.Field<string>("InteriorOrExteriorSpace");
        if (!String.IsNullOrEmpty(tempInteriorOrExteriorSpace)) {
            InteriorOrExteriorSpace = (IfcInternalOrExternalEnum)Enum.Parse(typeof(IfcInternalOrExternalEnum), tempInteriorOrExteriorSpace);
        }
        // Assigned after the enum parse, so an invalid InteriorOrExteriorSpace name leaves this
        // elevation and both aggregates unset.
        ElevationWithFlooring = (IfcLengthMeasure)row.Field<System.Nullable<decimal>>("ElevationWithFlooring");
        System.Nullable<int> tempOID_HasCoverings = row.Field<System.Nullable<int>>("HasCoverings");
        if (tempOID_HasCoverings != null) {
            // HasCoverings and BoundedBy are separate aggregates from separate columns. One may
            // load while the other stays null.
            invAggHasCoverings = ObjectStore.Get<EdmAggregate<IfcRelCoversSpaces>>((int)tempOID_HasCoverings, false);
        }
        System.Nullable<int> tempOID_BoundedBy = row.Field<System.Nullable<int>>("BoundedBy");
        if (tempOID_BoundedBy != null) {
            invAggBoundedBy = ObjectStore.Get<EdmAggregate<IfcRelSpaceBoundary>>((int)tempOID_BoundedBy, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Same guarded enum pattern as the other device type classes.
/// </summary>
public class IfcSpaceHeaterType : IfcEnergyConversionDeviceType { // ENTITY
    public IfcSpaceHeaterTypeEnum PredefinedType { get; private set; } // DERIVED: PredefinedType : IfcSpaceHeaterTypeEnum;
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        string tempPredefinedType = row.Field<string>("PredefinedType");
        if (!String.IsNullOrEmpty(tempPredefinedType)) {
            PredefinedType = (IfcSpaceHeaterTypeEnum)Enum.Parse(typeof(IfcSpaceHeaterTypeEnum), tempPredefinedType);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses

namespace Torvoza.Edm.IfcClasses
{
/// <summary>
/// Loads an identifier, three areas, a deferred location reference and two inverse requirement
/// aggregates.
/// </summary>
public class IfcSpaceProgram : IfcControl { // ENTITY
    public IfcIdentifier SpaceProgramIdentifier { get; private set; } // DERIVED: SpaceProgramIdentifier : IfcIdentifier;
    public IfcAreaMeasure MaxRequiredArea { get; private set; } // DERIVED: MaxRequiredArea : IfcAreaMeasure;
    public IfcAreaMeasure MinRequiredArea { get; private set; } // DERIVED: MinRequiredArea : IfcAreaMeasure;
    public IfcAreaMeasure StandardRequiredArea { get; private set; } // DERIVED: StandardRequiredArea : IfcAreaMeasure;
    /// <summary>
    /// Stored as an EdmUnknown id, so the spatial element is resolved only when RequestedLocation
    /// is read.
    /// </summary>
    private EdmUnknown refRequestedLocation; // SIMPLE: RequestedLocation : IfcSpatialStructureElement;
    public IfcSpatialStructureElement RequestedLocation {
        get {
            if (refRequestedLocation == null) {
                return null;
            }
            return ObjectStore.Get<IfcSpatialStructureElement>(refRequestedLocation);
        }
    }
    /// <summary>
    /// The From and To aggregates share an element type. They are kept apart only by their column
    /// names, so the two strings must not be swapped.
    /// </summary>
    private EdmAggregate<IfcRelInteractionRequirements> invAggHasInteractionReqsFrom; // INVERSE: HasInteractionReqsFrom : IfcRelInteractionRequirements;
    public EdmAggregate<IfcRelInteractionRequirements> HasInteractionReqsFrom {
        get {
            if (invAggHasInteractionReqsFrom == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcRelInteractionRequirements>>(invAggHasInteractionReqsFrom);
        }
    }
    private EdmAggregate<IfcRelInteractionRequirements> invAggHasInteractionReqsTo; // INVERSE: HasInteractionReqsTo : IfcRelInteractionRequirements;
    public EdmAggregate<IfcRelInteractionRequirements> HasInteractionReqsTo {
        get {
            if (invAggHasInteractionReqsTo == null) {
                return null;
            }
            return ObjectStore.Get<EdmAggregate<IfcRelInteractionRequirements>>(invAggHasInteractionReqsTo);
        }
    }
    protected override void LoadValues(DataRow row) {
        base.LoadValues(row);
        SpaceProgramIdentifier = (IfcIdentifier)row.Field<string>("SpaceProgramIdentifier");
        MaxRequiredArea = (IfcAreaMeasure)row.Field<System.Nullable<decimal>>("MaxRequiredArea");
        // The minimum, maximum and standard areas are read independently. No ordering such as the
        // minimum not exceeding the maximum is checked here.
        MinRequiredArea = (IfcAreaMeasure)row.Field<System.Nullable<decimal>>("MinRequiredArea");
        StandardRequiredArea = (IfcAreaMeasure)row.Field<System.Nullable<decimal>>("StandardRequiredArea");
        System.Nullable<int> tempOID_RequestedLocation = row.Field<System.Nullable<int>>("RequestedLocation");
        if (tempOID_RequestedLocation != null) {
            // No lookup at load time. An id with no matching object surfaces only through
            // ObjectStore.Get when the property is read.
            refRequestedLocation = new EdmUnknown((int)tempOID_RequestedLocation);
        }
        System.Nullable<int> tempOID_HasInteractionReqsFrom = row.Field<System.Nullable<int>>("HasInteractionReqsFrom");
        if (tempOID_HasInteractionReqsFrom != null) {
            invAggHasInteractionReqsFrom = ObjectStore.Get<EdmAggregate<IfcRelInteractionRequirements>>((int)tempOID_HasInteractionReqsFrom, false);
        }
        System.Nullable<int> tempOID_HasInteractionReqsTo = row.Field<System.Nullable<int>>("HasInteractionReqsTo");
        if (tempOID_HasInteractionReqsTo != null) {
            invAggHasInteractionReqsTo = ObjectStore.Get<EdmAggregate<IfcRelInteractionRequirements>>((int)tempOID_HasInteractionReqsTo, false);
        }
    }
}
} // End namespace Torvoza.Edm.IfcClasses
