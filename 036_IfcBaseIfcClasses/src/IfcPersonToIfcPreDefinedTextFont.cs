/*
 * Wraps IFC entities as classes over a shared attribute store. Plain values such as labels,
 * numbers and enums are read from the inherited Attributes dictionary and written with
 * SetAttribute. Links to other instances and aggregates are kept in private fields and written
 * through ObjectStore.SetInstanceAttribute or SetAggregateAttribute. A getter passes its cached
 * field to ObjectStore.Get on each read. LoadValues fills those fields from a System.Data.DataRow,
 * where each link is a nullable long id column named after the attribute. Inverse aggregates, the
 * fields prefixed invAgg, have getters only and are set solely by LoadValues.
 */
using System.Data;

namespace Ifc.Base.IfcClasses {
   /// <summary>
   /// Person entity usable wherever an actor or object reference select is expected; names and ids
   /// are flat string attributes, while name lists, roles and addresses are aggregates resolved by
   /// id.
   /// </summary>
   public class IfcPerson : Instance, IfcActorSelect, ISelectClass, IInstance, IfcObjectReferenceSelect {
      /// <summary>
      /// Each aggregate field is null until LoadValues finds a non-null id or a setter runs; the
      /// matching getter then returns null rather than an empty aggregate.
      /// </summary>
      private Aggregate<IfcLabel> aggMiddleNames;
      private Aggregate<IfcLabel> aggPrefixTitles;
      private Aggregate<IfcLabel> aggSuffixTitles;
      private Aggregate<IfcActorRole> aggRoles;
      private Aggregate<IfcAddress> aggAddresses;
      /// <summary>
      /// Inverse link filled only from the "EngagedIn" column, so it has no setter and no
      /// SetAggregateAttribute call.
      /// </summary>
      private Aggregate<IfcPersonAndOrganization> invAggEngagedIn;
      /// <summary>
      /// The stored value is cast straight to string, so a non-string value in Attributes["Id"]
      /// makes the getter throw; null passes through the casts as-is.
      /// </summary>
      public IfcIdentifier Id { get { return (IfcIdentifier)(string) Attributes["Id"]; } set { SetAttribute<string>("Id", (string) value); } }
      public IfcLabel FamilyName { get { return (IfcLabel)(string) Attributes["FamilyName"]; } set { SetAttribute<string>("FamilyName", (string) value); } }
      public IfcLabel GivenName { get { return (IfcLabel)(string) Attributes["GivenName"]; } set { SetAttribute<string>("GivenName", (string) value); } }
      /// <summary>
      /// The getter hands the cached aggregate to ObjectStore.Get on each read instead of returning
      /// the field directly. The setter writes to the store first and caches the value afterwards,
      /// so if SetAggregateAttribute throws, the field keeps its old aggregate.
      /// </summary>
      public Aggregate<IfcLabel> MiddleNames { get { return aggMiddleNames == null ? null : ObjectStore.Get<Aggregate<IfcLabel>>(aggMiddleNames); } set { ObjectStore.SetAggregateAttribute<IfcLabel>(this, "MiddleNames", value); aggMiddleNames = value; } }
      public Aggregate<IfcLabel> PrefixTitles { get { return aggPrefixTitles == null ? null : ObjectStore.Get<Aggregate<IfcLabel>>(aggPrefixTitles); } set { ObjectStore.SetAggregateAttribute<IfcLabel>(this, "PrefixTitles", value); aggPrefixTitles = value; } }
      public Aggregate<IfcLabel> SuffixTitles { get { return aggSuffixTitles == null ? null : ObjectStore.Get<Aggregate<IfcLabel>>(aggSuffixTitles); } set { ObjectStore.SetAggregateAttribute<IfcLabel>(this, "SuffixTitles", value); aggSuffixTitles = value; } }
      public Aggregate<IfcActorRole> Roles { get { return aggRoles == null ? null : ObjectStore.Get<Aggregate<IfcActorRole>>(aggRoles); } set { ObjectStore.SetAggregateAttribute<IfcActorRole>(this, "Roles", value); aggRoles = value; } }
      public Aggregate<IfcAddress> Addresses { get { return aggAddresses == null ? null : ObjectStore.Get<Aggregate<IfcAddress>>(aggAddresses); } set { ObjectStore.SetAggregateAttribute<IfcAddress>(this, "Addresses", value); aggAddresses = value; } }
      /// <summary>
      /// Read-only view of the inverse aggregate, null when the row had no "EngagedIn" id.
      /// </summary>
      public Aggregate<IfcPersonAndOrganization> EngagedIn { get { return invAggEngagedIn == null ? null : ObjectStore.Get<Aggregate<IfcPersonAndOrganization>>(invAggEngagedIn); } }
      /// <summary>
      /// Reads only this class's own link columns; the scalar attributes are not touched here.
      /// </summary>
      protected override void LoadValues(System.Data.DataRow row) {
         // Field<long?> yields null for a DBNull cell, which leaves the field at its previous
         // value.
         long? AggMiddleNames = row.Field<long?>("MiddleNames");
         // The id is cast to int without a range check, so an id column of 42 becomes
         // ObjectStore.Get(42), while a value above int.MaxValue wraps to a negative id.
         if (AggMiddleNames.HasValue) { aggMiddleNames = ObjectStore.Get<Aggregate<IfcLabel>>((int) AggMiddleNames.Value); }
         long? AggPrefixTitles = row.Field<long?>("PrefixTitles");
         if (AggPrefixTitles.HasValue) { aggPrefixTitles = ObjectStore.Get<Aggregate<IfcLabel>>((int) AggPrefixTitles.Value); }
         long? AggSuffixTitles = row.Field<long?>("SuffixTitles");
         if (AggSuffixTitles.HasValue) { aggSuffixTitles = ObjectStore.Get<Aggregate<IfcLabel>>((int) AggSuffixTitles.Value); }
         long? AggRoles = row.Field<long?>("Roles");
         if (AggRoles.HasValue) { aggRoles = ObjectStore.Get<Aggregate<IfcActorRole>>((int) AggRoles.Value); }
         long? AggAddresses = row.Field<long?>("Addresses");
         if (AggAddresses.HasValue) { aggAddresses = ObjectStore.Get<Aggregate<IfcAddress>>((int) AggAddresses.Value); }
         // Inverse aggregates are loaded in the same way as the forward ones, by id from their own
         // column.
         long? InvAggEngagedIn = row.Field<long?>("EngagedIn");
         if (InvAggEngagedIn.HasValue) { invAggEngagedIn = ObjectStore.Get<Aggregate<IfcPersonAndOrganization>>((int) InvAggEngagedIn.Value); }
      }
   }

