using System;
using System.Data;
using System.Linq;
using Ifc.Base.IfcClasses;

namespace Ifc.Base
{
    /// <summary>Interface for all the classes in IFC4.x3tc1 as well as the generic ones like Boolean and Real</summary>
    /// <seealso cref="Ifc.Base.IfcClasses"/>
    public interface IInstance
    {
        /// <summary>Defines if the schema class has been fully initialised</summary>
        bool IsLoaded { get; }

        /// <summary>Defines the unique id of the instance in the Ifc(X)OWL Schema</summary>
        long InstanceId { get; set; }

        /// <summary>Gets and sets the object store holding that instance.</summary>
        IIfcObjectStore ObjectStore { get; set; }

        /// <summary>Loads a single complete IfcSchema object from a database query.</summary>
        /// <remarks>This method is called by the Database or other data containers.</remarks>
        void Load(DataRow row);
    }

    /// <summary>Main IFC Schema versions supported</summary>
    internal enum IfcVersion
    {
        /// <summary>It simply doesn't exist in that version of the schema (from IFC2x3 onwards)</summary>
        IFC2x3,

        /// <summary>It simply doesn't exist in that version of the schema (from IFC4 onwards)</summary>
        IFC4,
    }
} // namespace

namespace Ifc.Base.IfcClasses
{
    /// <summary>Implemented by all enums and structs in the C# IFC Schema</summary>
    public interface IValueStruct
    {
        /// <summary>Returns the raw value</summary>
        object GetRawValue();
    }

    /// <summary>
    /// This enumeration defines the source of the action: dead load (self-weight of permanent constructions), live load, wind, snow, earthquake, etc.
    /// </summary>
    public enum IfcActionSourceTypeEnum
    {
        /// <summary>Load actions resulting from self-weight of permanent constructions</summary>
        DEAD_LOAD_G,
        /// <summary>Action introduced by work to be completed</summary>
        COMPLETION_G1,
        /// <summary>Domestic, commercial or industrial use</summary>
        LIVE_LOAD_Q,
        /// <summary>
        /// Members without doc comments still count for numbering. Counting from DEAD_LOAD_G at 0,
        /// SNOW_S is 3 and WIND_W is 4.
        /// </summary>
        SNOW_S,
        WIND_W,
        /// <summary>Prestressing of structural members</summary>
        PRESTRESSING_P,
        /// <summary>Differential settlements of supports</summary>
        SETTLEMENT_U,
        /// <summary>
        /// TEMPERATURE_T is 7. Inserting a member anywhere above it shifts this value and every
        /// later one, which changes the meaning of any value kept as an integer.
        /// </summary>
        TEMPERATURE_T,
        /// <summary>Seismic actions</summary>
        EARTHQUAKE_E,
        /// <summary>Actions due to fire</summary>
        FIRE,
        /// <summary>Unspecified dynamic actions</summary>
        IMPULSE,
        IMPACT,
        /// <summary>Actions due to transport and launching</summary>
        TRANSPORT,
        /// <summary>Actions due to erection of structural members erected in the final structure</summary>
        ERECTION,
        /// <summary>Actions due to erection activities that are subject to removal</summary>
        PROPPING,
        /// <summary>Effects of system imperfections due to inaccuracy in position or local deviation from intended geometry of elements within a structure at the time of constructing of the serviceability phase</summary>
        SYSTEM_IMPERFECTION,
        /// <summary>Shrinkage of concrete</summary>
        SHRINKAGE,
        /// <summary>Creep of concrete</summary>
        CREEP,
        /// <summary>
        /// LACK_OF_FIT is 18 and BUOYANCY is 19. Stored names must keep the underscores, because
        /// the generated getters match names exactly and case-sensitively.
        /// </summary>
        LACK_OF_FIT,
        BUOYANCY,
        /// <summary>Actions due to freezing of liquids</summary>
        ICE,
        CURRENT,
        WAVE,
        RAIN,
        BRAKES,
        /// <summary>
        /// USERDEFINED is 25 and NOTDEFINED is 26, the last member. Appending after NOTDEFINED
        /// keeps all earlier values.
        /// </summary>
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcActionSourceTypeEnum

    /// <summary>
    /// A categorization of the action given in classical terms, so that it identifies appropriate partial factors for an ultimate limit state bookkeeping.
    ///
    /// PERMANENT_G relates to classical terms as Permanent.G
    /// VARIABLE_Q relates to classical terms as Variable.Q
    /// EXTRAORDINARY_A relates to classical terms as Extraordinary.A
    ///
    /// </summary>
    public enum IfcActionTypeEnum
    {
        /// <summary>
        /// default(IfcActionTypeEnum) is PERMANENT_G, not NOTDEFINED, so an uninitialised field
        /// reads as a permanent action.
        /// </summary>
        PERMANENT_G,
        VARIABLE_Q,
        EXTRAORDINARY_A,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcActionTypeEnum

    /// <summary>It describes the source of power or energy. The actuator mechanism outputs the mechanical power to a moving object, device or system.</summary>
    public enum IfcActuatorTypeEnum
    {
        /// <summary>Electrical operation using magnetic forces and powered by electricity.</summary>
        ELECTRICACTUATOR,
        /// <summary>Mechanical operation via a lever or handle.</summary>
        HANDOPERATEDACTUATOR,
        /// <summary>Hydraulic operation using liquid at high pressure.</summary>
        HYDRAULICACTUATOR,
        /// <summary>Pneumatic operation using air at high pressure.</summary>
        PNEUMATICACTUATOR,
        /// <summary>Electrical operation using an arrangement of thermal and mechanical components which are heated and expand differentially.</summary>
        THERMOSTATICACTUATOR,
        /// <summary>May be used in cases in which TypeEnums does not apply and proper value can be placed in pset_TypeEnums.ElementType. If no value is set then 'UserDefined' is to be assumed.</summary>
        USERDEFINED,
        /// <summary>Description is not available or not stated.</summary>
        NOTDEFINED,
    } // enum IfcActuatorTypeEnum

    /// <summary>
    /// There is no NOTDEFINED member. default(IfcAddressTypeEnum) is OFFICE, so an optional address
    /// type needs a nullable to be told apart from OFFICE.
    /// </summary>
    public enum IfcAddressTypeEnum
    {
        OFFICE,
        SITE,
        HOME,
        DISTRIBUTIONPOINT,
        USERDEFINED,
    } // enum IfcAddressTypeEnum

    /// <summary>
    /// Two members and no neutral value, so the default is AHEAD.
    /// </summary>
    public enum IfcAheadOrBehind
    {
        /// <summary>At the time before</summary>
        AHEAD,
        /// <summary>At the time after</summary>
        BEHIND,
    } // enum IfcAheadOrBehind

    public enum IfcAirTerminalBoxTypeEnum
    {
        /// <summary>Constant index volume flow</summary>
        CONSTANTFLOW,
        VARIABLEFLOWPRESSUREDEPENDANT,
        VARIABLEFLOWPRESSUREINDEPENDANT,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcAirTerminalBoxTypeEnum

    public enum IfcAirTerminalTypeEnum
    {
        GRILLE,
        REGISTER,
        DIFFUSER,
        EYEBALL,
        IRIS,
        LINEARGRILLE,
        LINEARDIFFUSER,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcAirTerminalTypeEnum

    public enum IfcAirToAirHeatRecoveryTypeEnum
    {
        FIXEDPLATECOUNTERFLOWEXCHANGER,
        FIXEDPLATECROSSFLOWEXCHANGER,
        FIXEDPLATEPARALLELFLOWEXCHANGER,
        ROTARYWHEEL,
        RUNAROUNDCOILLOOP,
        HEATPIPE,
        TWINTOWERENTHALPYRECOVERYLOOPS,
        THERMOSIPHONSEALEDTUBEHEATEXCHANGERS,
        THERMOSIPHONCOILTYPEHEATEXCHANGERS,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcAirToAirHeatRecoveryTypeEnum

    /// <summary>An electrical signal or visual indication of a fault or unauthorised activity.</summary>
    public enum IfcAlarmTypeEnum
    {
        /// <summary>Alarm bell.</summary>
        BELL,
        /// <summary>Alarm raised by a manual action.</summary>
        BREAKGLASSBUTTON,
        /// <summary>Flashing light.</summary>
        LIGHT,
        /// <summary>Alarm raised by a manual action.</summary>
        MANUALPULLBOX,
        /// <summary>Alarm sound generation audio tone and visual light.</summary>
        SIREN,
        /// <summary>Alarm sound generation device.</summary>
        WHISTLE,
        /// <summary>May be used in cases in which TypeEnums does not apply and proper value can be placed in pset_TypeEnums.ElementType. If no value is set then 'UserDefined' is to be assumed.</summary>
        USERDEFINED,
        /// <summary>Description is not available or not stated.</summary>
        NOTDEFINED,
    } // enum IfcAlarmTypeEnum

