using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ifc.Base.IfcClasses
{
    /// <summary>Definition from IFC2X3: A composite curve is a specific type of bounded curve; it is built up from a sequence of curves (which are each denoted by an instance of the IfcCompositeCurveSegment). A composite curve may be open or closed.The composite curve is a 1-dimensional entity - length measures are used for parameterization along the Composite Curve. The parametric path that describes the curve is defined by the parametric paths that describe the curve segments that make up the composite curve, according to the transition definition of each curve segment.The interpretation of parameter values depends on the curve segment. The parameterization of the composite curve is such that the first segment covers the first part of the curve with a parameter values ranging from 0 to the length (arc length) of the first segment. The parameter values 'continue' with the second segment by adding up the arc lengths of the previous segments, and so on.The composite curve does not have an explicit start and end point.</summary>
    public class IfcCompositeCurve : IfcBoundedCurve
    {
#pragma warning disable CS0649
        /// <summary>
        /// Holds the loaded aggregate handle. Segments resolves it through the object store on
        /// every read, so callers get the store's current instance instead of this field directly.
        /// </summary>
        private Aggregate<IfcCompositeCurveSegment> aggSegments;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Indicates whether the curve intersects itself or not, its value must equal to the value of the attribute Self_Intersect of all curve segments.</summary>
        public bool? SelfIntersect { get { return (bool?)Attributes["SelfIntersect"]; } set { SetAttribute("SelfIntersect", value); } }
        /// <summary>Definition from IFC2X3: List of curve segments that define the extent of the composite curve. These list in order defines the continuous curve.The number of curve segments (and thus the cardinality of the list) can be zero.</summary>
        public Aggregate<IfcCompositeCurveSegment> Segments { get { return aggSegments == null ? null : ObjectStore.Get<Aggregate<IfcCompositeCurveSegment>>((IInstance)aggSegments); } set { ObjectStore.SetAggregateAttribute<IfcCompositeCurveSegment>(this, "Segments", value); aggSegments = value; } }

        /// <summary>
        /// Reads the row's reference columns after the base class has loaded its own. A null column
        /// leaves the field null, and Segments then returns null rather than an empty list.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // The base load runs first so that inherited state is in place before this class adds
            // its own reference.
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("Segments");
            // Only the aggregate id is kept here. Its members are not fetched at this point.
            if (id != null) { aggSegments = ObjectStore.Get<Aggregate<IfcCompositeCurveSegment>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: A composite curve segment denotes one curve segment that is used within a composite curve.The composite curve segment defines a transition code (Transition Code) that specifies the transition of this segment to the next segment of the composite curve.The parent curve is bounded according to the parameter range of the segment (Selector).The curve normally has a placement defined by the position coordinate system attribute. An instance of the IfcCompositeCurve shall never be used as the parent curve of a composite curve segment.A composite curve segment points to one of the bounded curves defined below:IfcTrimmedCurve, IfcPolyline, IfcCircle, IfcEllipse, IfcLine, IfcPolynomialCurve.Attributes of the composite curve segment define the placement of the parent curve and if its sense is aligned with the parent curve or not.The composite curve segment providesE- the geometrical information of topology element edge (see IfcEdge in topology schema),E- the geometrical information of composite profile elements (see IfcCompositeProfileDef).</summary>
    public class IfcCompositeCurveSegment : IfcGeometricRepresentationItem
    {
#pragma warning disable CS0649
        /// <summary>
        /// Stores only the referenced record's id, wrapped in Unknown. The curve is resolved by the
        /// object store each time ParentCurve is read, so loading a segment never loads its curve.
        /// </summary>
        private Unknown refParentCurve;
        /// <summary>
        /// An inverse aggregate: it is filled only from the loaded row, and UsingCurves has no
        /// setter, so it cannot be changed through this class.
        /// </summary>
        private Aggregate<IfcCompositeCurve> invAggUsingCurves;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Describes the continuity between this segment and the next (shall refer to an instance of IfcTransitionCode). Possible values are:CONTINUOUS: First derivatives of this segment and the next segment are continuousCONT_SAMEGRADIENT: First derivatives as well as tangents at the ends coincideCONT_SAMEGRADIENT_SAMECURVATURE: First and  second derivatives as well as gradient and curvature vectors at the ends coincideDISCONTINUOUS: Unspecified discontinuity</summary>
        public IfcTransitionCode Transition
        {
            get
            {
                object raw = Attributes["Transition"];
                // The stored value is matched against the enumeration member names,
                // case-sensitively and only when it is a non-empty string, so the Enum.Parse that
                // follows cannot fail. A string naming no member, an empty string, a null or a
                // number all fall through to the checks below.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcTransitionCode), raw)) { return (IfcTransitionCode)Enum.Parse(typeof(IfcTransitionCode), (string)raw); }
                // This branch covers a value that was written through the setter and is still held
                // as the enumeration itself rather than as text.
                if (raw is IfcTransitionCode) { return (IfcTransitionCode)raw; }
                // Anything not recognised above reads as DISCONTINUOUS, so a missing value and an
                // explicit DISCONTINUOUS cannot be told apart through this property.
                return IfcTransitionCode.DISCONTINUOUS;
            }
            // The enumeration value is passed on as it is; the getter accepts it back either as
            // the enumeration or as its member name.
            set { SetAttribute("Transition", value); }
        }
        /// <summary>Definition from IFC2X3: Value SAME_SENSE if the composite curve segment has the same sense as the parent curve; value OPPOSITE_SENSE if the opposite sense applies. Note that for line segments the creation sense is always SAME_SENSE.</summary>
        public bool? SameSense { get { return (bool?)Attributes["SameSense"]; } set { SetAttribute("SameSense", value); } }
        /// <summary>Definition from IFC2X3: Curve that provides the geometry of this segment (taken over the parameter interval given by "Segment Start" and "Segment Length"). Note that Segment Length can be negative, indicating the start parameter of the parent curve is larger than the end parameterThe reference is used as a supplier, if the curve is used (potentially shared) by several curve segments.</summary>
        public IfcCurve ParentCurve { get { return refParentCurve == null ? null : ObjectStore.Get<IfcCurve>(refParentCurve); } set { refParentCurve = new Unknown((int)ObjectStore.SetInstanceAttribute<IfcCurve>(this, "ParentCurve", value)); } }
        /// <summary>Definition from IFC2X3: The list of all composite curves which reference the composite curve segment within their definition.</summary>
        public Aggregate<IfcCompositeCurve> UsingCurves { get { return invAggUsingCurves == null ? null : ObjectStore.Get<Aggregate<IfcCompositeCurve>>((IInstance)invAggUsingCurves); } }

        /// <summary>
        /// Reference columns hold record ids. A null column leaves the matching field null, and the
        /// property then returns null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("ParentCurve");
            // The id is wrapped without resolving it. A dangling id surfaces only when ParentCurve
            // is read.
            if (id != null) { refParentCurve = new Unknown((int)id); }
            id = row.Field<long?>("UsingCurves");
            // Inverse list of the composite curves using this segment. It is read-only here and is
            // maintained by the records that point at this segment.
            if (id != null) { invAggUsingCurves = ObjectStore.Get<Aggregate<IfcCompositeCurve>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: A composite profile definition is a profile that consists of two or more bounded curves. The resulting profile is defined as the union of the area (or curves) of the constituent profiles. The individual profiles are identified by their 1 to 1-based index.</summary>
    public class IfcCompositeProfileDef : IfcProfileDef
    {
#pragma warning disable CS0649
        /// <summary>
        /// Aggregate handle that is resolved through the object store on each read of Profiles.
        /// </summary>
        private Aggregate<IfcProfileDef> aggProfiles;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Optional label for this profile. It may be given by the application that created the profile.</summary>
        public IfcLabel Label { get { return (IfcLabel)(string)Attributes["Label"]; } set { SetAttribute("Label", (string)value); } }
        /// <summary>Definition from IFC2X3: List of two or more profile definitions from which the resulting profile is composed.</summary>
        public Aggregate<IfcProfileDef> Profiles { get { return aggProfiles == null ? null : ObjectStore.Get<Aggregate<IfcProfileDef>>((IInstance)aggProfiles); } set { ObjectStore.SetAggregateAttribute<IfcProfileDef>(this, "Profiles", value); aggProfiles = value; } }

        /// <summary>
        /// Loads the Profiles handle after the inherited columns. A null column means Profiles
        /// reads as null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("Profiles");
            // The aggregate is located by id only. Its member profiles stay unresolved until they
            // are used.
            if (id != null) { aggProfiles = ObjectStore.Get<Aggregate<IfcProfileDef>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: An IfcCompressorType is a specific type of IfcFlowMovingDevice used to force the passage of gases through a closed channel by mechanical action (typically the rotation of one or more impellers).</summary>
    public class IfcCompressorType : IfcFlowMovingDeviceType
    {

        /// <summary>Definition from IFC2X3: Predefined generic types for a compressor, but not excluding user-defined types.</summary>
        public IfcCompressorTypeEnum PredefinedType
        {
            get
            {
                object raw = Attributes["PredefinedType"];
                // The name-matching rule is the same as for Transition: a case-sensitive match of
                // a non-empty string, so the parse that follows cannot throw.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcCompressorTypeEnum), raw)) { return (IfcCompressorTypeEnum)Enum.Parse(typeof(IfcCompressorTypeEnum), (string)raw); }
                if (raw is IfcCompressorTypeEnum) { return (IfcCompressorTypeEnum)raw; }
                // An absent or unrecognised value reads as DYNAMIC, so a stored DYNAMIC cannot be
                // told apart from no value.
                return IfcCompressorTypeEnum.DYNAMIC;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }

    /// <summary>Definition from IFC2X3: An IfcCondenserType is a specific type of IfcEnergyConversionDevice used to cooling a vapour to get its liquid form.</summary>
    public class IfcCondenserType : IfcEnergyConversionDeviceType
    {

        /// <summary>Definition from IFC2X3: Reflects the PredefinedType of the corresponding occurrence. Normally, the Predefinedtype of a type object is not of relevance, however,  in case of project specific type object, the appropriate value might be used to indicate the PredefinedType of all occurrences.</summary>
        public IfcCondenserTypeEnum PredefinedType
        {
            get
            {
                object raw = Attributes["PredefinedType"];
                // Only an exact member name is accepted. Other strings, empty strings, nulls and
                // numbers go to the default below.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcCondenserTypeEnum), raw)) { return (IfcCondenserTypeEnum)Enum.Parse(typeof(IfcCondenserTypeEnum), (string)raw); }
                if (raw is IfcCondenserTypeEnum) { return (IfcCondenserTypeEnum)raw; }
                // An absent or unrecognised value reads as WATERCOOLEDSHELLTUBE.
                return IfcCondenserTypeEnum.WATERCOOLEDSHELLTUBE;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }

    /// <summary>Definition from IFC2X3: The condition is a grouping class that is used to define sets of process items that are associated by defining a condition that can be derived from the process item in any manner.</summary>
    public class IfcCondition : IfcGroup
    {
    }

    /// <summary>Definition from IFC2X3: The condition criterion defines a specific condition in the process plan. This condition may express a time specific constraint, a constraint based on parameter value or a temporally constant condition (that has to hold over a specified time span).</summary>
    public class IfcConditionCriterion : IfcControl
    {

        /// <summary>
        /// This is untyped because the value is passed between the store and the caller unchanged.
        /// No conversion happens in either direction.
        /// </summary>
        public object CriterionDateTime { get { return Attributes["CriterionDateTime"]; } set { SetAttribute("CriterionDateTime", value); } }
    }

    /// <summary>Definition from IFC2X3: A conic is a general curve type that is defined by a plane coordinate system (IfcAxis2Placement2D). Conics are specific types of curves and therefore inherit algebraic features from the IfcCurve.A conic also possesses a geometric meaning as it is defined in the plane defined by the positioning coordinate system, which serves as the local coordinate system within this plane.For the parameter representation of a specific type of conic, the general form of x2 - y2 = 1/eThe general parameterization of the ellipse is x = s * cos(phi); y = sqrt(1 - e2) * s sin (phi) with s2 = 1/(1-e2cos2(phi).The general parameterization of the hyperbola is x = s * cosh(phi); y = sqrt(1 - e2) * s sinh (phi)with s2 = 1/(1-e2cosh2(phi).The general parameterization of the parabola is x = s * phi2; y = 2 s * phi.In all three cases phi is the curve parameter, s is the focus parameter, and e is the eccentricity. There is no general geometric meaning in terms of the plane local coordinate system provided by the attribute in this supertype. This is only true for specific conic types.</summary>
    public abstract class IfcConic : IfcCurve
    {

        /// <summary>Definition from IFC2X3: Location and orientation of a plane in 3D space using a axis placement in 2D.</summary>
        public object Position { get { return Attributes["Position"]; } set { SetAttribute("Position", value); } }

        /// <summary>
        /// Protected because the class is abstract; instances come only from concrete conic
        /// subclasses.
        /// </summary>
        protected IfcConic() { }
    }

    /// <summary>Definition from IFC2X3: A connected face set is a collection of connections between topological faces. All the faces shall form a connected collection, but no guarantee is made that the collection defines a closed shell. The faces are grouped into one or more groups of connected faces; all faces in a maximal connected group are connected only to the other faces in that group - there are no edge connections to faces in disjoint groups. If a closed shell is formed from a group, it forms the outer boundary of the solid (thereby providing a single connected collection of connected faces enclosing a volume of space). Other groups may describe holes in the result, or additional components of the result.</summary>
    public class IfcConnectedFaceSet : IfcTopologicalRepresentationItem
    {
#pragma warning disable CS0649
        /// <summary>
        /// Aggregate handle of faces. Reads of CfsFaces go through the object store rather than
        /// returning this field directly.
        /// </summary>
        private Aggregate<IfcFace> aggCfsFaces;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: The set of faces that are connected to form the connected face set.</summary>
        public Aggregate<IfcFace> CfsFaces { get { return aggCfsFaces == null ? null : ObjectStore.Get<Aggregate<IfcFace>>((IInstance)aggCfsFaces); } set { ObjectStore.SetAggregateAttribute<IfcFace>(this, "CfsFaces", value); aggCfsFaces = value; } }

        /// <summary>
        /// Loads the face-list handle after the base columns. A null column leaves CfsFaces
        /// returning null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("CfsFaces");
            // Only the aggregate id is resolved here. The individual faces are fetched lazily.
            if (id != null) { aggCfsFaces = ObjectStore.Get<Aggregate<IfcFace>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: Connection geometry relating two elements where the relating and relating elements are connected through common curves.IfcConnectionCurveGeometry is used for connections which are defined using IfcRelConnectsWithRealizingElements.Currently curve geometry information is contained in the IfcMember, IfcPlate and IfcWall. At the end points of the curves are avaliable Cartesian points through which the connected elements can be specified. This may be used to specify the connection between sheeting elements like IfcPlate to framing elements like IfcMember or IfcWall. Such information could be of use to transfer load between elements.</summary>
    public class IfcConnectionCurveGeometry : IfcConnectionGeometry
    {

        /// <summary>Definition from IFC2X3: Curve on the relating structural element.</summary>
        public object CurveOnRelatingElement { get { return Attributes["CurveOnRelatingElement"]; } set { SetAttribute("CurveOnRelatingElement", value); } }
        /// <summary>Definition from IFC2X3: Curve on the related structural element.</summary>
        public object CurveOnRelatedElement { get { return Attributes["CurveOnRelatedElement"]; } set { SetAttribute("CurveOnRelatedElement", value); } }
    }

    /// <summary>Definition from IFC2X3: Connection geometry being an abstraction of point, curve or surface geometry for 2 objects: the relating and related elements. The actual connection geometry type is allocated to the instance of IfcRelConnectesElements.</summary>
    public abstract class IfcConnectionGeometry : Instance
    {
    }

    /// <summary>Definition from IFC2X3: Connection point geometry between the relating and the related element including the local eccentricities E of the structural analysis model. The direction is listed in Cartesian coordinates for the ECCENTRICITYINX, ECCENTRICITYINY and ECCENTRICITYINZ coordinates of the structural model.Where an input is empty (not stated) it is to be interpreted as zero, or where the output value will be zero.</summary>
    public class IfcConnectionPointEccentricity : IfcConnectionPointGeometry
    {

        /// <summary>Definition from IFC2X3: Eccentricity of the connection from the connected element in the X direction.Units: LENGTHUNIT</summary>
        public IfcLengthMeasure EccentricityInX { get { return (IfcLengthMeasure)(double?)Attributes["EccentricityInX"]; } set { SetAttribute("EccentricityInX", (double?)value); } }
        /// <summary>Definition from IFC2X3: Eccentricity of the connection from the connected element in the Y direction.Units: LENGTHUNIT</summary>
        public IfcLengthMeasure EccentricityInY { get { return (IfcLengthMeasure)(double?)Attributes["EccentricityInY"]; } set { SetAttribute("EccentricityInY", (double?)value); } }
        /// <summary>Definition from IFC2X3: Eccentricity of the connection from the connected element in the Z direction.Units: LENGTHUNIT</summary>
        public IfcLengthMeasure EccentricityInZ { get { return (IfcLengthMeasure)(double?)Attributes["EccentricityInZ"]; } set { SetAttribute("EccentricityInZ", (double?)value); } }
    }

    /// <summary>Definition from IFC2X3: Connection point geometry relating two elements.</summary>
    public class IfcConnectionPointGeometry : IfcConnectionGeometry
    {

        /// <summary>Definition from IFC2X3: Point on the relating element.</summary>
        public object PointOnRelatingElement { get { return Attributes["PointOnRelatingElement"]; } set { SetAttribute("PointOnRelatingElement", value); } }
        /// <summary>Definition from IFC2X3: Point on the related element.</summary>
        public object PointOnRelatedElement { get { return Attributes["PointOnRelatedElement"]; } set { SetAttribute("PointOnRelatedElement", value); } }
    }

    /// <summary>Definition from IFC2X3: This entity defines the geometrical relationship between the connection port of two elements in their local placements, i.e. not including the selected location of the elements (within the building) nor their object placements. A connection port geometry consists of a profile and a location. The physical interpretation of a connection port strongly depends on the type of the distribution system, the local inflow or outflow port is connected to.The information provided for the related and the relating element may be used to verify that the profiles of the two ports are intersecting each other for all points defined along the two port profile polylines.</summary>
    public class IfcConnectionPortGeometry : IfcConnectionGeometry
    {
#pragma warning disable CS0649
        /// <summary>
        /// Only the profile's record id is kept, so the profile is looked up on each read of
        /// ProfileOfPort.
        /// </summary>
        private Unknown refProfileOfPort;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Location of this port on the relating element. It shall be explicitly given to uniquely identify the port in relation to its element.</summary>
        public object LocationAtRelatingElement { get { return Attributes["LocationAtRelatingElement"]; } set { SetAttribute("LocationAtRelatingElement", value); } }
        /// <summary>Definition from IFC2X3: Location of this port on the related element. It shall be explicitly given to uniquely identify the port in relation to its element.</summary>
        public object LocationAtRelatedElement { get { return Attributes["LocationAtRelatedElement"]; } set { SetAttribute("LocationAtRelatedElement", value); } }
        /// <summary>Definition from IFC2X3: Representation profile of this port; it may be inherited from the IfcDistributionChamberElementType or explicitly set for this instance. In case of distribution elements with only one port, this port profile shall be explicitly set.</summary>
        public IfcProfileDef ProfileOfPort { get { return refProfileOfPort == null ? null : ObjectStore.Get<IfcProfileDef>(refProfileOfPort); } set { refProfileOfPort = new Unknown((int)ObjectStore.SetInstanceAttribute<IfcProfileDef>(this, "ProfileOfPort", value)); } }

        /// <summary>
        /// Loads base columns first, then the profile reference. A null column makes ProfileOfPort
        /// return null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("ProfileOfPort");
            // The id is wrapped without a lookup. Resolution is deferred to the ProfileOfPort
            // getter.
            if (id != null) { refProfileOfPort = new Unknown((int)id); }
        }
    }

    /// <summary>Definition from IFC2X3: Connection geometry being an abstraction of point, curve or surface geometry for 2 objects: the relating and related elements. The actual connection geometry type is allocated to the instance of IfcRelConnectesElements.</summary>
    public class IfcConnectionSurfaceGeometry : IfcConnectionGeometry
    {

        /// <summary>Definition from IFC2X3: Surface on the relating structural element.</summary>
        public object SurfaceOnRelatingElement { get { return Attributes["SurfaceOnRelatingElement"]; } set { SetAttribute("SurfaceOnRelatingElement", value); } }
        /// <summary>Definition from IFC2X3: Surface on the related structural element.</summary>
        public object SurfaceOnRelatedElement { get { return Attributes["SurfaceOnRelatedElement"]; } set { SetAttribute("SurfaceOnRelatedElement", value); } }
    }

    /// <summary>Definition from IFC2X3: IfcConstraint and its subtypes define constraints during the design and planning of a building. Constraints are used for checking the validity of a design and describe either parameters or behavior of the design. The constraint class concentrates all different constraints (of different quality and grade) which may be associated with any building object.</summary>
    public abstract class IfcConstraint : Instance
    {
#pragma warning disable CS0649
        /// <summary>
        /// All six fields below are inverse aggregates. They are set only from the loaded row and
        /// are exposed without setters.
        /// </summary>
        private Aggregate<IfcConstraintClassificationRelationship> invAggClassifiedAs;
        private Aggregate<IfcConstraintRelationship> invAggRelatesConstraints;
        private Aggregate<IfcConstraintRelationship> invAggIsRelatedWith;
        private Aggregate<IfcPropertyConstraintRelationship> invAggPropertiesForConstraint;
        private Aggregate<IfcConstraintAggregationRelationship> invAggAggregates;
        private Aggregate<IfcConstraintAggregationRelationship> invAggIsAggregatedIn;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Name of the constraint.NOTE: since IFC 2x2, Label inherited from IfcRoot has been changed to Name.</summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute("Name", (string)value); } }
        /// <summary>Definition from IFC2X3: Text that provides the description to the constraint, may also include the formula used in the constraints.</summary>
        public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute("Description", (string)value); } }
        /// <summary>Definition from IFC2X3: Grade or level of the constraint. It determines the degree of importance for the constraint to maintain with this grade. It shall be consistent with the constraint source specified above, otherwise the constraint cannot be further processed. However, constraint grades are normally assigned by constraint(s) engines.</summary>
        public IfcConstraintEnum ConstraintGrade
        {
            get
            {
                object raw = Attributes["ConstraintGrade"];
                // Only a non-empty string naming a member, compared case-sensitively, is parsed,
                // so Enum.Parse here cannot fail.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcConstraintEnum), raw)) { return (IfcConstraintEnum)Enum.Parse(typeof(IfcConstraintEnum), (string)raw); }
                if (raw is IfcConstraintEnum) { return (IfcConstraintEnum)raw; }
                // An absent or unrecognised grade reads as HARD, so an unset grade behaves as the
                // strictest value to anything reading this property.
                return IfcConstraintEnum.HARD;
            }
            set { SetAttribute("ConstraintGrade", value); }
        }
        /// <summary>Definition from IFC2X3: Text that specifies where this constraint comes from. Note that since all constraints shall be uniquely identifiable, the constraint source shall be unique with respect to all sources where constraints may come from.</summary>
        public IfcLabel ConstraintSource { get { return (IfcLabel)(string)Attributes["ConstraintSource"]; } set { SetAttribute("ConstraintSource", (string)value); } }
        /// <summary>Definition from IFC2X3: Agent responsible for the creation or management of the constraint.</summary>
        public object CreatingActor { get { return Attributes["CreatingActor"]; } set { SetAttribute("CreatingActor", value); } }
        /// <summary>Definition from IFC2X3: Point of time at which the constraint was created.</summary>
        public object CreationTime { get { return Attributes["CreationTime"]; } set { SetAttribute("CreationTime", value); } }
        /// <summary>Definition from IFC2X3: Grade or level of the constraint, if specific designations for this constraint are given. It determines the degree of importance for the constraint to maintain with this grade. It is only needed if constraint grade is set to USERDEFINED or NOTDEFINED. In this case this property might further determine the given value for the constraint grade.</summary>
        public IfcLabel UserDefinedGrade { get { return (IfcLabel)(string)Attributes["UserDefinedGrade"]; } set { SetAttribute("UserDefinedGrade", (string)value); } }

        /// <summary>Definition from IFC2X3: Classifications referring to this constraint which aggregate together with the classification of other constraints.</summary>
        public Aggregate<IfcConstraintClassificationRelationship> ClassifiedAs { get { return invAggClassifiedAs == null ? null : ObjectStore.Get<Aggregate<IfcConstraintClassificationRelationship>>((IInstance)invAggClassifiedAs); } }
        /// <summary>Definition from IFC2X3: Constraint relationships of which this constraint is the relating constraint.</summary>
        public Aggregate<IfcConstraintRelationship> RelatesConstraints { get { return invAggRelatesConstraints == null ? null : ObjectStore.Get<Aggregate<IfcConstraintRelationship>>((IInstance)invAggRelatesConstraints); } }
        /// <summary>Definition from IFC2X3: Constraint relationships to which this constraint is the related constraint.</summary>
        public Aggregate<IfcConstraintRelationship> IsRelatedWith { get { return invAggIsRelatedWith == null ? null : ObjectStore.Get<Aggregate<IfcConstraintRelationship>>((IInstance)invAggIsRelatedWith); } }
        /// <summary>Definition from IFC2X3: List of property constraint relationships which relate this constraint to existing property sets.</summary>
        public Aggregate<IfcPropertyConstraintRelationship> PropertiesForConstraint { get { return invAggPropertiesForConstraint == null ? null : ObjectStore.Get<Aggregate<IfcPropertyConstraintRelationship>>((IInstance)invAggPropertiesForConstraint); } }
        /// <summary>Definition from IFC2X3: Constraint relationships of which this constraint is the composite constraint.</summary>
        public Aggregate<IfcConstraintAggregationRelationship> Aggregates { get { return invAggAggregates == null ? null : ObjectStore.Get<Aggregate<IfcConstraintAggregationRelationship>>((IInstance)invAggAggregates); } }
        /// <summary>Definition from IFC2X3: Constraint relationships of which this constraint is a component constraint.</summary>
        public Aggregate<IfcConstraintAggregationRelationship> IsAggregatedIn { get { return invAggIsAggregatedIn == null ? null : ObjectStore.Get<Aggregate<IfcConstraintAggregationRelationship>>((IInstance)invAggIsAggregatedIn); } }

        /// <summary>
        /// The six inverse relationship lists are read from the row. Each null column leaves its
        /// property returning null instead of an empty aggregate.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? id;

            // Each column holds an aggregate id. The handle is fetched now, but its members are
            // resolved only through the matching property.
            id = row.Field<long?>("ClassifiedAs");
            if (id != null) { invAggClassifiedAs = ObjectStore.Get<Aggregate<IfcConstraintClassificationRelationship>>((int)id, false); }
            id = row.Field<long?>("RelatesConstraints");
            if (id != null) { invAggRelatesConstraints = ObjectStore.Get<Aggregate<IfcConstraintRelationship>>((int)id, false); }
            id = row.Field<long?>("IsRelatedWith");
            if (id != null) { invAggIsRelatedWith = ObjectStore.Get<Aggregate<IfcConstraintRelationship>>((int)id, false); }
            id = row.Field<long?>("PropertiesForConstraint");
            if (id != null) { invAggPropertiesForConstraint = ObjectStore.Get<Aggregate<IfcPropertyConstraintRelationship>>((int)id, false); }
            id = row.Field<long?>("Aggregates");
            if (id != null) { invAggAggregates = ObjectStore.Get<Aggregate<IfcConstraintAggregationRelationship>>((int)id, false); }
            id = row.Field<long?>("IsAggregatedIn");
            if (id != null) { invAggIsAggregatedIn = ObjectStore.Get<Aggregate<IfcConstraintAggregationRelationship>>((int)id, false); }
        }

        /// <summary>
        /// Protected because the class is abstract; only concrete constraint subclasses are
        /// constructed.
        /// </summary>
        protected IfcConstraint() { }
    }

    /// <summary>Definition from IFC2X3: IfcConstraintAggregationRelationship represents a relationship between two constraints, where one constraint is an aggregate of other constraints.</summary>
    public class IfcConstraintAggregationRelationship : Instance
    {
#pragma warning disable CS0649
        /// <summary>
        /// The relating constraint is kept as an id and resolved on each read. The related
        /// constraints are kept as an aggregate handle.
        /// </summary>
        private Unknown refRelatingConstraint;
        private Aggregate<IfcConstraint> aggRelatedConstraints;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: A name of the relationship.</summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute("Name", (string)value); } }
        /// <summary>Definition from IFC2X3: Text explaining the relationship.</summary>
        public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute("Description", (string)value); } }
        /// <summary>Definition from IFC2X3: Logical operator used to aggregate the constraints.</summary>
        public IfcLogicalOperatorEnum LogicalAggregator
        {
            get
            {
                object raw = Attributes["LogicalAggregator"];
                // Only a non-empty string naming a member is parsed. Other stored forms fall
                // through.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcLogicalOperatorEnum), raw)) { return (IfcLogicalOperatorEnum)Enum.Parse(typeof(IfcLogicalOperatorEnum), (string)raw); }
                if (raw is IfcLogicalOperatorEnum) { return (IfcLogicalOperatorEnum)raw; }
                // An absent or unrecognised operator reads as LOGICALAND.
                return IfcLogicalOperatorEnum.LOGICALAND;
            }
            set { SetAttribute("LogicalAggregator", value); }
        }
        /// <summary>Definition from IFC2X3: The constraint that represents the aggregate of the component (omposed) constraints.</summary>
        public IfcConstraint RelatingConstraint { get { return refRelatingConstraint == null ? null : ObjectStore.Get<IfcConstraint>(refRelatingConstraint); } set { refRelatingConstraint = new Unknown((int)ObjectStore.SetInstanceAttribute<IfcConstraint>(this, "RelatingConstraint", value)); } }
        /// <summary>Definition from IFC2X3: The component constraints of the aggregate.</summary>
        public Aggregate<IfcConstraint> RelatedConstraints { get { return aggRelatedConstraints == null ? null : ObjectStore.Get<Aggregate<IfcConstraint>>((IInstance)aggRelatedConstraints); } set { ObjectStore.SetAggregateAttribute<IfcConstraint>(this, "RelatedConstraints", value); aggRelatedConstraints = value; } }

        /// <summary>
        /// A null column leaves the corresponding reference null, and its property then returns
        /// null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? id;

            id = row.Field<long?>("RelatingConstraint");
            // The id is wrapped without a lookup. An unresolvable id shows up only when
            // RelatingConstraint is read.
            if (id != null) { refRelatingConstraint = new Unknown((int)id); }
            id = row.Field<long?>("RelatedConstraints");
            // The aggregate handle is fetched by id. The constraints it lists stay unresolved.
            if (id != null) { aggRelatedConstraints = ObjectStore.Get<Aggregate<IfcConstraint>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: IfcConstraintClassificationRelationship associates a constraint (representing a building condition of a certain family) with a classification indicating the category.</summary>
    public class IfcConstraintClassificationRelationship : Instance
    {
#pragma warning disable CS0649
        /// <summary>
        /// The classified constraint is stored as an id. The classifications use an untyped
        /// aggregate because their element type is not fixed here.
        /// </summary>
        private Unknown refClassifiedConstraint;
        private Aggregate<object> aggRelatedClassifications;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Constraint that is classified by the respective classification.</summary>
        public IfcConstraint ClassifiedConstraint { get { return refClassifiedConstraint == null ? null : ObjectStore.Get<IfcConstraint>(refClassifiedConstraint); } set { refClassifiedConstraint = new Unknown((int)ObjectStore.SetInstanceAttribute<IfcConstraint>(this, "ClassifiedConstraint", value)); } }
        /// <summary>Definition from IFC2X3: Reference to the classification to which this constraint belongs to.</summary>
        public Aggregate<object> RelatedClassifications { get { return aggRelatedClassifications == null ? null : ObjectStore.Get<Aggregate<object>>((IInstance)aggRelatedClassifications); } set { ObjectStore.SetAggregateAttribute<object>(this, "RelatedClassifications", value); aggRelatedClassifications = value; } }

        /// <summary>
        /// A null column leaves the corresponding property returning null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? id;

            id = row.Field<long?>("ClassifiedConstraint");
            // The id is wrapped without resolving it. Resolution happens in the
            // ClassifiedConstraint getter.
            if (id != null) { refClassifiedConstraint = new Unknown((int)id); }
            id = row.Field<long?>("RelatedClassifications");
            // Elements of this aggregate are untyped, so callers must inspect each element's
            // runtime type themselves.
            if (id != null) { aggRelatedClassifications = ObjectStore.Get<Aggregate<object>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: IfcConstraintRelationship represents a relationship between two constraints. One constraint represents a restriction on the constraint related.</summary>
    public class IfcConstraintRelationship : Instance
    {
#pragma warning disable CS0649
        /// <summary>
        /// The relating constraint is kept as an id resolved on read. The restricted constraints
        /// are kept as an aggregate handle.
        /// </summary>
        private Unknown refRelatingConstraint;
        private Aggregate<IfcConstraint> aggRelatedConstraints;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: A name of the relationship.</summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute("Name", (string)value); } }
        /// <summary>Definition from IFC2X3: Text explaining the relationship.</summary>
        public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute("Description", (string)value); } }
        /// <summary>Definition from IFC2X3: The constraint that represents the relating constraint (this constraint restricts the related constraint). Note that relating and related constraints are inverse, i.e. the same constraint may act in the relating and in a related constraint metaconcept respectively.</summary>
        public IfcConstraint RelatingConstraint { get { return refRelatingConstraint == null ? null : ObjectStore.Get<IfcConstraint>(refRelatingConstraint); } set { refRelatingConstraint = new Unknown((int)ObjectStore.SetInstanceAttribute<IfcConstraint>(this, "RelatingConstraint", value)); } }
        /// <summary>Definition from IFC2X3: The constraint(s) that are restricted by the relating constraint. Note that relating and related constraints are inverse, i.e. the same constraint may act in the relating and in a related constraint metaconceptrespectively.</summary>
        public Aggregate<IfcConstraint> RelatedConstraints { get { return aggRelatedConstraints == null ? null : ObjectStore.Get<Aggregate<IfcConstraint>>((IInstance)aggRelatedConstraints); } set { ObjectStore.SetAggregateAttribute<IfcConstraint>(this, "RelatedConstraints", value); aggRelatedConstraints = value; } }

        /// <summary>
        /// A null column leaves the corresponding property returning null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? id;

            id = row.Field<long?>("RelatingConstraint");
            // Only the id is stored here. The lookup happens in the RelatingConstraint getter.
            if (id != null) { refRelatingConstraint = new Unknown((int)id); }
            id = row.Field<long?>("RelatedConstraints");
            // The aggregate handle is fetched by id. Its member constraints remain unresolved.
            if (id != null) { aggRelatedConstraints = ObjectStore.Get<Aggregate<IfcConstraint>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: IfcConstructionEquipmentResource defines the equipment that may be assigned against a process.</summary>
    public class IfcConstructionEquipmentResource : IfcConstructionResource
    {
    }

    /// <summary>Definition from IFC2X3: IfcConstructionMaterialResource defines the material that may be assigned against a process.</summary>
    public class IfcConstructionMaterialResource : IfcConstructionResource
    {
#pragma warning disable CS0649
        /// <summary>
        /// Untyped aggregate, so suppliers may be of more than one record type and callers must
        /// check each element.
        /// </summary>
        private Aggregate<object> aggSuppliers;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: USAGERATIO - specifies the ratio between the number of units supplied for this material resource, and the Content Volume or the Burden Volume (whichever is applicable) of the stone, given in the A/R Application Data respectively the overall volume of the structural member. Explicit Count = (BASEQUANTITY * USAGERATIO) numerically rounding to the next highest integer.</summary>
        public IfcRatioMeasure UsageRatio { get { return (IfcRatioMeasure)(double?)Attributes["UsageRatio"]; } set { SetAttribute("UsageRatio", (double?)value); } }
        /// <summary>Definition from IFC2X3: SUPPLIERS specifies the vendors of this material implementing a particular construction method who can be contacted to obtain the items.</summary>
        public Aggregate<object> Suppliers { get { return aggSuppliers == null ? null : ObjectStore.Get<Aggregate<object>>((IInstance)aggSuppliers); } set { ObjectStore.SetAggregateAttribute<object>(this, "Suppliers", value); aggSuppliers = value; } }

        /// <summary>
        /// Loads inherited resource columns first, then the supplier list. A null column makes
        /// Suppliers return null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("Suppliers");
            // Only the aggregate id is resolved here.
            if (id != null) { aggSuppliers = ObjectStore.Get<Aggregate<object>>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: IfcConstructionProductResource defines the product that may be assigned against a process.</summary>
    public class IfcConstructionProductResource : IfcConstructionResource
    {
    }

    /// <summary>Definition from IFC2X3: An IfcConstructionResource is an Item, Equipment or a Workforce which is used by a process (task) to consume input, or to produce output. IfcConstructionResource assigns an externally defined identifier, to allow externally defined resources to be associated with their description in IFC.</summary>
    public abstract class IfcConstructionResource : IfcResource
    {
#pragma warning disable CS0649
        /// <summary>
        /// Unlike the id-only references elsewhere in this file, this keeps the instance itself.
        /// The getter still re-fetches it through the object store on every read.
        /// </summary>
        private IfcMeasureWithUnit refBaseQuantity;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: The identifier for the resource. This may be used to cross reference the resource from an alternative resource catalogue, or externally defined database. Examples may include IAI's Resource directory (IDD), or a manufacturers own item numbering system.</summary>
        public IfcIdentifier ResourceIdentifier { get { return (IfcIdentifier)(string)Attributes["ResourceIdentifier"]; } set { SetAttribute("ResourceIdentifier", (string)value); } }
        /// <summary>Definition from IFC2X3: A user defined term for the team for which the IfcResource is allocated, to perform a task. The IfcResource would reference the resource catalogue defined in the team definition to which it belongs.</summary>
        public IfcLabel ResourceGroup { get { return (IfcLabel)(string)Attributes["ResourceGroup"]; } set { SetAttribute("ResourceGroup", (string)value); } }
        /// <summary>Definition from IFC2X3: Specifies whether the resource is treated as non-consumable or consumable.</summary>
        public System.Nullable<IfcResourceConsumptionEnum> ResourceConsumption
        {
            get
            {
                object raw = Attributes["ResourceConsumption"];
                // The same name-matching rule as the other enumeration getters applies. Only a
                // non-empty string equal to a member name is parsed.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcResourceConsumptionEnum), raw)) { return (IfcResourceConsumptionEnum)Enum.Parse(typeof(IfcResourceConsumptionEnum), (string)raw); }
                if (raw is IfcResourceConsumptionEnum) { return (IfcResourceConsumptionEnum)raw; }
                // Unlike the other enumeration properties in this file, an unset or unrecognised
                // value gives null here rather than a default member. Callers must handle the
                // absent case.
                return null;
            }
            // A null written here is stored as is and reads back as null through the fallthrough
            // above.
            set { SetAttribute("ResourceConsumption", value); }
        }
        /// <summary>Definition from IFC2X3: BASEQUANTITY - specifies a resource quantity that is used as a basis for calculating the quantity of a particular material usage item (information only about a quantity actually used is attached to the resource assignment, using a resource assignment description). This attribute should only be used with single resources. It should not be used with resource types.Note: Quantity used describes how much a type resource consumes or produces whereas remaining quantity describes how much it can consume or produce.</summary>
        public IfcMeasureWithUnit BaseQuantity { get { return refBaseQuantity == null ? null : ObjectStore.Get<IfcMeasureWithUnit>((IInstance)refBaseQuantity); } set { ObjectStore.SetInstanceAttribute<IfcMeasureWithUnit>(this, "BaseQuantity", value); refBaseQuantity = value; } }

        /// <summary>
        /// Loads inherited columns first, then the base quantity. A null column leaves BaseQuantity
        /// returning null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("BaseQuantity");
            // The measure instance is fetched from the store at load time rather than being
            // wrapped as a bare id.
            if (id != null) { refBaseQuantity = ObjectStore.Get<IfcMeasureWithUnit>((int)id, false); }
        }

        /// <summary>
        /// Protected because the class is abstract; only concrete resource subclasses are created.
        /// </summary>
        protected IfcConstructionResource() { }
    }

    /// <summary>Definition from IFC2X3: Definition from ISO/CD 10303-41: A context dependent unit is similar to a named unit except that the meaning of the unit shall be understood within the context in which it is used.</summary>
    public class IfcContextDependentUnit : IfcNamedUnit
    {

        /// <summary>Definition from IFC2X3: Definition from ISO/CD 10303-41: The word or group of words by which the unit is referred to.</summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute("Name", (string)value); } }
    }

    /// <summary>Definition from IFC2X3: Control is the root entity defining information about the assignment of various processes, activities, to products and processes.</summary>
    public abstract class IfcControl : IfcObject
    {
#pragma warning disable CS0649
        /// <summary>
        /// Inverse aggregate set only from the loaded row. Controls has no setter.
        /// </summary>
        private Aggregate<IfcRelAssignsToControl> invAggControls;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Reference to the instance of IfcRelAssignsToControl for which this instance of IfcControl is providing the control data. Inverse attribute For further information see the entity definition of IfcRelAssignsToControl.</summary>
        public Aggregate<IfcRelAssignsToControl> Controls { get { return invAggControls == null ? null : ObjectStore.Get<Aggregate<IfcRelAssignsToControl>>((IInstance)invAggControls); } }

        /// <summary>
        /// Loads inherited columns first, then the inverse control assignments. A null column makes
        /// Controls return null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("Controls");
            // Only the aggregate handle is fetched here. Its assignments are resolved on access.
            if (id != null) { invAggControls = ObjectStore.Get<Aggregate<IfcRelAssignsToControl>>((int)id, false); }
        }

        /// <summary>
        /// Protected because the class is abstract; only concrete control subclasses are
        /// constructed.
        /// </summary>
        protected IfcControl() { }
    }

    /// <summary>Definition from IFC2X3: An IfcControllerType is a specific type of IfcDistributionControlElement used to handle signals passed through the IfcDistributionControlElement of flow distribution systems. A controller is capable of handling at least one input or control signal port and can handle one or more output or controlled signal ports. Examples for controllers include valves, actuators, temperatur sensors. Often controllers are integrated into flow controlling devices which are located in the distribution system. But there are cases where control elements are located in flow segments of distribution systems (e.g. volume flow controllers in duct segments).It is worthwhile to mention that IfcControllerType covers the role how a controller works, but doesn't cover the kind of control signal, it can handle. Distribution systems are either flow based or signal based. No mix is possible. If flow based, a controller is mostly integrated into controlled element (managed by a controller). If signal based, a controller works as a global data manager (central one) or as a local data manager (monitors one or a cluster of sensors and loads and controls particular devices).Typical usages are: valves in pipe flow systems or flaps in duct flow systems or dampers in air-conditioning systems. Sometimes these devices are build into the controlled element. The actual analysis of the nature of signals that a controller can capture from sensors, elements and can deliver to actuators and burners is continued. Currently the control signal can be any in kind of signal possible. The design criteria for control action selection may be established from an economic analysis. As this is an application area not relevant to an IFC model, this topic is not in the scope of this schema.</summary>
    public class IfcControllerType : IfcDistributionControlElementType
    {

        /// <summary>Definition from IFC2X3: Reflects the PredefinedType of the corresponding occurrence. Normally, the Predefinedtype of a type object is not of relevance, however,  in case of project specific type object, the appropriate value might be used to indicate the PredefinedType of all occurrences.</summary>
        public IfcControllerTypeEnum PredefinedType
        {
            get
            {
                object raw = Attributes["PredefinedType"];
                // Only a case-sensitive match of a member name is parsed. Anything else falls
                // through.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcControllerTypeEnum), raw)) { return (IfcControllerTypeEnum)Enum.Parse(typeof(IfcControllerTypeEnum), (string)raw); }
                if (raw is IfcControllerTypeEnum) { return (IfcControllerTypeEnum)raw; }
                // An absent or unrecognised value reads as FLOATING.
                return IfcControllerTypeEnum.FLOATING;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }

    /// <summary>Definition from IFC2X3: Definition from ISO 10303-41: A conversion based unit is a named unit that is defined in terms of a mathematical relationship with another nameUnit with a specified dimensionality.Note from ISO 10303-41: All similar conversion based units, e.g. yards and feet shall be of the same dimensionality.</summary>
    public class IfcConversionBasedUnit : IfcNamedUnit
    {
#pragma warning disable CS0649
        /// <summary>
        /// Keeps the measure instance, not just its id. ConversionFactor still resolves it through
        /// the object store on each read.
        /// </summary>
        private IfcMeasureWithUnit refConversionFactor;
#pragma warning restore CS0649

        /// <summary>Definition from IFC2X3: Definition from ISO 10303-41: A word or group of words by which a conversion based unit is referred.</summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute("Name", (string)value); } }
        /// <summary>Definition from IFC2X3: Definition from ISO 10303-41: A measure which defines a conversion factor and an associated unit.</summary>
        public IfcMeasureWithUnit ConversionFactor { get { return refConversionFactor == null ? null : ObjectStore.Get<IfcMeasureWithUnit>((IInstance)refConversionFactor); } set { ObjectStore.SetInstanceAttribute<IfcMeasureWithUnit>(this, "ConversionFactor", value); refConversionFactor = value; } }

        /// <summary>
        /// Loads inherited unit columns first, then the conversion factor. A null column makes
        /// ConversionFactor return null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? id;

            id = row.Field<long?>("ConversionFactor");
            // The measure instance is fetched at load time, unlike the id-only references in other
            // classes.
            if (id != null) { refConversionFactor = ObjectStore.Get<IfcMeasureWithUnit>((int)id, false); }
        }
    }

    /// <summary>Definition from IFC2X3: An IfcCooledBeamType is a specific type of IfcEnergyConversionDevice, mainly used as cooling source.</summary>
    public class IfcCooledBeamType : IfcEnergyConversionDeviceType
    {

        /// <summary>Definition from IFC2X3: Reflects the PredefinedType of the corresponding occurrence. Normally, the Predefinedtype of a type object is not of relevance, however,  in case of project specific type object, the appropriate value might be used to indicate the PredefinedType of all occurrences.</summary>
        public IfcCooledBeamTypeEnum PredefinedType
        {
            get
            {
                object raw = Attributes["PredefinedType"];
                // Only a case-sensitive match of a member name is parsed. Anything else falls
                // through.
                if (raw is string && !string.IsNullOrEmpty((string)raw) && Enum.IsDefined(typeof(IfcCooledBeamTypeEnum), raw)) { return (IfcCooledBeamTypeEnum)Enum.Parse(typeof(IfcCooledBeamTypeEnum), (string)raw); }
                if (raw is IfcCooledBeamTypeEnum) { return (IfcCooledBeamTypeEnum)raw; }
                // An absent or unrecognised value reads as ACTIVE.
                return IfcCooledBeamTypeEnum.ACTIVE;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