   /// <summary>
   /// Pairs one person with one organization plus the roles they hold together; both sides are
   /// object references, not aggregates.
   /// </summary>
   public class IfcPersonAndOrganization : Instance, IfcActorSelect, ISelectClass, IInstance, IfcObjectReferenceSelect {
      private IfcPerson refThePerson;
      private IfcOrganization refTheOrganization;
      private Aggregate<IfcActorRole> aggRoles;
      /// <summary>
      /// Same write-then-cache order as the aggregate setters, but via SetInstanceAttribute;
      /// assigning null caches null and later reads return null.
      /// </summary>
      public IfcPerson ThePerson { get { return refThePerson == null ? null : ObjectStore.Get<IfcPerson>(refThePerson); } set { ObjectStore.SetInstanceAttribute<IfcPerson>(this, "ThePerson", value); refThePerson = value; } }
      public IfcOrganization TheOrganization { get { return refTheOrganization == null ? null : ObjectStore.Get<IfcOrganization>(refTheOrganization); } set { ObjectStore.SetInstanceAttribute<IfcOrganization>(this, "TheOrganization", value); refTheOrganization = value; } }
      public Aggregate<IfcActorRole> Roles { get { return aggRoles == null ? null : ObjectStore.Get<Aggregate<IfcActorRole>>(aggRoles); } set { ObjectStore.SetAggregateAttribute<IfcActorRole>(this, "Roles", value); aggRoles = value; } }
      /// <summary>
      /// Like IfcPerson, this reads only its own three link columns.
      /// </summary>
      protected override void LoadValues(System.Data.DataRow row) {
         long? RefThePerson = row.Field<long?>("ThePerson");
         if (RefThePerson.HasValue) { refThePerson = ObjectStore.Get<IfcPerson>((int) RefThePerson.Value); }
         long? RefTheOrganization = row.Field<long?>("TheOrganization");
         if (RefTheOrganization.HasValue) { refTheOrganization = ObjectStore.Get<IfcOrganization>((int) RefTheOrganization.Value); }
         long? AggRoles = row.Field<long?>("Roles");
         if (AggRoles.HasValue) { aggRoles = ObjectStore.Get<Aggregate<IfcActorRole>>((int) AggRoles.Value); }
      }
   }

