/*
 * Holds only nested types and no methods: value structs, status codes and option sets.
 * tagValueType keeps a separate field for each kind of value, and tagSdaiSelect pairs one with an
 * int Type tag. Most option enums use single-bit values meant to be combined with bitwise OR.
 * Several members in those enums share a bit, so a combined value cannot show which of the names
 * was used. None of the enums carry the Flags attribute, so ToString on a combination prints a
 * number rather than member names.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace soltaDex
{
    public static class EDMIVBLib
    {
        /// <summary>
        /// Fields do not overlap as in a union, so every instance carries all nine. Nothing inside
        /// the struct records which field is in use, and unset fields stay 0 or null.
        /// </summary>
        public struct tagValueType
        {
            /// <summary>
            /// This field is a 64-bit long, but instVal and aggrVal are 32-bit ints. Copying a
            /// large intVal into either of them overflows.
            /// </summary>
            public long intVal;
            public double realVal;
            /// <summary>
            /// Both boolVal and logicalVal are plain ints. An assignment is not checked against
            /// tagSdaiLogical's 0 to 2 range.
            /// </summary>
            public int boolVal;
            public int logicalVal;
            public string stringVal;
            public string enumVal;
            public int instVal;
            public int aggrVal;
            public string binVal;
        }

        public struct tagSdaiSelect
        {
            /// <summary>
            /// This is a plain int rather than one of the enums below, so the compiler accepts any
            /// number here.
            /// </summary>
            public int Type;
            public tagValueType Value;
        }

        /// <summary>
        /// Values run 0 to 34 in order up to sdaiERESULTUNDEF, then jump to 36. Casting 35 to this
        /// type gives a value with no name, and Enum.IsDefined returns false for it.
        /// </summary>
        public enum sdaiError
        {
            sdaiENOERROR,
            sdaiESESSIONOPEN,
            sdaiEUNAVAILABLE,
            sdaiESESSIONCLOSED,
            sdaiENOREPOSITORY,
            sdaiEREPOSITORYNOACCESS,
            sdaiEREPOSITORYOPEN,
            sdaiEREPOSITORYCLOSED,
            sdaiEREPOSITORYPRIORACCESS,
            sdaiEREPOSITORYRW,
            sdaiEREPOSITORYRO,
            sdaiEREPOSITORYUNDEFACCESS,
            sdaiENOMODEL,
            sdaiENOACTIVEMODEL,
            sdaiEMODELPRIORACCESS,
            sdaiEMODELRW,
            sdaiEMODELRO,
            sdaiEMODELUNDEFACCESS,
            sdaiEENTITYUNDEF,
            sdaiETYPEUNDEF,
            sdaiETYPESCHEMA,
            sdaiENORULE,
            sdaiENOTIMPLEMENTED,
            sdaiENOINSTANCE,
            sdaiEATTRUNDEF,
            sdaiEINVALIDVALUETYPE,
            sdaiEVALUEUNSET,
            sdaiENOAGGR,
            sdaiENOITERATOR,
            sdaiEAGGREMPTY,
            sdaiECURRENTUNDEF,
            sdaiEINVALIDAGGRTYPE,
            sdaiEVALUEDUPLICATE,
            sdaiEINDEXBOUNDS,
            sdaiERESULTUNDEF,
            sdaiESYSTEM = 36
        }

        /// <summary>
        /// Members are numbered 0 to 18 up to edmNUMBER and resume at 21, so 19 and 20 have no
        /// name. sdaiUNDEFINED_TYPE ends up as 29.
        /// </summary>
        public enum tagSdaiPrimitiveType
        {
            sdaiINTEGER,
            sdaiREAL,
            sdaiBOOLEAN,
            sdaiLOGICAL,
            sdaiSTRING,
            sdaiBINARY,
            sdaiENUMERATION,
            sdaiADB,
            sdaiINSTANCE,
            sdaiAGGR,
            sdaiSELECT,
            edmUNIQUE_INDEX,
            edmSEQUENCE_NUMBER,
            edmTIME_STAMP,
            edmPACKED_DATE,
            edmFILE,
            edmWIDE_COLUMN,
            edmSIMPLEID,
            edmNUMBER,
            sdaiINDETERMINATE = 21,
            sdaiEXPRESSSTRING,
            sdaiGENERIC,
            sdaiGENERIC_TYPE,
            sdaiGENERIC_ENUM,
            sdaiNULL,
            sdaiDATA,
            sdaiDATE_TIME,
            sdaiUNDEFINED_TYPE,
            // Other names of members above.
            sdaiENUM = sdaiENUMERATION,
            sdaiNUMBER = edmNUMBER,
        }

        /// <summary>
        /// OpenMode has the same first four names and values. Its edmNOACCESS is 6, while this
        /// enum's edmNOACCESS is 4, so a numeric cast between the two lands on edmERW instead.
        /// </summary>
        public enum tagSdaiAccessMode
        {
            sdaiRO,
            sdaiRW,
            edmSRO,
            edmSRW,
            edmNOACCESS
        }

        /// <summary>
        /// Members are numbered 0 to 5. default(tagSdaiAggrType) is sdaiLIST, not sdaiNOAGGR.
        /// </summary>
        public enum tagSdaiAggrType
        {
            sdaiLIST,
            sdaiARRAY,
            sdaiSET,
            sdaiBAG,
            sdaiGENAGGR,
            sdaiNOAGGR
        }

        /// <summary>
        /// sdaiUNKNOWN (1) sits between false (0) and true (2), so these values cannot be treated
        /// as a bool.
        /// </summary>
        public enum tagSdaiLogical
        {
            sdaiFALSE,
            sdaiUNKNOWN,
            sdaiTRUE
        }

        /// <summary>
        /// Value type of a result-set column or cell, as edmiColType and edmiCellType report it.
        /// SDAI_UNSET_TYPE (0) means the column has no single type and each cell must be asked.
        /// </summary>
        public enum tagEdmiValueType
        {
            SDAI_UNSET_TYPE,
            SDAI_INTEGER_TYPE,
            SDAI_REAL_TYPE,
            SDAI_NUMBER_TYPE,
            SDAI_BOOLEAN_TYPE,
            SDAI_LOGICAL_TYPE,
            SDAI_STRING_TYPE,
            SDAI_BINARY_TYPE,
            SDAI_ENUMERATION_TYPE_STRING,
            SDAI_ENUMERATION_TYPE_INTEGER,
            SDAI_ENUMERATION_TYPE_BOOLEAN,
            SDAI_ENUMERATION_TYPE_LOGICAL,
            SDAI_ENUMERATION_TYPE_DATE,
            SDAI_INSTANCE_TYPE,
            /// <summary>
            /// Numbering here differs from tagSdaiPrimitiveType: integer is 1 here and 0 there.
            /// Values must be mapped by name, not cast.
            /// </summary>
            SDAI_AGGREGATE_TYPE_LIST,
        }

        /// <summary>
        /// Numbering starts at 1, so a default or zeroed value names no member.
        /// </summary>
        public enum tagEdmiSchemaType
        {
            ExpressSchemaType = 1,
            ExpressXSchemaType,
            QuerySchemaType,
            RuleSchemaType,
            MapSchemaType,
        }

        /// <summary>
        /// Codes run 12000 to 12011, skip 12012, and continue from 12013 to 12017.
        /// </summary>
        public enum edmivbErrorCodes
        {
            edmivbE_ARR_NOT_ONE_DIM = 12000,
            edmivbE_ARR_ILLEGAL_TYPE,
            edmivbE_ARR_LOCK,
            edmivbE_ARR_RELEASE,
            edmivbE_MANY_ARGS,
            edmivbE_GET_QUERY,
            edmivbE_NO_SUCH_QUERY,
            edmivbE_TO_FEW_ELEM,
            edmivbE_NO_SUCH_COLUMN,
            edmivbE_NO_INSTIDS_IN_RESULTSET,
            edmivbE_OUTSIDE_BOUNDS,
            edmivbE_VALUE_UNSET,
            edmivbE_UNEXPECTED = 12013,
            edmivbE_TO_MANY_CONTEXTS,
            edmivbE_CONTEXT_EXISTS,
            edmivbE_INVALID_CONTEXT_NUMBER,
            edmivbE_CONTEXT_NAME_NOT_FOUND
        }

        /// <summary>
        /// Several pairs share a bit, such as 4096, 32768 and 131072. Setting one name of a pair
        /// also sets the other.
        /// </summary>
        public enum edmiStepFileOptions
        {
            ONE_FILE_STEP_FILE_PACKAGE = 16,
            DELETING_EXISTING_MODEL = 64,
            STEP_FILE_PACKAGE = 128,
            NOT_CLOSE_MODEL = 256,
            NO_STRING_ENCODING = 512,
            DELETE_INSTANCES_WITH_REFS = 1024,
            DELETE_INSTANCE_REFS_ON_DELETE = 2048,
            NO_INSTANCE_REFERENCES = 4096,
            AGGREGATE_IN_SDAIERROR_ARG = 4096,
            UNPACKED_MODEL = 8192,
            NO_HEADER_CHANGE = 16384,
            PRE_PARSE_FILE = 32768,
            SWRITE_SHORT_NAMES = 32768,           
            ONLY_USER_DEFINED_ENTITIES = 65536,
            DIS_VERSION = 131072,
            ORDER_BY_INSTANCE_TYPE = 131072,
            FORMAT_STEP_FILE = 262144,
            KEEP_STEP_IDENTIFIERS = 262144,
            KEPT_STEP_IDENTIFIERS = 524288,
            LOG_TO_STDOUT = 524288,
            ADD_TO_EXISTING_MODEL = 2097152,
            EDM_IDENTIFIERS = 2097152,
            OPEN_MODEL_FOR_LOCAL_READ_WRITE = 4194304,
            EXCLUDE_USER_DEFINED_ENTITIES = 8388608,
            CONFORMANCE_CLASS_1 = 16777216,
            LOG_TO_FILE = 33554432,
            NUMBER_OF_INSTANCES_STATISTICS = 33554432,
            HEADER_MODEL_ONLY = 67108864,
            PARSE_ONLY = 134217728,
            CONFORMANCE_CLASS_2 = 268435456,
            ZIPPED_FILE = 536870912,
            LOG_ERRORS_AND_WARNINGS_ONLY = 1073741824,
            /// <summary>
            /// This value equals int.MinValue, so the enum value and any combination containing it
            /// are negative. A test such as "&gt; 0" misses it.
            /// </summary>
            EDM_PRIVATE_FORMAT = -2147483647-1,
        }

        /// <summary>
        /// LOCAL_STEP_FILE and LOCAL_IFC_FILE share one bit. Three members share 268435456, so
        /// checking out from a container, reserving and unreserving cannot be told apart.
        /// </summary>
        public enum edmiCheckInCheckOutOptions
        {
            REMOTE_MODEL = 65536,
            CREATE_NEW_MODEL_VERSION = 262144,
            LOCAL_MODEL = 8388608,
            LOCAL_STEP_FILE = 16777216,
            LOCAL_IFC_FILE = 16777216,
            CONTINUE_ON_ERROR = 33554432,
            LOCAL_XML_FILE = 134217728,
            CHECKOUT_FROM_CONTAINER = 268435456,
            CHECKOUT_AND_RESERVE = 268435456,
            CHECKIN_AND_UNRESERVE = 268435456,
            DOWNLOADING_SCHEMA_IF_REQUIRED = 536870912,
            STOP_ON_WARNING = 1073741824,
        }

        public enum edmiConvertModelBNOptions
        {
            DELETING_EXISTING_MODEL_CONV = 64,
            USE_EXISTING_TARGET_MODEL = 128,
            LOG_RULE_RESULT = 512,
            /// <summary>
            /// These three names are aliases of 512.
            /// </summary>
            LOG_RULE_SCHEMA_ONLY = LOG_RULE_RESULT,
            LOG_QUERY_SCHEMA_ONLY = LOG_RULE_RESULT,
            LOG_MAPPING_SCHEMA_ONLY = LOG_RULE_RESULT,
            LOG_TIME_USED = 1024,
            START_LOG = 16384,
            USER_OUTPUT_TO_FILE = 32768,
            USER_OUTPUT_TO_STDOUT = 65536,
            LOG_WARNINGS = 131072,
            LOG_AGGREGATE_CONTENTS = 262144,
            LOG_ASSIGNMENTS = 2097152,
            LOG_EXPRESSIONS = 4194304,
            LOG_INSTANCE_CREATION = 8388608,
            RING_FILE = 33554432,
            LOG_ERRORS = 67108864,
            LOG_ITERATIONS = 134217728,
            LOG_FUNCTIONS = 268435456,
            LOG_PREDEF_FUNCTIONS = 536870912,
            LOG_CONDITIONS = 1073741824,
            FULL_LOG = -2147483647-1,

            /// <summary>
            /// These three values are fixed literals rather than ORs of the named members. Adding
            /// or changing a flag above does not update them.
            /// </summary>
            ALL_LOG_OPTIONS = -51919360,

            LOG_OPTIONS = -52034048,

            ALL_NOT_LOG_OPTIONS = 114690,
        }
        
        /// <summary>
        /// TRACE_INTERNAL_CALLS is int.MinValue, which makes any combination containing it
        /// negative.
        /// </summary>
        public enum edmiTraceOptions
        {
            DEFINE_TRACE = 512,
            START_TRACE = 1024,
            STOP_TRACE = 2048,
            CLOSE_TRACE = 4096,
            GET_SRV_TRACE_FILE = 8192,
            TRACE_CALLS = 131072,
            TRACE_ARGS = 262144,
            TRACE_TO_STDOUT = 524288,
            TRACE_RETURNS = 1048576,
            TRACE_RINGFILE = 16777216,
            TRACE_TO_FILE = 33554432,
            TRACE_ERRORS = 67108864,
            TRACE_INTERNAL_CALLS = -2147483647-1,
        }
        
        /// <summary>
        /// These codes fall outside both sdaiError and edmivbErrorCodes, so a code from either of
        /// those enums never matches them.
        /// </summary>
        public enum edmiExtendedErrorCode
        {
            edmiEDBNOTOPEN = 11057,
            edmiE_NO_SOURCE_OF_SCHEMA = 11434,
        }

        public enum edmiExecuteQueryOptions
        {
            PARAMETERS_IN_XML_STRING = 256,
            OPEN_MODEL_FOR_WRITE_ACCESS = 1024,
            PARAMETERS_IN_XML_FILE = 4096,
            RESULT_AS_ID = 32768,
            RESULT_AS_ID_CONTENTS = 65536,
            /// <summary>
            /// This member is an alias of RESULT_AS_ID_CONTENTS.
            /// </summary>
            ONLY_INSTANCE_IDS = RESULT_AS_ID_CONTENTS,
            INCLUDE_INSTANCE_IDS = 131072,
            TRANSFER_NO_DATA = 262144,
            RESULT_IN_XML_STRING = 524288,
            RESULT_IN_XML_FILE = 1048576,
            RESULT_AS_TABLE = 4194304,
        }

        /// <summary>
        /// STOP_ON_FIRST_ERROR is the sign bit, which makes any combination containing it negative.
        /// </summary>
        public enum edmiValidateOptions
        {
            ALL_INSTANCES = 4096,
            UNSET_DERIVE_ATTRIBUTES = 8192,
            OUTPUT_STEPID = 16384,
            SUBTYPES = 32768,
            RESULT_IN_AGGR = 65536,
            NO_PRINT_OUTPUT = 131072,
            INVERSE_RULES = 262144,
            GLOBAL_RULES = 524288,
            REQUIRED_ATTRIBUTES = 1048576,
            ATTRIBUTE_DATA_TYPE = 2097152,
            UNIQUENESS_RULES = 4194304,
            LOCAL_RULES = 8388608,
            AGGREGATE_SIZE = 16777216,
            ARRAY_REQUIRED_ELEMENTS = 33554432,
            AGGREGATE_UNIQUENESS = 67108864,
            FULL_VALIDATION = 134217728,
            AGGREGATE_DATA_TYPE = 268435456,
            DETAILED_OUTPUT = 536870912,
            FULL_OUTPUT = 1073741824,
            STOP_ON_FIRST_ERROR = -2147483647-1,
        }

        /// <summary>
        /// No member is 0, so an empty set of options has no name.
        /// </summary>
        public enum XMLOptions
        {
            ISO10303_28_FORMAT = 8,
            IFCXML_FORMAT = 16,
            INCLUDE_CONFIGURATION = 64,
            INCLUDE_SCHEMA = 128,
            SHOW_STATISTICS = 256,
            XML_PARSE_TRACE = 512,
            USE_DOM_BUFFER = 1024,
            EXTRACT_SHALLOW = 2048,
            INCLUDE_HEADER = 524288,
        }

        public enum edmiAllOptions
        {
            /// <summary>
            /// This is the only member. A default value of 0 names nothing.
            /// </summary>
            ALL_ATTRIBUTES = 16
        }

    }
}