    public enum IfcAnalysisModelTypeEnum
    {
        /// <summary>In-Plane loading in 2 directions and bending.</summary>
        IN_PLANE_LOADING_2D,
        /// <summary>Out-Plane loading in 1 direction and bending in 2 directions.</summary>
        OUT_PLANE_LOADING_2D,
        /// <summary>3 Dimensional loading, 3 directions and 3 bending axis.</summary>
        LOADING_3D,
        /// <summary>May be used in cases in which TypeEnums does not apply and proper value can be placed in pset_TypeEnums.ElementType. If no value is set then 'UserDefined' is to be assumed.</summary>
        USERDEFINED,
        /// <summary>Description is not available or not stated.</summary>
        NOTDEFINED,
    } // enum IfcAnalysisModelTypeEnum

    public enum IfcAnalysisTheoryTypeEnum
    {
        /// <summary>Equilibrium theory using the initial configuration.</summary>
        FIRST_ORDER_THEORY,
        /// <summary>Equilibrium theory using the final deformed configuration.</summary>
        SECOND_ORDER_THEORY,
        /// <summary>Equilibrium theory using the final deformed configuration and in cases a strain driving membrane element.</summary>
        THIRD_ORDER_THEORY,
        /// <summary>Satisfies the fundamental principles of continuum mechanics.</summary>
        FULL_NONLINEAR_THEORY,
        /// <summary>May be used in cases in which TypeEnums does not apply and proper value can be placed in pset_TypeEnums.ElementType. If no value is set then 'UserDefined' is to be assumed.</summary>
        USERDEFINED,
        /// <summary>Description is not available or not stated.</summary>
        NOTDEFINED,
    } // enum IfcAnalysisTheoryTypeEnum

    /// <summary>
    /// There is no USERDEFINED or NOTDEFINED member. Every value is an operation, and
    /// default(IfcArithmeticOperatorEnum) is ADD.
    /// </summary>
    public enum IfcArithmeticOperatorEnum
    {
        /// <summary>Add two values to give a sum.</summary>
        ADD,
        /// <summary>Divide one value by another to give a quotient.</summary>
        DIVIDE,
        /// <summary>Multiply two values to give a product.</summary>
        MULTIPLY,
        /// <summary>Subtract one value from another to give a difference.</summary>
        SUBTRACT,
    } // enum IfcArithmeticOperatorEnum

    /// <summary>
    /// SITE also exists in IfcAddressTypeEnum. The same stored name parses into whichever enum type
    /// the getter asks for.
    /// </summary>
    public enum IfcAssemblyPlaceEnum
    {
        SITE,
        FACTORY,
        NOTDEFINED,
    } // enum IfcAssemblyPlaceEnum

    /// <summary>Defines the special cases of the B_SPLINE_CURVE attribute Self_Intersect.
    ///
    /// UNSPECIFIED relates to the SELF_INTERSECT attribute of B_SPLINE_CURVE and provides the information whether the B_SPLINE_CURVE definition is prevented to be self intersecting or not, if the WITH_SELF_INTERSECTION shall be specified. A self intersecting B_SPLINE_CURVE is allowed to be defined but contains always an ambiguity, which part is the interior and which part is the exterior.
    ///
    /// </summary>
    public enum IfcBSplineCurveForm
    {
        /// <summary>
        /// POLYLINE_FORM is 0 and UNSPECIFIED is 5, the last. With no NOTDEFINED member, an unset
        /// form reads as POLYLINE_FORM.
        /// </summary>
        POLYLINE_FORM,
        CIRCULAR_ARC,
        ELLIPTIC_ARC,
        PARABOLIC_ARC,
        HYPERBOLIC_ARC,
        UNSPECIFIED,
    } // enum IfcBSplineCurveForm

    public enum IfcBeamTypeEnum
    {
        BEAM,
        JOIST,
        LINTEL,
        T_BEAM,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcBeamTypeEnum

    /// <summary>
    /// The six comparisons have no neutral member, so default(IfcBenchmarkEnum) is GREATERTHAN.
    /// </summary>
    public enum IfcBenchmarkEnum
    {
        /// <summary>Value is greater than the benchmark value.</summary>
        GREATERTHAN,
        /// <summary>Value is greater than or equal to the benchmark value.</summary>
        GREATERTHANOREQUALTO,
        /// <summary>Value is less than the benchmark value.</summary>
        LESSTHAN,
        /// <summary>Value is less than or equal to the benchmark value.</summary>
        LESSTHANOREQUALTO,
        /// <summary>Value is the same as the benchmark value.</summary>
        EQUALTO,
        /// <summary>Value is not the same as the benchmark value.</summary>
        NOTEQUALTO,
    } // enum IfcBenchmarkEnum