   /// <summary>
   /// Quantity made of other quantities; the three label attributes are flat strings, and the
   /// members are held in the HasQuantities aggregate.
   /// </summary>
   public class IfcPhysicalComplexQuantity : IfcPhysicalQuantity {
      private Aggregate<IfcPhysicalQuantity> aggHasQuantities;
      public IfcLabel Discrimination { get { return (IfcLabel)(string) Attributes["Discrimination"]; } set { SetAttribute<string>("Discrimination", (string) value); } }
      public IfcLabel Quality { get { return (IfcLabel)(string) Attributes["Quality"]; } set { SetAttribute<string>("Quality", (string) value); } }
      public IfcLabel Usage { get { return (IfcLabel)(string) Attributes["Usage"]; } set { SetAttribute<string>("Usage", (string) value); } }
      /// <summary>
      /// The members are typed as the abstract IfcPhysicalQuantity, so simple and complex
      /// quantities can be mixed and nested.
      /// </summary>
      public Aggregate<IfcPhysicalQuantity> HasQuantities { get { return aggHasQuantities == null ? null : ObjectStore.Get<Aggregate<IfcPhysicalQuantity>>(aggHasQuantities); } set { ObjectStore.SetAggregateAttribute<IfcPhysicalQuantity>(this, "HasQuantities", value); aggHasQuantities = value; } }
      protected override void LoadValues(System.Data.DataRow row) {
         // Base columns load first, so PartOfComplex is set before this class reads HasQuantities.
         base.LoadValues(row);
         long? AggHasQuantities = row.Field<long?>("HasQuantities");
         if (AggHasQuantities.HasValue) { aggHasQuantities = ObjectStore.Get<Aggregate<IfcPhysicalQuantity>>((int) AggHasQuantities.Value); }
      }
   }

   /// <summary>
   /// Abstract root of all quantities, holding the name, the description and the inverse list of
   /// complex quantities that contain this one.
   /// </summary>
   public abstract class IfcPhysicalQuantity : Instance {
      private Aggregate<IfcPhysicalComplexQuantity> invAggPartOfComplex;
      public IfcLabel Name { get { return (IfcLabel)(string) Attributes["Name"]; } set { SetAttribute<string>("Name", (string) value); } }
      public IfcText Description { get { return (IfcText)(string) Attributes["Description"]; } set { SetAttribute<string>("Description", (string) value); } }
      /// <summary>
      /// The inverse of IfcPhysicalComplexQuantity.HasQuantities; it is read-only and null when the
      /// row had no id.
      /// </summary>
      public Aggregate<IfcPhysicalComplexQuantity> PartOfComplex { get { return invAggPartOfComplex == null ? null : ObjectStore.Get<Aggregate<IfcPhysicalComplexQuantity>>(invAggPartOfComplex); } }
      /// <summary>
      /// Subclasses call this first through base.LoadValues before reading their own columns.
      /// </summary>
      protected override void LoadValues(System.Data.DataRow row) {
         long? InvAggPartOfComplex = row.Field<long?>("PartOfComplex");
         if (InvAggPartOfComplex.HasValue) { invAggPartOfComplex = ObjectStore.Get<Aggregate<IfcPhysicalComplexQuantity>>((int) InvAggPartOfComplex.Value); }
      }
   }

