/*
 * Enumerations of named choices used by the Ifc classes. No values are assigned, so each member's
 * integer is its position from zero, and those integers are independent between enums. Most enums
 * end in USERDEFINED and NOTDEFINED, but not all of them.
 */
namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Members count from zero in order: GRILLE is 0, USERDEFINED 7 and NOTDEFINED 8. Inserting or
    /// reordering a member changes every later value, and default(IfcAirTerminalTypeEnum) is
    /// GRILLE, not NOTDEFINED.
    /// </summary>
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
        NOTDEFINED
    }

    public enum IfcAirTerminalBoxTypeEnum
    {
        CONSTANTFLOW,
        VARIABLEFLOWPRESSUREDEPENDANT,
        VARIABLEFLOWPRESSUREINDEPENDANT,
        USERDEFINED,
        NOTDEFINED
    }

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
        NOTDEFINED
    }

    public enum IfcAlarmTypeEnum
    {
        BELL,
        BREAKGLASSBUTTON,
        LIGHT,
        MANUALPULLBOX,
        SIREN,
        WHISTLE,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcAnalysisModelTypeEnum
    {
        IN_PLANE_LOADING_2D,
        OUT_PLANE_LOADING_2D,
        LOADING_3D,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcAnalysisTheoryTypeEnum
    {
        FIRST_ORDER_THEORY,
        SECOND_ORDER_THEORY,
        THIRD_ORDER_THEORY,
        FULL_NONLINEAR_THEORY,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// There is no USERDEFINED or NOTDEFINED member here. The trailing comma after SUBTRACT adds no
    /// member, so the enum has four values, 0 to 3.
    /// </summary>
    public enum IfcArithmeticOperatorEnum
    {
        ADD,
        DIVIDE,
        MULTIPLY,
        SUBTRACT,
    }

    /// <summary>
    /// NOTDEFINED, value 2, is the only fallback; there is no USERDEFINED choice.
    /// </summary>
    public enum IfcAssemblyPlaceEnum
    {
        SITE,
        FACTORY,
        NOTDEFINED,
    }

    public enum IfcBeamTypeEnum
    {
        BEAM,
        JOIST,
        LINTEL,
        T_BEAM,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// These comparison choices have no fallback member, so the default value is GREATERTHAN (0).
    /// </summary>
    public enum IfcBenchmarkEnum
    {
        GREATERTHAN,
        GREATERTHANOREQUALTO,
        LESSTHAN,
        LESSTHANOREQUALTO,
        EQUALTO,
        NOTEQUALTO
    }

    public enum IfcBoilerTypeEnum
    {
        WATER,
        STEAM,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// Three values, UNION 0 to DIFFERENCE 2, with no undefined member.
    /// </summary>
    public enum IfcBooleanOperator
    {
        UNION,
        INTERSECTION,
        DIFFERENCE
    }

    /// <summary>
    /// UNSPECIFIED, value 5, is the fallback here instead of NOTDEFINED.
    /// </summary>
    public enum IfcBSplineCurveForm
    {
        POLYLINE_FORM,
        CIRCULAR_ARC,
        ELLIPTIC_ARC,
        PARABOLIC_ARC,
        HYPERBOLIC_ARC,
        UNSPECIFIED
    }

    /// <summary>
    /// Only the two fallback members exist, so USERDEFINED is 0 and NOTDEFINED 1. Compare
    /// NOTDEFINED 8 in IfcAirTerminalTypeEnum: these enums must be compared by name or within one
    /// type, not by integer.
    /// </summary>
    public enum IfcBuildingElementProxyTypeEnum
    {
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcCableCarrierFittingTypeEnum
    {
        BEND,
        CROSS,
        REDUCER,
        TEE,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcCableCarrierSegmentTypeEnum
    {
        CABLELADDERSEGMENT,
        CABLETRAYSEGMENT,
        CABLETRUNKINGSEGMENT,
        CONDUITSEGMENT,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcCableSegmentTypeEnum
    {
        CABLESEGMENT,
        CONDUCTORSEGMENT,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// There is no fallback member, and NOCHANGE is 0, so it is also the default value.
    /// </summary>
    public enum IfcChangeActionEnum
    {
        NOCHANGE,
        MODIFIED,
        ADDED,
        DELETED,
        MODIFIEDADDED,
        MODIFIEDDELETED
    }

    public enum IfcChillerTypeEnum
    {
        AIRCOOLED,
        WATERCOOLED,
        HEATRECOVERY,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcCoilTypeEnum
    {
        DXCOOLINGCOIL,
        WATERCOOLINGCOIL,
        STEAMHEATINGCOIL,
        WATERHEATINGCOIL,
        ELECTRICHEATINGCOIL,
        GASHEATINGCOIL,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcColumnTypeEnum
    {
        COLUMN,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// Seventeen members, with USERDEFINED 15 and NOTDEFINED 16.
    /// </summary>
    public enum IfcCompressorTypeEnum
    {
        DYNAMIC,
        RECIPROCATING,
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
        NOTDEFINED
    }

    public enum IfcCondenserTypeEnum
    {
        WATERCOOLEDSHELLTUBE,
        WATERCOOLEDSHELLCOIL,
        WATERCOOLEDTUBEINTUBE,
        WATERCOOLEDBRAZEDPLATE,
        AIRCOOLED,
        EVAPORATIVECOOLED,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// NOTDEFINED, at value 3, is the only fallback; there is no USERDEFINED.
    /// </summary>
    public enum IfcConnectionTypeEnum
    {
        ATPATH,
        ATSTART,
        ATEND,
        NOTDEFINED
    }

    public enum IfcConstraintEnum
    {
        HARD,
        SOFT,
        ADVISORY,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcControllerTypeEnum
    {
        FLOATING,
        PROPORTIONAL,
        PROPORTIONALINTEGRAL,
        PROPORTIONALINTEGRALDERIVATIVE,
        TIMEDTWOPOSITION,
        TWOPOSITION,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcCooledBeamTypeEnum
    {
        ACTIVE,
        PASSIVE,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcCoolingTowerTypeEnum
    {
        NATURALDRAFT,
        MECHANICALINDUCEDDRAFT,
        MECHANICALFORCEDDRAFT,
        USERDEFINED,
        NOTDEFINED
    }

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
        NOTDEFINED
    }

    public enum IfcCoveringTypeEnum
    {
        CEILING,
        FLOORING,
        CLADDING,
        ROOFING,
        INSULATION,
        MEMBRANE,
        SLEEVING,
        WRAPPING,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// From here the enums are not in alphabetical order with those above. Position in the file has
    /// no effect on any value.
    /// </summary>
    public enum IfcActuatorTypeEnum
    {
        ELECTRICACTUATOR,
        HANDOPERATEDACTUATOR,
        HYDRAULICACTUATOR,
        PNEUMATICACTUATOR,
        THERMOSTATICACTUATOR,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// This is the longest list, with USERDEFINED 25 and NOTDEFINED 26. Member names keep their
    /// underscores, e.g. DEAD_LOAD_G, so matching by text must include them.
    /// </summary>
    public enum IfcActionSourceTypeEnum
    {
        DEAD_LOAD_G,
        COMPLETION_G1,
        LIVE_LOAD_Q,
        SNOW_S,
        WIND_W,
        PRESTRESSING_P,
        SETTLEMENT_U,
        TEMPERATURE_T,
        EARTHQUAKE_E,
        FIRE,
        IMPULSE,
        IMPACT,
        TRANSPORT,
        ERECTION,
        PROPPING,
        SYSTEM_IMPERFECTION,
        SHRINKAGE,
        CREEP,
        LACK_OF_FIT,
        BUOYANCY,
        ICE,
        CURRENT,
        WAVE,
        RAIN,
        BRAKES,
        USERDEFINED,
        NOTDEFINED
    }

    public enum IfcActionTypeEnum
    {
        PERMANENT_G,
        VARIABLE_Q,
        EXTRAORDINARY_A,
        USERDEFINED,
        NOTDEFINED
    }

    /// <summary>
    /// USERDEFINED, value 4, is the last member and the only fallback; there is no NOTDEFINED.
    /// </summary>
    public enum IfcAddressTypeEnum
    {
        OFFICE,
        SITE,
        HOME,
        DISTRIBUTIONPOINT,
        USERDEFINED
    }

    /// <summary>
    /// Two values, AHEAD 0 and BEHIND 1, with no fallback.
    /// </summary>
    public enum IfcAheadOrBehind
    {
        AHEAD,
        BEHIND
    }
}
