/*
 * Maps a run of IFC entity classes onto a shared attribute collection and an ObjectStore, with
 * each class exposing its attributes as typed properties. Plain values live in the inherited
 * Attributes collection. They are written through SetAttribute and read back by a cast to a
 * nullable primitive followed by a conversion to the IFC label or measure type. Links to other
 * objects are cached in private fields: setters first record the link with
 * ObjectStore.SetInstanceAttribute or SetAggregateAttribute and then update the cache, and getters
 * pass the cache to ObjectStore.Get. LoadValues fills those caches from nullable integer key
 * columns of a DataRow, in most classes after base.LoadValues has run.
 */
namespace Ifc.Base.IfcClasses
{
    using Ifc.Base;
    using System;
    using System.Data;

    /// <summary>
    /// Offset curve whose basis curve is kept only as an Unknown built from an int, not as a curve
    /// object. Distance and SelfIntersect live in Attributes.
    /// </summary>
    public class IfcOffsetCurve2D : IfcCurve
    {
        /// <summary>
        /// Null until the setter or LoadValues assigns it. While it is null, the BasisCurve getter
        /// returns null without calling ObjectStore.
        /// </summary>
        private Unknown refBasisCurve;

        /// <summary>
        /// Stored under the key "Distance" as a double?. The getter unboxes to double?, so a value
        /// stored under this key as any other boxed type makes that cast throw.
        /// </summary>
        public IfcLengthMeasure Distance
        {
            get => 
                ((IfcLengthMeasure) ((double?) this.Attributes["Distance"]));
            set
            {
                this.SetAttribute<double?>("Distance", value);
            }
        }

        /// <summary>
        /// Three states: null when unset, otherwise true or false, kept in Attributes as bool?.
        /// </summary>
        public bool? SelfIntersect
        {
            get => 
                ((bool?) this.Attributes["SelfIntersect"]);
            set
            {
                this.SetAttribute<bool?>("SelfIntersect", value);
            }
        }

        public IfcCurve BasisCurve
        {
            get
            {
                // A null cache short-circuits here, so an unset basis curve never reaches
                // ObjectStore.
                if (this.refBasisCurve == null)
                {
                    return null;
                }
                // ObjectStore.Get resolves the cached Unknown on every read, and its result is
                // what the caller receives.
                return ObjectStore.Get<IfcCurve>(this.refBasisCurve);
            }
            set
            {
                // The store records the link first. Its return value is narrowed to int and
                // wrapped in a new Unknown, so if SetInstanceAttribute throws, refBasisCurve keeps
                // its previous value.
                int num = (int) ObjectStore.SetInstanceAttribute<IfcCurve>(this, "BasisCurve", value);
                this.refBasisCurve = new Unknown(num);
            }
        }