   /// <summary>
   /// Adds an optional unit link to the quantity base.
   /// </summary>
   public abstract class IfcPhysicalSimpleQuantity : IfcPhysicalQuantity {
      /// <summary>
      /// Unlike the typed reference fields elsewhere, this keeps only an id wrapped in Unknown, so
      /// no IfcNamedUnit object is held in memory between reads.
      /// </summary>
      private Unknown refUnit;
      /// <summary>
      /// The setter keeps the id returned by SetInstanceAttribute, cast to int, rather than the
      /// passed object. Setting null still wraps whatever id the store returns, so the field is
      /// never null afterwards and the getter always calls ObjectStore.Get.
      /// </summary>
      public IfcNamedUnit Unit { get { return refUnit == null ? null : ObjectStore.Get<IfcNamedUnit>(refUnit); } set { long RefUnitNewId = ObjectStore.SetInstanceAttribute<IfcNamedUnit>(this, "Unit", value); refUnit = new Unknown((int) RefUnitNewId); } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? RefUnit = row.Field<long?>("Unit");
         // Loading also stores just the raw id, without fetching the unit from ObjectStore.
         if (RefUnit.HasValue) { refUnit = new Unknown((int) RefUnit.Value); }
      }
   }

   /// <summary>
   /// Pile element adding a required predefined type and an optional construction type to the
   /// building-element base.
   /// </summary>
   public class IfcPile : IfcBuildingElement {
      /// <summary>
      /// Accepts the enum in either form held in Attributes: a non-empty string that Enum.IsDefined
      /// recognises as a member name, which is parsed, or a boxed IfcPileTypeEnum. Null, an empty
      /// string or an unknown name returns COHESION, so an unset attribute cannot be told apart
      /// from a stored COHESION.
      /// </summary>
      public IfcPileTypeEnum PredefinedType { get { object o = Attributes["PredefinedType"]; if (o is string && !string.IsNullOrEmpty((string) o) && System.Enum.IsDefined(typeof(IfcPileTypeEnum), o)) { return (IfcPileTypeEnum) System.Enum.Parse(typeof(IfcPileTypeEnum), (string) o); } else if (o is IfcPileTypeEnum) { return (IfcPileTypeEnum) o; } else { return IfcPileTypeEnum.COHESION; } } set { SetAttribute<IfcPileTypeEnum>("PredefinedType", value); } }
      /// <summary>
      /// Same parsing as PredefinedType, but an unset or unrecognised value returns null instead of
      /// a default, so the attribute stays optional.
      /// </summary>
      public IfcPileConstructionEnum? ConstructionType { get { object o = Attributes["ConstructionType"]; if (o is string && !string.IsNullOrEmpty((string) o) && System.Enum.IsDefined(typeof(IfcPileConstructionEnum), o)) { return (IfcPileConstructionEnum) System.Enum.Parse(typeof(IfcPileConstructionEnum), (string) o); } else if (o is IfcPileConstructionEnum) { return (IfcPileConstructionEnum) o; } else { return (IfcPileConstructionEnum?) null; } } set { SetAttribute<IfcPileConstructionEnum?>("ConstructionType", value); } }
   }

   public class IfcPipeFittingType : IfcFlowFittingType {
      /// <summary>
      /// Same string-or-enum parsing as the other PredefinedType getters, with BEND returned when
      /// the value is missing or not a defined name.
      /// </summary>
      public IfcPipeFittingTypeEnum PredefinedType { get { object o = Attributes["PredefinedType"]; if (o is string && !string.IsNullOrEmpty((string) o) && System.Enum.IsDefined(typeof(IfcPipeFittingTypeEnum), o)) { return (IfcPipeFittingTypeEnum) System.Enum.Parse(typeof(IfcPipeFittingTypeEnum), (string) o); } else if (o is IfcPipeFittingTypeEnum) { return (IfcPipeFittingTypeEnum) o; } else { return IfcPipeFittingTypeEnum.BEND; } } set { SetAttribute<IfcPipeFittingTypeEnum>("PredefinedType", value); } }
   }

   public class IfcPipeSegmentType : IfcFlowSegmentType {
      /// <summary>
      /// Falls back to FLEXIBLESEGMENT when the stored value is neither a defined name nor a boxed
      /// enum.
      /// </summary>
      public IfcPipeSegmentTypeEnum PredefinedType { get { object o = Attributes["PredefinedType"]; if (o is string && !string.IsNullOrEmpty((string) o) && System.Enum.IsDefined(typeof(IfcPipeSegmentTypeEnum), o)) { return (IfcPipeSegmentTypeEnum) System.Enum.Parse(typeof(IfcPipeSegmentTypeEnum), (string) o); } else if (o is IfcPipeSegmentTypeEnum) { return (IfcPipeSegmentTypeEnum) o; } else { return IfcPipeSegmentTypeEnum.FLEXIBLESEGMENT; } } set { SetAttribute<IfcPipeSegmentTypeEnum>("PredefinedType", value); } }
   }