    public enum IfcBoilerTypeEnum
    {
        WATER,
        STEAM,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcBoilerTypeEnum

    /// <summary>
    /// UNION is 0, INTERSECTION 1 and DIFFERENCE 2. With no neutral member, an unset operator reads
    /// as UNION.
    /// </summary>
    public enum IfcBooleanOperator
    {
        UNION,
        INTERSECTION,
        DIFFERENCE,
    } // enum IfcBooleanOperator

    /// <summary>
    /// Only USERDEFINED and NOTDEFINED. The default is USERDEFINED, not NOTDEFINED, because it
    /// comes first.
    /// </summary>
    public enum IfcBuildingElementProxyTypeEnum
    {
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcBuildingElementProxyTypeEnum

    public enum IfcCableCarrierFittingTypeEnum
    {
        BEND,
        CROSS,
        REDUCER,
        TEE,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCableCarrierFittingTypeEnum

    public enum IfcCableCarrierSegmentTypeEnum
    {
        CABLELADDERSEGMENT,
        CABLETRAYSEGMENT,
        CABLETRUNKINGSEGMENT,
        CONDUITSEGMENT,
        // Names 050's classification suggestions read (added, as in IfcEnums.cs, before USERDEFINED).
        CABLETROUGHSEGMENT,
        LADDERSEGMENT,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCableCarrierSegmentTypeEnum

    public enum IfcCableSegmentTypeEnum
    {
        CABLESEGMENT,
        CONDUCTORSEGMENT,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCableSegmentTypeEnum

    /// <summary>
    /// There is no NOTDEFINED member. default(IfcChangeActionEnum) is NOCHANGE, so an unset change
    /// action reads as no change.
    /// </summary>
    public enum IfcChangeActionEnum
    {
        NOCHANGE,
        MODIFIED,
        ADDED,
        DELETED,
        MODIFIEDADDED,
        MODIFIEDDELETED,
    }

    public enum IfcChillerTypeEnum
    {
        /// <summary>
        /// AIRCOOLED is 0 here but 4 in IfcCondenserTypeEnum, so values must never be converted
        /// between the two enums by number.
        /// </summary>
        AIRCOOLED,
        WATERCOOLED,
        HEATRECOVERY,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcChillerTypeEnum

    public enum IfcCoilTypeEnum
    {
        DXCOOLINGCOIL,
        WATERCOOLINGCOIL,
        STEAMHEATINGCOIL,
        WATERHEATINGCOIL,
        ELECTRICHEATINGCOIL,
        GASHEATINGCOIL,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCoilTypeEnum

    /// <summary>
    /// COLUMN is 0, so default(IfcColumnTypeEnum) is COLUMN rather than NOTDEFINED.
    /// </summary>
    public enum IfcColumnTypeEnum
    {
        COLUMN,
        /// <summary>May be used in cases in which TypeEnums does not apply and proper value can be placed in pset_TypeEnums.ElementType. If no value is set then 'UserDefined' is to be assumed.</summary>
        USERDEFINED,
        /// <summary>Description is not available or not stated.</summary>
        NOTDEFINED,
    } // enum IfcColumnTypeEnum

    /// <summary>
    /// Types of pressure generating devices.
    /// </summary>
    public enum IfcCompressorTypeEnum
    {
        /// <summary>
        /// Runs from DYNAMIC at 0 to NOTDEFINED at 16, with USERDEFINED at 15.
        /// </summary>
        DYNAMIC,
        RECIPROCATING,
        /// <summary>Rotary compressor defines any positive displacement compressor which uses the rotating motion of the machine to compress the gas. The rotary compressor adds mechanical energy to the gas by physically reducing the volume the gas occupies.</summary>
        ROTARY,
        SCROLL,
        TROCHOIDAL,
        SINGLESTAGE,
        BOOSTER,
        OPENTYPE,
        HERMETIC,
        SEMIHERMETIC,
        WELDEDSHELLHERMETIC,
        ROLLINGPISTON,
        ROTARYVANE,
        SINGLESCREW,
        TWINSCREW,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCompressorTypeEnum

    public enum IfcCondenserTypeEnum
    {
        WATERCOOLEDSHELLTUBE,
        WATERCOOLEDSHELLCOIL,
        WATERCOOLEDTUBEINTUBE,
        WATERCOOLEDBRAZEDPLATE,
        AIRCOOLED,
        EVAPORATIVECOOLED,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCondenserTypeEnum

    public enum IfcConnectionTypeEnum
    {
        ATPATH,
        ATSTART,
        ATEND,
        NOTDEFINED,
    } // enum IfcConnectionTypeEnum

    /// <summary>Defines a generic set of constraint types.</summary>
    public enum IfcConstraintEnum
    {
        /// <summary>Indicates that the constraint is not advisory</summary>
        HARD,
        /// <summary>
        /// HARD is 0, so an uninitialised constraint reads as HARD. SOFT is 1 and ADVISORY is 2.
        /// </summary>
        SOFT,
        /// <summary>Indicates that the constraint is advisory</summary>
        ADVISORY,
        USERDEFINED,
        /// <summary>Type is unspecified</summary>
        NOTDEFINED,
    } // enum IfcConstraintEnum

    public enum IfcControllerTypeEnum
    {
        FLOATING,
        PROPORTIONAL,
        PROPORTIONALINTEGRAL,
        PROPORTIONALINTEGRALDERIVATIVE,
        TIMEDTWOPOSITION,
        TWOPOSITION,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcControllerTypeEnum

    public enum IfcCooledBeamTypeEnum
    {
        ACTIVE,
        PASSIVE,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCooledBeamTypeEnum

    public enum IfcCoolingTowerTypeEnum
    {
        NATURALDRAFT,
        MECHANICALINDUCEDDRAFT,
        MECHANICALFORCEDDRAFT,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCoolingTowerTypeEnum

    public enum IfcCostScheduleTypeEnum
    {
        BUDGET,
        COSTPLAN,
        ESTIMATE,
        TENDER,
        PRICEDBILLOFQUANTITIES,
        UNPRICEDBILLOFQUANTITIES,
        SCHEDULEOFRATES,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCostScheduleTypeEnum

    public enum IfcCoveringTypeEnum
    {
        CEILING,
        FLOORING,
        CLADDING,
        ROOFING,
        /// <summary>Insulation that is applied to another element surface.</summary>
        INSULATION,
        MEMBRANE,
        /// <summary>Coating wrapped around elements such as pipes to provide flexibility in installation, protect from corrosion, etc.</summary>
        SLEEVING,
        WRAPPING,
        // Names 050's classification suggestions read (added, as in IfcEnums.cs, before USERDEFINED).
        SIDING,
        MOLDING,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCoveringTypeEnum

    /// <summary>
    /// Only USERDEFINED and NOTDEFINED. The default is USERDEFINED because it comes first.
    /// </summary>
    public enum IfcCurtainWallTypeEnum
    {
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcCurtainWallTypeEnum

    /// <summary>
    /// A device used to control the flow of air.
    /// </summary>
    public enum IfcDamperTypeEnum
    {
        CONTROLDAMPER,
        FIREDAMPER,
        SMOKEDAMPER,
        FIRESMOKEDAMPER,
        /// <summary>A damper which prevents reverse flow conditions.</summary>
        BACKDRAFTDAMPER,
        RELIEFDAMPER,
        BLASTDAMPER,
        GRAVITYDAMPER,
        GRAVITYRELIEFDAMPER,
        BALANCINGDAMPER,
        FUMEHOODEXHAUST,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcDamperTypeEnum

    /// <summary>
    /// MEASURED is 0, so an unset data origin reads as measured.
    /// </summary>
    public enum IfcDataOriginEnum
    {
        MEASURED,
        PREDICTED,
        SIMULATED,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcDataOriginEnum

    /// <summary>
    /// Indices run from 0 to 48, with USERDEFINED last at 48 and no NOTDEFINED member.
    /// default(IfcDerivedUnitEnum) is ANGULARVELOCITYUNIT.
    /// </summary>
    public enum IfcDerivedUnitEnum
    {
        ANGULARVELOCITYUNIT,
        COMPOUNDPLANEANGLEUNIT,
        DYNAMICVISCOSITYUNIT,
        HEATFLUXDENSITYUNIT,
        INTEGERCOUNTRATEUNIT,
        ISOTHERMALMOISTURECAPACITYUNIT,
        KINEMATICVISCOSITYUNIT,
        LINEARVELOCITYUNIT,
        MASSDENSITYUNIT,
        MASSFLOWRATEUNIT,
        MOISTUREDIFFUSIVITYUNIT,
        MOLECULARWEIGHTUNIT,
        SPECIFICHEATCAPACITYUNIT,
        THERMALADMITTANCEUNIT,
        THERMALCONDUCTANCEUNIT,
        THERMALRESISTANCEUNIT,
        THERMALTRANSMITTANCEUNIT,
        VAPORPERMEABILITYUNIT,
        VOLUMETRICFLOWRATEUNIT,
        ROTATIONALFREQUENCYUNIT,
        TORQUEUNIT,
        MOMENTOFINERTIAUNIT,
        LINEARMOMENTUNIT,
        LINEARFORCEUNIT,
        PLANARFORCEUNIT,
        MODULUSOFELASTICITYUNIT,
        SHEARMODULUSUNIT,
        LINEARSTIFFNESSUNIT,
        ROTATIONALSTIFFNESSUNIT,
        MODULUSOFSUBGRADEREACTIONUNIT,
        ACCELERATIONUNIT,
        CURVATUREUNIT,
        HEATINGVALUEUNIT,
        IONCONCENTRATIONUNIT,
        LUMINOUSINTENSITYDISTRIBUTIONUNIT,
        MASSPERLENGTHUNIT,
        MODULUSOFLINEARSUBGRADEREACTIONUNIT,
        MODULUSOFROTATIONALSUBGRADEREACTIONUNIT,
        PHUNIT,
        ROTATIONALMASSUNIT,
        SECTIONAREAINTEGRALUNIT,
        SECTIONMODULUSUNIT,
        SOUNDPOWERUNIT,
        SOUNDPRESSUREUNIT,
        TEMPERATUREGRADIENTUNIT,
        THERMALEXPANSIONCOEFFICIENTUNIT,
        WARPINGCONSTANTUNIT,
        WARPINGMOMENTUNIT,
        USERDEFINED,
    }

    /// <summary>
    /// Two members and no neutral value, so the default is ORIGIN.
    /// </summary>
    public enum IfcDimensionExtentUsage
    {
        ORIGIN,
        TARGET,
    }

    /// <summary>To distinguish the sense how a Direction shall be interpreted, e.g. in the definition of a Vector.</summary>
    public enum IfcDirectionSenseEnum
    {
        /// <summary>The Direction shall be interpreted in the usual understanding.</summary>
        POSITIVE,
        /// <summary>The Direction shall be interpreted in the inverse direction than defined.</summary>
        NEGATIVE,
    } // enum IfcDirectionSenseEnum

    public enum IfcDistributionChamberElementTypeEnum
    {
        FORMEDDUCT,
        INSPECTIONCHAMBER,
        INSPECTIONPIT,
        MANHOLE,
        METERCHAMBER,
        SUMP,
        TRENCH,
        VALVECHAMBER,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcDistributionChamberElementTypeEnum

    /// <summary>
    /// PUBLIC is 0, so an uninitialised confidentiality reads as PUBLIC, not NOTDEFINED.
    /// </summary>
    public enum IfcDocumentConfidentialityEnum
    {
        PUBLIC,
        RESTRICTED,
        CONFIDENTIAL,
        PERSONAL,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcDocumentConfidentialityEnum

    /// <summary>
    /// Has NOTDEFINED but no USERDEFINED member. DRAFT is the default.
    /// </summary>
    public enum IfcDocumentStatusEnum
    {
        DRAFT,
        FINALDRAFT,
        FINAL,
        REVISION,
        /// <summary>Description is not available or not stated.</summary>
        NOTDEFINED,
    } // enum IfcDocumentStatusEnum

    /// <summary>
    /// SWINGING is 0 and the default. NOTDEFINED is 7.
    /// </summary>
    public enum IfcDoorPanelOperationEnum
    {
        SWINGING,
        DOUBLE_ACTING,
        SLIDING,
        FOLDING,
        REVOLVING,
        ROLLINGUP,
        USERDEFINED,
        NOTDEFINED,
    } // enum IfcDoorPanelOperationEnum

    /// <summary>
    /// LEFT is 0, MIDDLE 1, RIGHT 2 and NOTDEFINED 3, so an unset position reads as LEFT.
    /// </summary>
    public enum IfcDoorPanelPositionEnum
    {
        LEFT,
        MIDDLE,
        RIGHT,
        NOTDEFINED,
    } // enum IfcDoorPanelPositionEnum
} // namespace