        /// <summary>
        /// Base columns load first. A null BasisCurve column leaves refBasisCurve untouched, so the
        /// getter keeps returning null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("BasisCurve");
            if (nullable.HasValue)
            {
                // The long key is narrowed to int, so only keys within the int range come through
                // unchanged.
                this.refBasisCurve = new Unknown((int) nullable.Value);
            }
        }
    }

    /// <summary>
    /// Same Distance, SelfIntersect and BasisCurve handling as IfcOffsetCurve2D, plus a
    /// RefDirection link.
    /// </summary>
    public class IfcOffsetCurve3D : IfcCurve
    {
        private Unknown refBasisCurve;
        /// <summary>
        /// Unlike refBasisCurve, this field holds the IfcDirection object itself, which LoadValues
        /// fetches from ObjectStore by key.
        /// </summary>
        private IfcDirection refRefDirection;

        public IfcLengthMeasure Distance
        {
            get => 
                ((IfcLengthMeasure) ((double?) this.Attributes["Distance"]));
            set
            {
                this.SetAttribute<double?>("Distance", value);
            }
        }

        public bool? SelfIntersect
        {
            get => 
                ((bool?) this.Attributes["SelfIntersect"]);
            set
            {
                this.SetAttribute<bool?>("SelfIntersect", value);
            }
        }

        public IfcCurve BasisCurve
        {
            get
            {
                if (this.refBasisCurve == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcCurve>(this.refBasisCurve);
            }
            set
            {
                int num = (int) ObjectStore.SetInstanceAttribute<IfcCurve>(this, "BasisCurve", value);
                this.refBasisCurve = new Unknown(num);
            }
        }

        public IfcDirection RefDirection
        {
            get
            {
                if (this.refRefDirection == null)
                {
                    return null;
                }
                // The cached direction is handed to ObjectStore.Get as an IInstance, and the
                // store's result is returned rather than the field.
                return ObjectStore.Get<IfcDirection>((IInstance) this.refRefDirection);
            }
            set
            {
                // The return value of SetInstanceAttribute is not used here, unlike in
                // BasisCurve's setter. The given direction is cached only after the store call
                // returns.
                ObjectStore.SetInstanceAttribute<IfcDirection>(this, "RefDirection", value);
                this.refRefDirection = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("BasisCurve");
            if (nullable.HasValue)
            {
                this.refBasisCurve = new Unknown((int) nullable.Value);
            }
            // Each column is checked on its own, so a row may supply BasisCurve without
            // RefDirection, or the other way round.
            long? nullable2 = row.Field<long?>("RefDirection");
            if (nullable2.HasValue)
            {
                // RefDirection is fetched as an object right away, passing false and a null
                // DataRow. The key goes from long to int and back to long, so keys outside the int
                // range do not reach the store unchanged.
                this.refRefDirection = ObjectStore.Get<IfcDirection>((long) (int) nullable2.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Geometric item that can also stand as an IfcHatchLineDistanceSelect. Its only attribute of
    /// its own is the RepeatFactor vector link.
    /// </summary>
    public class IfcOneDirectionRepeatFactor : IfcGeometricRepresentationItem, IfcHatchLineDistanceSelect, ISelectBoth
    {
        private IfcVector refRepeatFactor;

        /// <summary>
        /// Getter returns null for an empty cache and otherwise resolves the cache through
        /// ObjectStore. The setter records the link in the store before caching the vector.
        /// </summary>
        public IfcVector RepeatFactor
        {
            get
            {
                if (this.refRepeatFactor == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcVector>((IInstance) this.refRepeatFactor);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcVector>(this, "RepeatFactor", value);
                this.refRepeatFactor = value;
            }
        }

        /// <summary>
        /// Loads base columns, then the RepeatFactor key. A null column leaves the vector unset.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("RepeatFactor");
            if (nullable.HasValue)
            {
                this.refRepeatFactor = ObjectStore.Get<IfcVector>((long) (int) nullable.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Adds no members. It is an IfcConnectedFaceSet that can also be passed wherever IfcShell or
    /// ISelectClass is expected.
    /// </summary>
    public class IfcOpenShell : IfcConnectedFaceSet, IfcShell, ISelectClass, IInstance
    {
    }

    public class IfcOpeningElement : IfcFeatureElementSubtraction
    {
        /// <summary>
        /// An inverse aggregate with no setter, so in this class only LoadValues fills it, from the
        /// HasFillings column.
        /// </summary>
        private Aggregate<IfcRelFillsElement> invAggHasFillings;

        public Aggregate<IfcRelFillsElement> HasFillings
        {
            get
            {
                if (this.invAggHasFillings == null)
                {
                    return null;
                }
                // Returns whatever ObjectStore.Get yields for the cached aggregate. Callers must
                // handle null when no HasFillings key was loaded.
                return ObjectStore.Get<Aggregate<IfcRelFillsElement>>((IInstance) this.invAggHasFillings);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("HasFillings");
            if (nullable.HasValue)
            {
                // The aggregate is fetched by key with the same ObjectStore.Get overload that
                // single references use.
                this.invAggHasFillings = ObjectStore.Get<Aggregate<IfcRelFillsElement>>((long) (int) nullable.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Nine optical ratios, each a double? in Attributes under its own property name and read back
    /// as IfcPositiveRatioMeasure. None links to another object, so there is no LoadValues
    /// override.
    /// </summary>
    public class IfcOpticalMaterialProperties : IfcMaterialProperties
    {
        /// <summary>
        /// The setter passes the measure to SetAttribute&lt;double?&gt; through a conversion to
        /// double?. The getter unboxes to double? again, so the value must be stored as a double or
        /// null.
        /// </summary>
        public IfcPositiveRatioMeasure VisibleTransmittance
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["VisibleTransmittance"]));
            set
            {
                this.SetAttribute<double?>("VisibleTransmittance", value);
            }
        }

        public IfcPositiveRatioMeasure SolarTransmittance
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["SolarTransmittance"]));
            set
            {
                this.SetAttribute<double?>("SolarTransmittance", value);
            }
        }

        public IfcPositiveRatioMeasure ThermalIrTransmittance
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["ThermalIrTransmittance"]));
            set
            {
                this.SetAttribute<double?>("ThermalIrTransmittance", value);
            }
        }

        /// <summary>
        /// Back and front values use separate keys, so setting one side never changes the other.
        /// </summary>
        public IfcPositiveRatioMeasure ThermalIrEmissivityBack
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["ThermalIrEmissivityBack"]));
            set
            {
                this.SetAttribute<double?>("ThermalIrEmissivityBack", value);
            }
        }

        public IfcPositiveRatioMeasure ThermalIrEmissivityFront
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["ThermalIrEmissivityFront"]));
            set
            {
                this.SetAttribute<double?>("ThermalIrEmissivityFront", value);
            }
        }

        /// <summary>
        /// Reflectance keys follow the same one-key-per-side rule as the emissivities above.
        /// </summary>
        public IfcPositiveRatioMeasure VisibleReflectanceBack
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["VisibleReflectanceBack"]));
            set
            {
                this.SetAttribute<double?>("VisibleReflectanceBack", value);
            }
        }

        public IfcPositiveRatioMeasure VisibleReflectanceFront
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["VisibleReflectanceFront"]));
            set
            {
                this.SetAttribute<double?>("VisibleReflectanceFront", value);
            }
        }

        public IfcPositiveRatioMeasure SolarReflectanceFront
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["SolarReflectanceFront"]));
            set
            {
                this.SetAttribute<double?>("SolarReflectanceFront", value);
            }
        }

        public IfcPositiveRatioMeasure SolarReflectanceBack
        {
            get => 
                ((IfcPositiveRatioMeasure) ((double?) this.Attributes["SolarReflectanceBack"]));
            set
            {
                this.SetAttribute<double?>("SolarReflectanceBack", value);
            }
        }
    }

    /// <summary>
    /// Adds only ActionID, stored in Attributes as a string and read back as IfcIdentifier.
    /// </summary>
    public class IfcOrderAction : IfcTask
    {
        public IfcIdentifier ActionID
        {
            get => 
                ((IfcIdentifier) ((string) this.Attributes["ActionID"]));
            set
            {
                this.SetAttribute<string>("ActionID", value);
            }
        }
    }

    /// <summary>
    /// Organization with three text attributes, two settable aggregates (Roles, Addresses) and
    /// three inverse aggregates that can only be read.
    /// </summary>
    public class IfcOrganization : Instance, IfcActorSelect, ISelectClass, IInstance, IfcObjectReferenceSelect
    {
        /// <summary>
        /// Roles and Addresses have setters. The three invAgg fields below have getters only and
        /// are filled solely by LoadValues.
        /// </summary>
        private Aggregate<IfcActorRole> aggRoles;
        private Aggregate<IfcAddress> aggAddresses;
        private Aggregate<IfcOrganizationRelationship> invAggIsRelatedBy;
        private Aggregate<IfcOrganizationRelationship> invAggRelates;
        private Aggregate<IfcPersonAndOrganization> invAggEngages;

        /// <summary>
        /// Id, Name and Description are all plain strings in Attributes, each wrapped in its IFC
        /// text type on read.
        /// </summary>
        public IfcIdentifier Id
        {
            get => 
                ((IfcIdentifier) ((string) this.Attributes["Id"]));
            set
            {
                this.SetAttribute<string>("Id", value);
            }
        }

        public IfcLabel Name
        {
            get => 
                ((IfcLabel) ((string) this.Attributes["Name"]));
            set
            {
                this.SetAttribute<string>("Name", value);
            }
        }

        public IfcText Description
        {
            get => 
                ((IfcText) ((string) this.Attributes["Description"]));
            set
            {
                this.SetAttribute<string>("Description", value);
            }
        }

        public Aggregate<IfcActorRole> Roles
        {
            get
            {
                if (this.aggRoles == null)
                {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcActorRole>>((IInstance) this.aggRoles);
            }
            set
            {
                // The store is updated before the cache. The whole Aggregate object is cached, not
                // copies of its elements.
                ObjectStore.SetAggregateAttribute<IfcActorRole>(this, "Roles", value);
                this.aggRoles = value;
            }
        }

        public Aggregate<IfcAddress> Addresses
        {
            get
            {
                if (this.aggAddresses == null)
                {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcAddress>>((IInstance) this.aggAddresses);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcAddress>(this, "Addresses", value);
                this.aggAddresses = value;
            }
        }

        /// <summary>
        /// Read-only inverse view; it stays null unless the IsRelatedBy column held a key.
        /// </summary>
        public Aggregate<IfcOrganizationRelationship> IsRelatedBy
        {
            get
            {
                if (this.invAggIsRelatedBy == null)
                {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcOrganizationRelationship>>((IInstance) this.invAggIsRelatedBy);
            }
        }

        public Aggregate<IfcOrganizationRelationship> Relates
        {
            get
            {
                if (this.invAggRelates == null)
                {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcOrganizationRelationship>>((IInstance) this.invAggRelates);
            }
        }

        public Aggregate<IfcPersonAndOrganization> Engages
        {
            get
            {
                if (this.invAggEngages == null)
                {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcPersonAndOrganization>>((IInstance) this.invAggEngages);
            }
        }

        /// <summary>
        /// Reads five key columns one at a time. A null column skips only that link, so an
        /// organization can load with Roles but without Addresses, for example.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? nullable = row.Field<long?>("Roles");
            if (nullable.HasValue)
            {
                // The key is narrowed to int and widened back to long before the lookup, which
                // limits it to the int range.
                this.aggRoles = ObjectStore.Get<Aggregate<IfcActorRole>>((long) (int) nullable.Value, false, (DataRow) null);
            }
            long? nullable2 = row.Field<long?>("Addresses");
            if (nullable2.HasValue)
            {
                this.aggAddresses = ObjectStore.Get<Aggregate<IfcAddress>>((long) (int) nullable2.Value, false, (DataRow) null);
            }
            long? nullable3 = row.Field<long?>("IsRelatedBy");
            if (nullable3.HasValue)
            {
                this.invAggIsRelatedBy = ObjectStore.Get<Aggregate<IfcOrganizationRelationship>>((long) (int) nullable3.Value, false, (DataRow) null);
            }
            long? nullable4 = row.Field<long?>("Relates");
            if (nullable4.HasValue)
            {
                this.invAggRelates = ObjectStore.Get<Aggregate<IfcOrganizationRelationship>>((long) (int) nullable4.Value, false, (DataRow) null);
            }
            long? nullable5 = row.Field<long?>("Engages");
            if (nullable5.HasValue)
            {
                this.invAggEngages = ObjectStore.Get<Aggregate<IfcPersonAndOrganization>>((long) (int) nullable5.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Relationship between one relating organization and an aggregate of related ones, plus Name
    /// and Description text.
    /// </summary>
    public class IfcOrganizationRelationship : Instance
    {
        private IfcOrganization refRelatingOrganization;
        private Aggregate<IfcOrganization> aggRelatedOrganizations;

        public IfcLabel Name
        {
            get => 
                ((IfcLabel) ((string) this.Attributes["Name"]));
            set
            {
                this.SetAttribute<string>("Name", value);
            }
        }

        public IfcText Description
        {
            get => 
                ((IfcText) ((string) this.Attributes["Description"]));
            set
            {
                this.SetAttribute<string>("Description", value);
            }
        }

        public IfcOrganization RelatingOrganization
        {
            get
            {
                if (this.refRelatingOrganization == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcOrganization>((IInstance) this.refRelatingOrganization);
            }
            set
            {
                // Records the link in ObjectStore and then caches the given organization.
                // Assigning null caches null, so the getter then returns null.
                ObjectStore.SetInstanceAttribute<IfcOrganization>(this, "RelatingOrganization", value);
                this.refRelatingOrganization = value;
            }
        }

        public Aggregate<IfcOrganization> RelatedOrganizations
        {
            get
            {
                if (this.aggRelatedOrganizations == null)
                {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcOrganization>>((IInstance) this.aggRelatedOrganizations);
            }
            set
            {
                // Replaces the whole related set in one call. Individual members are not added or
                // removed here.
                ObjectStore.SetAggregateAttribute<IfcOrganization>(this, "RelatedOrganizations", value);
                this.aggRelatedOrganizations = value;
            }
        }

        /// <summary>
        /// The relating organization and the related aggregate load independently. Either may be
        /// absent when its column is null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? nullable = row.Field<long?>("RelatingOrganization");
            if (nullable.HasValue)
            {
                this.refRelatingOrganization = ObjectStore.Get<IfcOrganization>((long) (int) nullable.Value, false, (DataRow) null);
            }
            long? nullable2 = row.Field<long?>("RelatedOrganizations");
            if (nullable2.HasValue)
            {
                this.aggRelatedOrganizations = ObjectStore.Get<Aggregate<IfcOrganization>>((long) (int) nullable2.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Edge whose EdgeElement is held like IfcOffsetCurve2D.BasisCurve, as an Unknown built from an
    /// int.
    /// </summary>
    public class IfcOrientedEdge : IfcEdge
    {
        private Unknown refEdgeElement;

        /// <summary>
        /// Nullable flag kept in Attributes as bool?. Null means it was never set.
        /// </summary>
        public bool? Orientation
        {
            get => 
                ((bool?) this.Attributes["Orientation"]);
            set
            {
                this.SetAttribute<bool?>("Orientation", value);
            }
        }

        public IfcEdge EdgeElement
        {
            get
            {
                if (this.refEdgeElement == null)
                {
                    return null;
                }
                // Resolves the stored Unknown through ObjectStore on every read.
                return ObjectStore.Get<IfcEdge>(this.refEdgeElement);
            }
            set
            {
                // The result of SetInstanceAttribute, narrowed to int, becomes the new Unknown.
                // The edge object passed in is not kept.
                int num = (int) ObjectStore.SetInstanceAttribute<IfcEdge>(this, "EdgeElement", value);
                this.refEdgeElement = new Unknown(num);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("EdgeElement");
            if (nullable.HasValue)
            {
                // Only the narrowed key is kept at load time. The edge itself is looked up later
                // by the getter.
                this.refEdgeElement = new Unknown((int) nullable.Value);
            }
        }
    }

    public class IfcOutletType : IfcFlowTerminalType
    {
        /// <summary>
        /// Accepts two stored forms. A string naming a defined member is parsed, and a boxed
        /// IfcOutletTypeEnum is returned as is. Anything else reads as AUDIOVISUALOUTLET, so the
        /// string "AUDIOVISUALOUTLET" parses, while null, "" or a name not in the enum all give
        /// that same fallback.
        /// </summary>
        public IfcOutletTypeEnum PredefinedType
        {
            get
            {
                object value = this.Attributes["PredefinedType"];
                // IsDefined runs before Parse, so an unknown name falls through to the fallback
                // instead of making Parse throw. The IsNullOrEmpty test keeps empty strings out of
                // both calls. Matching is by exact member name.
                if ((value is string) && !string.IsNullOrEmpty((string) value) && Enum.IsDefined(typeof(IfcOutletTypeEnum), value))
                {
                    return (IfcOutletTypeEnum) Enum.Parse(typeof(IfcOutletTypeEnum), (string) value);
                }
                if (value is IfcOutletTypeEnum)
                {
                    return (IfcOutletTypeEnum) value;
                }
                return IfcOutletTypeEnum.AUDIOVISUALOUTLET;
            }
            set
            {
                // Stores the enum value itself, which the getter's second branch reads back.
                this.SetAttribute<IfcOutletTypeEnum>("PredefinedType", value);
            }
        }
    }

    /// <summary>
    /// Ownership record: a state, a change action, two integer timestamps, and owning and
    /// last-modifying user and application links.
    /// </summary>
    public class IfcOwnerHistory : Instance
    {
        private IfcPersonAndOrganization refOwningUser;
        private IfcApplication refOwningApplication;
        private IfcPersonAndOrganization refLastModifyingUser;
        private IfcApplication refLastModifyingApplication;

        /// <summary>
        /// Parses like the other enum getters, but an unset, empty or unrecognized value yields
        /// null instead of a fallback member.
        /// </summary>
        public IfcStateEnum? State
        {
            get
            {
                object value = this.Attributes["State"];
                if ((value is string) && !string.IsNullOrEmpty((string) value) && Enum.IsDefined(typeof(IfcStateEnum), value))
                {
                    return new IfcStateEnum?((IfcStateEnum) Enum.Parse(typeof(IfcStateEnum), (string) value));
                }
                if (value is IfcStateEnum)
                {
                    return new IfcStateEnum?((IfcStateEnum) value);
                }
                return null;
            }
            set
            {
                this.SetAttribute<IfcStateEnum?>("State", value);
            }
        }

        /// <summary>
        /// Not nullable. Anything that is neither a defined name nor an IfcChangeActionEnum reads
        /// as NOCHANGE, so an unset action cannot be told apart from an explicit NOCHANGE.
        /// </summary>
        public IfcChangeActionEnum ChangeAction
        {
            get
            {
                object value = this.Attributes["ChangeAction"];
                if ((value is string) && !string.IsNullOrEmpty((string) value) && Enum.IsDefined(typeof(IfcChangeActionEnum), value))
                {
                    return (IfcChangeActionEnum) Enum.Parse(typeof(IfcChangeActionEnum), (string) value);
                }
                if (value is IfcChangeActionEnum)
                {
                    return (IfcChangeActionEnum) value;
                }
                return IfcChangeActionEnum.NOCHANGE;
            }
            set
            {
                this.SetAttribute<IfcChangeActionEnum>("ChangeAction", value);
            }
        }

        /// <summary>
        /// Timestamps are kept as int? and converted to IfcTimeStamp. A value stored under this key
        /// as a long or another boxed type makes the int? unbox throw.
        /// </summary>
        public IfcTimeStamp LastModifiedDate
        {
            get => 
                ((IfcTimeStamp) ((int?) this.Attributes["LastModifiedDate"]));
            set
            {
                this.SetAttribute<int?>("LastModifiedDate", value);
            }
        }

        public IfcTimeStamp CreationDate
        {
            get => 
                ((IfcTimeStamp) ((int?) this.Attributes["CreationDate"]));
            set
            {
                this.SetAttribute<int?>("CreationDate", value);
            }
        }

        /// <summary>
        /// Each of the four links below follows the same cycle: store call first, then cache the
        /// object, and a null cache reads back as null.
        /// </summary>
        public IfcPersonAndOrganization OwningUser
        {
            get
            {
                if (this.refOwningUser == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcPersonAndOrganization>((IInstance) this.refOwningUser);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcPersonAndOrganization>(this, "OwningUser", value);
                this.refOwningUser = value;
            }
        }

        public IfcApplication OwningApplication
        {
            get
            {
                if (this.refOwningApplication == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcApplication>((IInstance) this.refOwningApplication);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcApplication>(this, "OwningApplication", value);
                this.refOwningApplication = value;
            }
        }

        public IfcPersonAndOrganization LastModifyingUser
        {
            get
            {
                if (this.refLastModifyingUser == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcPersonAndOrganization>((IInstance) this.refLastModifyingUser);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcPersonAndOrganization>(this, "LastModifyingUser", value);
                this.refLastModifyingUser = value;
            }
        }

        public IfcApplication LastModifyingApplication
        {
            get
            {
                if (this.refLastModifyingApplication == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcApplication>((IInstance) this.refLastModifyingApplication);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcApplication>(this, "LastModifyingApplication", value);
                this.refLastModifyingApplication = value;
            }
        }

        /// <summary>
        /// Fills four independent links. Owning and last-modifying entries come from separate
        /// columns, so either pair may load without the other.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? nullable = row.Field<long?>("OwningUser");
            if (nullable.HasValue)
            {
                this.refOwningUser = ObjectStore.Get<IfcPersonAndOrganization>((long) (int) nullable.Value, false, (DataRow) null);
            }
            long? nullable2 = row.Field<long?>("OwningApplication");
            if (nullable2.HasValue)
            {
                this.refOwningApplication = ObjectStore.Get<IfcApplication>((long) (int) nullable2.Value, false, (DataRow) null);
            }
            long? nullable3 = row.Field<long?>("LastModifyingUser");
            if (nullable3.HasValue)
            {
                this.refLastModifyingUser = ObjectStore.Get<IfcPersonAndOrganization>((long) (int) nullable3.Value, false, (DataRow) null);
            }
            long? nullable4 = row.Field<long?>("LastModifyingApplication");
            if (nullable4.HasValue)
            {
                this.refLastModifyingApplication = ObjectStore.Get<IfcApplication>((long) (int) nullable4.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Abstract profile base that adds only the 2D Position placement to IfcProfileDef.
    /// </summary>
    public abstract class IfcParameterizedProfileDef : IfcProfileDef
    {
        private IfcAxis2Placement2D refPosition;

        public IfcAxis2Placement2D Position
        {
            get
            {
                if (this.refPosition == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcAxis2Placement2D>((IInstance) this.refPosition);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcAxis2Placement2D>(this, "Position", value);
                this.refPosition = value;
            }
        }

        /// <summary>
        /// IfcProfileDef's columns load before Position is read. A null Position column leaves the
        /// placement unset.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("Position");
            if (nullable.HasValue)
            {
                this.refPosition = ObjectStore.Get<IfcAxis2Placement2D>((long) (int) nullable.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Path held as an aggregate of IfcOrientedEdge, so each entry carries its own orientation
    /// flag.
    /// </summary>
    public class IfcPath : IfcTopologicalRepresentationItem
    {
        private Aggregate<IfcOrientedEdge> aggEdgeList;

        public Aggregate<IfcOrientedEdge> EdgeList
        {
            get
            {
                if (this.aggEdgeList == null)
                {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcOrientedEdge>>((IInstance) this.aggEdgeList);
            }
            set
            {
                // Replaces the whole edge list. Edge order is whatever the given Aggregate holds.
                ObjectStore.SetAggregateAttribute<IfcOrientedEdge>(this, "EdgeList", value);
                this.aggEdgeList = value;
            }
        }

        /// <summary>
        /// Loads base columns first, then the EdgeList key. A null column leaves the list null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("EdgeList");
            if (nullable.HasValue)
            {
                this.aggEdgeList = ObjectStore.Get<Aggregate<IfcOrientedEdge>>((long) (int) nullable.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Adds only LifeCyclePhase, a string in Attributes read as IfcLabel.
    /// </summary>
    public class IfcPerformanceHistory : IfcControl
    {
        public IfcLabel LifeCyclePhase
        {
            get => 
                ((IfcLabel) ((string) this.Attributes["LifeCyclePhase"]));
            set
            {
                this.SetAttribute<string>("LifeCyclePhase", value);
            }
        }
    }

    /// <summary>
    /// Property set with two enum choices, two frame dimensions and an optional shape aspect link.
    /// </summary>
    public class IfcPermeableCoveringProperties : IfcPropertySetDefinition
    {
        private IfcShapeAspect refShapeAspectStyle;

        /// <summary>
        /// Falls back to GRILL when nothing parsable is stored, so an unset operation type reads as
        /// a real member.
        /// </summary>
        public IfcPermeableCoveringOperationEnum OperationType
        {
            get
            {
                object value = this.Attributes["OperationType"];
                if ((value is string) && !string.IsNullOrEmpty((string) value) && Enum.IsDefined(typeof(IfcPermeableCoveringOperationEnum), value))
                {
                    return (IfcPermeableCoveringOperationEnum) Enum.Parse(typeof(IfcPermeableCoveringOperationEnum), (string) value);
                }
                if (value is IfcPermeableCoveringOperationEnum)
                {
                    return (IfcPermeableCoveringOperationEnum) value;
                }
                return IfcPermeableCoveringOperationEnum.GRILL;
            }
            set
            {
                this.SetAttribute<IfcPermeableCoveringOperationEnum>("OperationType", value);
            }
        }

        /// <summary>
        /// Same parsing as OperationType, with LEFT as the fallback for missing or unknown names.
        /// </summary>
        public IfcWindowPanelPositionEnum PanelPosition
        {
            get
            {
                object value = this.Attributes["PanelPosition"];
                if ((value is string) && !string.IsNullOrEmpty((string) value) && Enum.IsDefined(typeof(IfcWindowPanelPositionEnum), value))
                {
                    return (IfcWindowPanelPositionEnum) Enum.Parse(typeof(IfcWindowPanelPositionEnum), (string) value);
                }
                if (value is IfcWindowPanelPositionEnum)
                {
                    return (IfcWindowPanelPositionEnum) value;
                }
                return IfcWindowPanelPositionEnum.LEFT;
            }
            set
            {
                this.SetAttribute<IfcWindowPanelPositionEnum>("PanelPosition", value);
            }
        }

        /// <summary>
        /// Depth and thickness are separate double? keys, each read back as
        /// IfcPositiveLengthMeasure.
        /// </summary>
        public IfcPositiveLengthMeasure FrameDepth
        {
            get => 
                ((IfcPositiveLengthMeasure) ((double?) this.Attributes["FrameDepth"]));
            set
            {
                this.SetAttribute<double?>("FrameDepth", value);
            }
        }

        public IfcPositiveLengthMeasure FrameThickness
        {
            get => 
                ((IfcPositiveLengthMeasure) ((double?) this.Attributes["FrameThickness"]));
            set
            {
                this.SetAttribute<double?>("FrameThickness", value);
            }
        }

        public IfcShapeAspect ShapeAspectStyle
        {
            get
            {
                if (this.refShapeAspectStyle == null)
                {
                    return null;
                }
                return ObjectStore.Get<IfcShapeAspect>((IInstance) this.refShapeAspectStyle);
            }
            set
            {
                // The store is updated before the cache, and null passed in clears the cached
                // aspect.
                ObjectStore.SetInstanceAttribute<IfcShapeAspect>(this, "ShapeAspectStyle", value);
                this.refShapeAspectStyle = value;
            }
        }

        /// <summary>
        /// Only ShapeAspectStyle comes from a key column here. The enum and measure values live in
        /// Attributes.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? nullable = row.Field<long?>("ShapeAspectStyle");
            if (nullable.HasValue)
            {
                this.refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>((long) (int) nullable.Value, false, (DataRow) null);
            }
        }
    }

    /// <summary>
    /// Adds only PermitID, stored in Attributes as a string and read back as IfcIdentifier.
    /// </summary>
    public class IfcPermit : IfcControl
    {
        public IfcIdentifier PermitID
        {
            get => 
                ((IfcIdentifier) ((string) this.Attributes["PermitID"]));
            set
            {
                this.SetAttribute<string>("PermitID", value);
            }
        }
    }
}