   /// <summary>
   /// Texture given as raw pixels: three integer attributes plus an aggregate of nullable unsigned
   /// values loaded by id.
   /// </summary>
   public class IfcPixelTexture : IfcSurfaceTexture {
      private Aggregate<uint?> aggPixel;
      /// <summary>
      /// Attributes["Width"] must be a boxed int or null; unboxing another numeric type, such as a
      /// long, to int? throws.
      /// </summary>
      public IfcInteger Width { get { return (IfcInteger)(int?) Attributes["Width"]; } set { SetAttribute<int?>("Width", (int?) value); } }
      public IfcInteger Height { get { return (IfcInteger)(int?) Attributes["Height"]; } set { SetAttribute<int?>("Height", (int?) value); } }
      public IfcInteger ColourComponents { get { return (IfcInteger)(int?) Attributes["ColourComponents"]; } set { SetAttribute<int?>("ColourComponents", (int?) value); } }
      /// <summary>
      /// The pixel aggregate is held and resolved like every other aggregate, through ObjectStore
      /// by id.
      /// </summary>
      public Aggregate<uint?> Pixel { get { return aggPixel == null ? null : ObjectStore.Get<Aggregate<uint?>>(aggPixel); } set { ObjectStore.SetAggregateAttribute<uint?>(this, "Pixel", value); aggPixel = value; } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? AggPixel = row.Field<long?>("Pixel");
         if (AggPixel.HasValue) { aggPixel = ObjectStore.Get<Aggregate<uint?>>((int) AggPixel.Value); }
      }
   }

   /// <summary>
   /// Abstract placement base that adds a single location point, which subclasses inherit.
   /// </summary>
   public abstract class IfcPlacement : IfcGeometricRepresentationItem {
      private IfcCartesianPoint refLocation;
      /// <summary>
      /// Typed reference field, so the resolved IfcCartesianPoint object itself is cached, not just
      /// an id.
      /// </summary>
      public IfcCartesianPoint Location { get { return refLocation == null ? null : ObjectStore.Get<IfcCartesianPoint>(refLocation); } set { ObjectStore.SetInstanceAttribute<IfcCartesianPoint>(this, "Location", value); refLocation = value; } }
      protected override void LoadValues(System.Data.DataRow row) {
         // Geometric base columns load first, then the location.
         base.LoadValues(row);
         long? RefLocation = row.Field<long?>("Location");
         if (RefLocation.HasValue) { refLocation = ObjectStore.Get<IfcCartesianPoint>((int) RefLocation.Value); }
      }
   }

   public class IfcPlanarBox : IfcPlanarExtent {
      /// <summary>
      /// Placement is kept untyped: the raw Attributes value is returned and stored as object, with
      /// no cast.
      /// </summary>
      public object Placement { get { return Attributes["Placement"]; } set { SetAttribute<object>("Placement", value); } }
   }

   public class IfcPlanarExtent : IfcGeometricRepresentationItem {
      /// <summary>
      /// Both sizes are unboxed as double?, so the stored value must be a boxed double or null for
      /// these casts to succeed.
      /// </summary>
      public IfcLengthMeasure SizeInX { get { return (IfcLengthMeasure)(double?) Attributes["SizeInX"]; } set { SetAttribute<double?>("SizeInX", (double?) value); } }
      public IfcLengthMeasure SizeInY { get { return (IfcLengthMeasure)(double?) Attributes["SizeInY"]; } set { SetAttribute<double?>("SizeInY", (double?) value); } }
   }

   /// <summary>
   /// Adds no attributes or loading of its own.
   /// </summary>
   public class IfcPlane : IfcElementarySurface {
   }

   /// <summary>
   /// Adds no attributes or loading of its own.
   /// </summary>
   public class IfcPlate : IfcBuildingElement {
   }

   public class IfcPlateType : IfcBuildingElementType {
      /// <summary>
      /// CURTAIN_PANEL is the fallback when no valid type is stored.
      /// </summary>
      public IfcPlateTypeEnum PredefinedType { get { object o = Attributes["PredefinedType"]; if (o is string && !string.IsNullOrEmpty((string) o) && System.Enum.IsDefined(typeof(IfcPlateTypeEnum), o)) { return (IfcPlateTypeEnum) System.Enum.Parse(typeof(IfcPlateTypeEnum), (string) o); } else if (o is IfcPlateTypeEnum) { return (IfcPlateTypeEnum) o; } else { return IfcPlateTypeEnum.CURTAIN_PANEL; } } set { SetAttribute<IfcPlateTypeEnum>("PredefinedType", value); } }
   }

   /// <summary>
   /// Abstract marker type: it declares no members and only joins the geometric set and
   /// point-or-vertex selects.
   /// </summary>
   public abstract class IfcPoint : IfcGeometricRepresentationItem, IfcGeometricSetSelect, ISelectClass, IInstance, IfcPointOrVertexPoint {}

   public class IfcPointOnCurve : IfcPoint {
      /// <summary>
      /// Holds the curve only as an Unknown-wrapped id, like the unit in IfcPhysicalSimpleQuantity.
      /// </summary>
      private Unknown refBasisCurve;
      public IfcParameterValue PointParameter { get { return (IfcParameterValue)(double?) Attributes["PointParameter"]; } set { SetAttribute<double?>("PointParameter", (double?) value); } }
      /// <summary>
      /// The getter resolves the id as IfcCurve through ObjectStore.Get on every read; the setter
      /// stores whatever id SetInstanceAttribute returns.
      /// </summary>
      public IfcCurve BasisCurve { get { return refBasisCurve == null ? null : ObjectStore.Get<IfcCurve>(refBasisCurve); } set { long RefBasisCurveNewId = ObjectStore.SetInstanceAttribute<IfcCurve>(this, "BasisCurve", value); refBasisCurve = new Unknown((int) RefBasisCurveNewId); } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? RefBasisCurve = row.Field<long?>("BasisCurve");
         if (RefBasisCurve.HasValue) { refBasisCurve = new Unknown((int) RefBasisCurve.Value); }
      }
   }

   public class IfcPointOnSurface : IfcPoint {
      private Unknown refBasisSurface;
      public IfcParameterValue PointParameterU { get { return (IfcParameterValue)(double?) Attributes["PointParameterU"]; } set { SetAttribute<double?>("PointParameterU", (double?) value); } }
      public IfcParameterValue PointParameterV { get { return (IfcParameterValue)(double?) Attributes["PointParameterV"]; } set { SetAttribute<double?>("PointParameterV", (double?) value); } }
      /// <summary>
      /// Same id-only pattern as BasisCurve, resolved as IfcSurface on read.
      /// </summary>
      public IfcSurface BasisSurface { get { return refBasisSurface == null ? null : ObjectStore.Get<IfcSurface>(refBasisSurface); } set { long RefBasisSurfaceNewId = ObjectStore.SetInstanceAttribute<IfcSurface>(this, "BasisSurface", value); refBasisSurface = new Unknown((int) RefBasisSurfaceNewId); } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? RefBasisSurface = row.Field<long?>("BasisSurface");
         if (RefBasisSurface.HasValue) { refBasisSurface = new Unknown((int) RefBasisSurface.Value); }
      }
   }

   public class IfcPolyLoop : IfcLoop {
      private Aggregate<IfcCartesianPoint> aggPolygon;
      /// <summary>
      /// Loop vertices are held as one aggregate of IfcCartesianPoint resolved by id.
      /// </summary>
      public Aggregate<IfcCartesianPoint> Polygon { get { return aggPolygon == null ? null : ObjectStore.Get<Aggregate<IfcCartesianPoint>>(aggPolygon); } set { ObjectStore.SetAggregateAttribute<IfcCartesianPoint>(this, "Polygon", value); aggPolygon = value; } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? AggPolygon = row.Field<long?>("Polygon");
         if (AggPolygon.HasValue) { aggPolygon = ObjectStore.Get<Aggregate<IfcCartesianPoint>>((int) AggPolygon.Value); }
      }
   }

   public class IfcPolygonalBoundedHalfSpace : IfcHalfSpaceSolid {
      private IfcAxis2Placement3D refPosition;
      /// <summary>
      /// This class mixes both reference styles: Position caches the typed object, while the
      /// boundary keeps only an Unknown-wrapped id.
      /// </summary>
      private Unknown refPolygonalBoundary;
      public IfcAxis2Placement3D Position { get { return refPosition == null ? null : ObjectStore.Get<IfcAxis2Placement3D>(refPosition); } set { ObjectStore.SetInstanceAttribute<IfcAxis2Placement3D>(this, "Position", value); refPosition = value; } }
      /// <summary>
      /// Reading returns the boundary resolved as IfcBoundedCurve; writing replaces the field with
      /// a new Unknown built from the id the store returns.
      /// </summary>
      public IfcBoundedCurve PolygonalBoundary { get { return refPolygonalBoundary == null ? null : ObjectStore.Get<IfcBoundedCurve>(refPolygonalBoundary); } set { long RefPolygonalBoundaryNewId = ObjectStore.SetInstanceAttribute<IfcBoundedCurve>(this, "PolygonalBoundary", value); refPolygonalBoundary = new Unknown((int) RefPolygonalBoundaryNewId); } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? RefPosition = row.Field<long?>("Position");
         if (RefPosition.HasValue) { refPosition = ObjectStore.Get<IfcAxis2Placement3D>((int) RefPosition.Value); }
         long? RefPolygonalBoundary = row.Field<long?>("PolygonalBoundary");
         if (RefPolygonalBoundary.HasValue) { refPolygonalBoundary = new Unknown((int) RefPolygonalBoundary.Value); }
      }
   }

   /// <summary>
   /// Polyline vertices come from the Points aggregate, loaded by id after the base curve columns.
   /// </summary>
   public class IfcPolyline : IfcBoundedCurve {
      private Aggregate<IfcCartesianPoint> aggPoints;
      public Aggregate<IfcCartesianPoint> Points { get { return aggPoints == null ? null : ObjectStore.Get<Aggregate<IfcCartesianPoint>>(aggPoints); } set { ObjectStore.SetAggregateAttribute<IfcCartesianPoint>(this, "Points", value); aggPoints = value; } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? AggPoints = row.Field<long?>("Points");
         if (AggPoints.HasValue) { aggPoints = ObjectStore.Get<Aggregate<IfcCartesianPoint>>((int) AggPoints.Value); }
      }
   }

   /// <summary>
   /// Abstract port base with three inverse links, all read-only and filled only by LoadValues.
   /// </summary>
   public abstract class IfcPort : IfcProduct {
      private Aggregate<IfcRelConnectsPortToElement> invAggRefContainedIn;
      private Aggregate<IfcRelConnectsPorts> invAggConnectedFrom;
      private Aggregate<IfcRelConnectsPorts> invAggConnectedTo;
      /// <summary>
      /// Collapses the inverse aggregate to a single relation. It returns null when there is no
      /// aggregate or the aggregate is empty; otherwise it returns element 0. With two relations
      /// stored, the first is returned and the second is ignored. The aggregate is resolved through
      /// ObjectStore.Get twice, once for Count and once for the index.
      /// </summary>
      public IfcRelConnectsPortToElement ContainedIn { get { return invAggRefContainedIn == null ? null : ObjectStore.Get<Aggregate<IfcRelConnectsPortToElement>>(invAggRefContainedIn).Count <= 0 ? null : ObjectStore.Get<Aggregate<IfcRelConnectsPortToElement>>(invAggRefContainedIn)[0]; } }
      public Aggregate<IfcRelConnectsPorts> ConnectedFrom { get { return invAggConnectedFrom == null ? null : ObjectStore.Get<Aggregate<IfcRelConnectsPorts>>(invAggConnectedFrom); } }
      public Aggregate<IfcRelConnectsPorts> ConnectedTo { get { return invAggConnectedTo == null ? null : ObjectStore.Get<Aggregate<IfcRelConnectsPorts>>(invAggConnectedTo); } }
      /// <summary>
      /// The "ContainedIn" column fills invAggRefContainedIn; the field name differs from the
      /// column and property names.
      /// </summary>
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? InvAggContainedIn = row.Field<long?>("ContainedIn");
         if (InvAggContainedIn.HasValue) { invAggRefContainedIn = ObjectStore.Get<Aggregate<IfcRelConnectsPortToElement>>((int) InvAggContainedIn.Value); }
         long? InvAggConnectedFrom = row.Field<long?>("ConnectedFrom");
         if (InvAggConnectedFrom.HasValue) { invAggConnectedFrom = ObjectStore.Get<Aggregate<IfcRelConnectsPorts>>((int) InvAggConnectedFrom.Value); }
         long? InvAggConnectedTo = row.Field<long?>("ConnectedTo");
         if (InvAggConnectedTo.HasValue) { invAggConnectedTo = ObjectStore.Get<Aggregate<IfcRelConnectsPorts>>((int) InvAggConnectedTo.Value); }
      }
   }

   /// <summary>
   /// Postal address: six flat label attributes plus a list of address lines.
   /// </summary>
   public class IfcPostalAddress : IfcAddress {
      private Aggregate<IfcLabel> aggAddressLines;
      public IfcLabel InternalLocation { get { return (IfcLabel)(string) Attributes["InternalLocation"]; } set { SetAttribute<string>("InternalLocation", (string) value); } }
      public IfcLabel PostalBox { get { return (IfcLabel)(string) Attributes["PostalBox"]; } set { SetAttribute<string>("PostalBox", (string) value); } }
      public IfcLabel Town { get { return (IfcLabel)(string) Attributes["Town"]; } set { SetAttribute<string>("Town", (string) value); } }
      public IfcLabel Region { get { return (IfcLabel)(string) Attributes["Region"]; } set { SetAttribute<string>("Region", (string) value); } }
      public IfcLabel PostalCode { get { return (IfcLabel)(string) Attributes["PostalCode"]; } set { SetAttribute<string>("PostalCode", (string) value); } }
      public IfcLabel Country { get { return (IfcLabel)(string) Attributes["Country"]; } set { SetAttribute<string>("Country", (string) value); } }
      /// <summary>
      /// Address lines live in their own aggregate, so they are loaded by id rather than read from
      /// Attributes.
      /// </summary>
      public Aggregate<IfcLabel> AddressLines { get { return aggAddressLines == null ? null : ObjectStore.Get<Aggregate<IfcLabel>>(aggAddressLines); } set { ObjectStore.SetAggregateAttribute<IfcLabel>(this, "AddressLines", value); aggAddressLines = value; } }
      protected override void LoadValues(System.Data.DataRow row) {
         base.LoadValues(row);
         long? AggAddressLines = row.Field<long?>("AddressLines");
         if (AggAddressLines.HasValue) { aggAddressLines = ObjectStore.Get<Aggregate<IfcLabel>>((int) AggAddressLines.Value); }
      }
   }

   /// <summary>
   /// Marker subclass that joins the IfcColour select; its only data is the inherited Name.
   /// </summary>
   public abstract class IfcPreDefinedColour : IfcPreDefinedItem, IfcColour, ISelectClass, IInstance {}

   public abstract class IfcPreDefinedCurveFont : IfcPreDefinedItem, IfcCurveStyleFontSelect, ISelectClass, IInstance {}

   public class IfcPreDefinedDimensionSymbol : IfcPreDefinedSymbol {
   }

   /// <summary>
   /// Root of the predefined items, giving every subclass the Name label; it defines no LoadValues
   /// override.
   /// </summary>
   public abstract class IfcPreDefinedItem : Instance {
      public IfcLabel Name { get { return (IfcLabel)(string) Attributes["Name"]; } set { SetAttribute<string>("Name", (string) value); } }
   }

   public class IfcPreDefinedPointMarkerSymbol : IfcPreDefinedSymbol {
   }

   /// <summary>
   /// Groups the predefined symbols under one select; the dimension, point marker and terminator
   /// symbol classes add nothing further.
   /// </summary>
   public abstract class IfcPreDefinedSymbol : IfcPreDefinedItem, IfcDefinedSymbolSelect, ISelectClass, IInstance {}

   public class IfcPreDefinedTerminatorSymbol : IfcPreDefinedSymbol {
   }

   /// <summary>
   /// Predefined fonts, reachable through the text font select, carry only the inherited Name.
   /// </summary>
   public abstract class IfcPreDefinedTextFont : IfcPreDefinedItem, IfcTextFontSelect, ISelectClass, IInstance {}

}
