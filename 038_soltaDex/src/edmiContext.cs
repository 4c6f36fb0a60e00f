using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace soltaDex
{
    /// <summary>
    /// Static, so every field, event and the library handle are shared by the whole process. Const
    /// fields are compiled into their callers and do not trigger type initialisation, but any other
    /// member access first runs the static constructor.
    /// </summary>
    public static class edmiContext
    {
        // constants

		public const int sdaiFALSE = 0;
		/// <summary>
		/// Logical values have three states: 0 false, 1 unknown and 2 true. A "nonzero means true"
		/// test would treat unknown as true, so compare against sdaiTRUE explicitly.
		/// </summary>
		public const int sdaiUNKNOWN = 1;
		public const int sdaiTRUE = 2;

		/// <summary>
		/// Access-mode codes 0 to 4 keep the same order and numbers as SdaiAccessMode, so
		/// (int)SdaiAccessMode.edmSRW equals edmSRW, which is 3.
		/// </summary>
		public const int sdaiRO = 0;
		public const int sdaiRW = 1;
		public const int edmSRO = 2;
		public const int edmSRW = 3;
		// session read-only/-write for single user edm system
		public const int edmNOACCESS = 4;
		// session no access for single user edm system

		public const int sdaiINTEGER = 0;
		/// <summary>
		/// Data-type codes share their numbers with EDMDataTypes. isReal and isInt sort them into
		/// managed types: 1 (REAL) is a double, 4 (STRING), 5 (BINARY) and 6 (ENUMERATION) are
		/// strings, and every other code, including BOOLEAN 2 and LOGICAL 3, is handled as an
		/// integer.
		/// </summary>
		public const int sdaiREAL = 1;
		public const int sdaiBOOLEAN = 2;
		public const int sdaiLOGICAL = 3;
		public const int sdaiSTRING = 4;
		public const int sdaiBINARY = 5;
		public const int sdaiENUMERATION = 6;
		public const int sdaiADB = 7;
		public const int sdaiINSTANCE = 8;
		public const int sdaiAGGR = 9;
		public const int sdaiSELECT = 10;
		public const int edmUNIQUE_INDEX = 11;
		public const int edmSEQUENCE_NUMBER = 12;
		public const int edmTIME_STAMP = 13;
		public const int edmPACKED_DATE = 14;
		public const int edmFILE = 15;
		public const int edmWIDE_COLUMN = 16;
		// column contents larger than one page in the database
		public const int edmSIMPLEID = 17;
		public const int edmNUMBER = 18;
		/// <summary>
		/// The numbering jumps from 18 to 21 and then to 27, so 19, 20 and 22 to 26 have no name
		/// here; 27 is also the number of sdaiENOAGGR in sdaiError and edmiError.
		/// </summary>
		public const int sdaiINDETERMINATE = 21;
		public const int sdaiENOAGGR = 27;

		/// <summary>
		/// Option bits that are combined with bitwise OR; the same values reappear in the option
		/// enums below. EXCLUDE_USER_DEFINED_ENTITIES 0x800000 and RESULT_AS_TABLE 0x400000 are
		/// distinct bits, so together they make 0xC00000.
		/// </summary>
		public const int EXCLUDE_USER_DEFINED_ENTITIES = 0x800000;
		public const int SUBTYPES = 0x8000;
		public const int ALL_ATTRIBUTES = 0x00000010;
		//  include all attributes as specified in the query
		public const int PARAMETERS_IN_XML_STRING = 0x00000100;
		//  pass the parameters in an XML string(UTF-8 or
		//  string-encoding matching the model string-
		//  encoding.
		public const int RESULT_AS_TABLE = 0x400000;
		//  return the result instances as a table

		public const int PUBLIC_NONE = 0x00000000;
		//  definition/instance with no public access
		public const int PUBLIC_READ = 0x00000001;
		//  make definition/instance public readable
		public const int PUBLIC_WRITE = 0x00000002;
		//  make definition/instance public writable
		public const int PUBLIC_CREATE = 0x00000004;
		//  make definition/instance public createable
		public const int PUBLIC_EXECUTE = 0x00000008;
		//  make definition/instance public executable
		public const int PUBLIC_DELETE = 0x00000010;
		//  make definition/instance public deletable
		public const int PUBLIC_CHECKIN = 0x00000004;
		//  make an instance public check-in/-outable
		public const int PUBLIC_UNDO_CHECKOUT = 0x00000010;
		//  make an instance public check-out canceable
		public const int GROUP_NONE = 0x00000000;
		//  definition/instance with no group access
		public const int GROUP_READ = 0x00000020;
		//  make definition/instance group readable
		public const int GROUP_WRITE = 0x00000040;
		//  make definition/instance group writable
		public const int GROUP_CREATE = 0x00000080;
		//  make definition/instance group createable
		public const int GROUP_EXECUTE = 0x00000100;
		//  make definition/instance group executable
		public const int GROUP_DELETE = 0x00000200;
		//  make definition/instance group deletable
		public const int GROUP_CHECKIN = 0x00000080;
		//  make an instance group check-in/-outable
		public const int GROUP_UNDO_CHECKOUT = 0x00000200;
		//  make an instance group check-out cancelable
		public const int OWNER_NONE = 0x00000000;
		//  definition/instance with no owner access
		public const int OWNER_READ = 0x00000400;
		//  make definition/instance owner readable
		public const int OWNER_WRITE = 0x00000800;
		//  make definition/instance owner writable
		public const int OWNER_CREATE = 0x00001000;
		//  make definition/instance owner createable
		public const int OWNER_EXECUTE = 0x00002000;
		//  make definition/instance owner executable
		public const int OWNER_DELETE = 0x00004000;
		//  make definition/instance owner deletable
		public const int OWNER_CHECKIN = 0x00001000;
		//  make an instance owner check-in/-outable
		public const int OWNER_UNDO_CHECKOUT = 0x00004000;
		//  make an instance owner check-out cancelable

		public const int NONE_ACCESS = 0;
		//  no other specifications
		public const int READ_ACCESS = 1;
		//  READ_ACCESS specified
		public const int WRITE_ACCESS = 2;
		//  WRITE_ACCESS specified
		public const int CREATE_ACCESS = 4;
		//  CREATE_ACCESS specified
		public const int EXECUTE_ACCESS = 8;
		//  EXECUTE_ACCESS specified
		public const int DELETE_ACCESS = 16;
		//  DELETE_ACCESS specified

		public const int LOG_OPTIONS_UNDEFINED = 0;
		//  No action.
		public const int NO_LOGGING = 0x00000001;
		//  Log  off.
		public const int NO_FILE_FLUSHING = 0x00000002;
		//  In file logging, file is closed after
		//  creation of each item in the log.
		public const int LOG_RULE_RESULT = 0x00000200;
		/// <summary>
		/// The log constants in this block are single bits with the same values as the same-named
		/// members of edmiExpressXLogOptions, so an int built from them can be cast to that enum
		/// and back unchanged.
		/// </summary>
		public const int LOG_TIME_USED = 0x00000400;
		public const int LOG_RULE_SCHEMA_ONLY = 0x00000800;
		public const int LOG_QUERY_SCHEMA_ONLY = 0x00001000;
		/// <summary>
		/// LOG_MAPPING_SCHEMA_ONLY has the same bit, 0x200, as LOG_RULE_RESULT. A native call
		/// receives identical input for either name, and a mask test cannot tell them apart.
		/// </summary>
		public const int LOG_MAPPING_SCHEMA_ONLY = 0x00000200;
		public const int START_LOG = 0x00004000;
		//  Start execution logging. Messages will be generated as specified
		//  by log-options and logmessages.
		public const int USER_OUTPUT_TO_FILE = 0x00008000;
		//  Write user defined messages to messageslogfile.
		public const int USER_OUTPUT_TO_STDOUT = 0x00010000;
		//  Write user defined messages to stdout.
		public const int LOG_WARNINGS = 0x00020000;
		//  Include warning messages.
		public const int LOG_AGGREGATE_CONTENTS = 0x00040000;
		//  Include the content of aggregates (usually large messages).
		public const int LOG_TO_STDOUT = 0x00080000;
		//  Write log to stdoutput (screen).
		public const int LOG_ASSIGNMENTS = 0x00200000;
		//  Generate assignment messages.
		public const int LOG_EXPRESSIONS = 0x00400000;
		//  Generate expression-messages.
		public const int LOG_INSTANCE_CREATION = 0x00800000;
		//  Include messages for createinstance...
		public const int LOG_PREDEF_FUNCTIONS = 0x01000000;
		//  Include use of predefined/builtin functions, like abs, acos...
		public const int LOG_TO_FILE = 0x02000000;
		//  Write log to logfile.
		public const int LOG_ERRORS = 0x04000000;
		//  Include error messages.
		public const int LOG_ITERATIONS = 0x08000000;
		//  Include iterator-messages.
		public const int LOG_FUNCTIONS = 0x10000000;
		//  Include function-messages.
		public const int LOG_CONDITIONS = 0x40000000;
		//  Include conditional functions
		public const int FULL_LOG = unchecked((int)0x80000000);
		//  Log everything!! including user messages
		public const int ALL_MESSAGES_AND_LOG_OPTIONS = unchecked((int)0xDDE7DE02);
		/// <summary>
		/// LOG_OPTIONS is the OR of the bits that choose what gets logged: RULE_RESULT, TIME_USED,
		/// RULE_SCHEMA_ONLY, QUERY_SCHEMA_ONLY, WARNINGS, AGGREGATE_CONTENTS, ASSIGNMENTS,
		/// EXPRESSIONS, INSTANCE_CREATION, PREDEF_FUNCTIONS, ERRORS, ITERATIONS, FUNCTIONS,
		/// CONDITIONS and FULL_LOG. It leaves out START_LOG and the destinations LOG_TO_FILE and
		/// LOG_TO_STDOUT. ALL_MESSAGES_AND_LOG_OPTIONS above equals LOG_OPTIONS |
		/// MESSAGES_LOG_OPTIONS.
		/// </summary>
		public const int LOG_OPTIONS = unchecked((int)0xDDE61E00);
		/// <summary>
		/// MESSAGES_LOG_OPTIONS is NO_FILE_FLUSHING 0x2 + START_LOG 0x4000 + USER_OUTPUT_TO_FILE
		/// 0x8000 + USER_OUTPUT_TO_STDOUT 0x10000, which is 0x1C002. None of these bits occurs in
		/// LOG_OPTIONS, so OR and addition give the same combination.
		/// </summary>
		public const int MESSAGES_LOG_OPTIONS = 0x0001C002;

		/// <summary>
		/// Binding-level codes, kept in the 19001 to 19100 band that the edmiError enum reserves
		/// for SOLTADEX codes.
		/// </summary>
		internal const int SOLTADEX_OUTSIDE_BOUNDS = 19001;
		/// <summary>
		/// The codes run in steps of one from 19001 to 19023 and resume at 19025; no constant here
		/// takes 19024. edmiError has members in the same band, so an int code from this list can
		/// be cast to edmiError to find a name where one is defined.
		/// </summary>
		internal const int SOLTADEX_IS_NULL = 19002;
		internal const int SOLTADEX_ERR_INTERNAL_ERROR = 19003;
		internal const int SOLTADEX_COLUMN_NOT_FOUND = 19004;
		internal const int SOLTADEX_NO_SERVER_CONNECTION = 19005;
		internal const int SOLTADEX_WORKSPACE_DOES_NOT_EXIST = 19006;
		internal const int SOLTADEX_MODEL_DOES_NOT_EXIST = 19007;
		internal const int SOLTADEX_ILLEGAL_NAME = 19008;
		internal const int SOLTADEX_NOT_CONNECTED = 19009;
		internal const int SOLTADEX_IMPLICIT_CONVERSION_IMPOSSIBLE = 19010;
		internal const int SOLTADEX_WORKSPACE_ALREADY_EXISTS = 19011;
		internal const int SOLTADEX_MODEL_ALREADY_EXISTS = 19012;
		internal const int SOLTADEX_ENTITY_FOLDER_ALREADY_EXISTS = 19013;
		internal const int SOLTADEX_NO_QUERY_RESULT = 19014;
		internal const int SOLTADEX_OBSOLETE_FUNCTION = 19015;
		internal const int SOLTADEX_HOSTNAME_NOT_SPECIFIED = 19016;
		internal const int SOLTADEX_PORTNUMBER_NOT_SPECIFIED = 19017;
		internal const int SOLTADEX_DATABASE_LOCATION_NOT_SPECIFIED = 19018;
		internal const int SOLTADEX_DATABASE_NAME_NOT_SPECIFIED = 19019;
		internal const int SOLTADEX_DATABASE_PASSWORD_NOT_SPECIFIED = 19020;
		internal const int SOLTADEX_ILLEGAL_CONNECTION_TYPE = 19021;
		internal const int SOLTADEX_USER_NOT_SPECIFIED = 19022;
		internal const int SOLTADEX_PASSWORD_NOT_SPECIFIED = 19023;
		internal const int SOLTADEX_MUST_BE_IN_LOCAL_CONTEXT_MODE = 19025;
		internal const int SOLTADEX_MUST_BE_IN_SERVER_CONTEXT_MODE = 19026;
		internal const int SOLTADEX_WORKSPACE_IS_NOT_SPECIFIED = 19027;
		internal const int SOLTADEX_MODEL_IS_NOT_SPECIFIED = 19028;
		internal const int SOLTADEX_CONNECT_FAILED = 19029;
		internal const int SOLTADEX_MODEL_NOT_CONNECTED_TO_SERVER = 19030;
		internal const int SOLTADEX_SCHEMA_NOT_CONNECTED_TO_SERVER = 19031;
		internal const int SOLTADEX_OBJECT_UID_HAS_CHANGED = 19032;

		// system errors defined in edmGen.h
		internal const long EDM_FIRST_SYSTEM_ERROR = 10000000000;
		// first/start number of EDM errors

		// user defined errors defined in edmiError.h
		internal const int EDM_FIRST_ERROR = 110000;
		// first/start number of EDM errors
		internal const int FIRST_USER_DEFINED_ERROR_CODE = 20000;
		// first legal error code for user defined errors in edmi..
		internal const int LAST_USER_DEFINED_ERROR_CODE = 29999;
		// last legal error code for user defined errors in edmi..

		internal static int GResultNumber;
		/// <summary>
		/// Module handle returned by LoadLibrary in the static constructor and handed to
		/// FreeLibrary by Finalize. LoadLibrary reports a missing file by returning a zero handle
		/// rather than by throwing, and this field then holds that zero.
		/// </summary>
		internal static System.IntPtr edmiExecLib;
		/// <summary>
		/// Backing field of ExpressXLogActive; it starts false and is shared by every thread
		/// because it is static.
		/// </summary>
		private static bool _ExpressXLogActive;
		internal static int MQueryTraceId = 0;

		/// <summary>
		/// Managed names for the data-type codes. Members without an initialiser count up from 0,
		/// so sdaiINTEGER is 0 through edmNUMBER at 18, matching the int constants;
		/// sdaiINDETERMINATE and sdaiENOAGGR need explicit values to land on 21 and 27.
		/// </summary>
		public enum EDMDataTypes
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
			sdaiENOAGGR = 27,
			// The names the model-store upload (EdmSegmentHelper) passes its query arguments by.
			EDMString = sdaiSTRING,
			/// <summary>
			/// Alias of sdaiINTEGER with value 0, which is also default(EDMDataTypes).
			/// </summary>
			EDMLong = sdaiINTEGER
		}


		/// <summary>
		/// Numbered from 1, so default(SchemaType), which is 0, matches no member, and an
		/// uninitialised field of this type names no schema kind.
		/// </summary>
		public enum SchemaType
		{
			ExpressSchemaType = 1,
			MapSchemaType = 2,
			QuerySchemaType = 3,
			RuleSchemaType = 4,
			XMLConfigurationSchemaType = 5
		}


		/// <summary>
		/// Implicit values 0, 1 and 2; Any_STEP_File is the default value.
		/// </summary>
		public enum STEPFileType
		{
			Any_STEP_File,
			STEP_P21_File,
			STEP_P28_XML_File
		}


		/// <summary>
		/// Implicit values 0 to 3 in the listed order; TCP is the default value.
		/// </summary>
		public enum ProtocolEnum
		{
			TCP,
			HTTP,
			LOCAL_DB,
			LOCAL_CONTEXT
		}

		/// <summary>
		/// Implicit values 0 to 4 in the listed order; QueryFunction is the default value.
		/// </summary>
		public enum QueryTypeEnum
		{
			QueryFunction,
			SelectInstances,
			SelectAggrinstances,
			GetInstance,
			GetInstanceReferences
		}


		/// <summary>
		/// Enum form of the sdaiRO to edmNOACCESS constants. The implicit values 0 to 4 equal those
		/// constants, so casting between the two forms keeps the meaning.
		/// </summary>
		public enum SdaiAccessMode
		{
			sdaiRO,
			sdaiRW,
			edmSRO,
			edmSRW,
			edmNOACCESS
		}

		/// <summary>
		/// Bits for selecting instances, meant to be ORed. The enum has no Flags attribute, so
		/// ToString on a combination such as ASCENDING | SUBTYPES (0xA000) prints the number rather
		/// than member names.
		/// </summary>
		public enum edmiSelectInstancesOptions
		{
			ALL_ATTRIBUTES = 0x00000010,
			INCLUDE_CONFIGURATION = 0x00000040,
			INCLUDE_SCHEMA = 0x00000080,
			RESULT_IN_STRING = 0x00000200,
			EXTRACT_SHALLOW = 0x00000800,
			TRANSFER_NO_DATA = 0x00001000,
			ASCENDING = 0x00002000,
			DESCENDING = 0x00004000,
			SUBTYPES = 0x00008000,
			ONLY_INSTANCE_IDS = 0x00010000,
			INCLUDE_INSTANCE_IDS = 0x00020000,
			INCLUDE_FILTER = 0x00040000,
			EXCLUDE_FILTER = 0x00080000,
			RESULT_IN_FILE = 0x00100000,
			EDM_IDENTIFIERS = 0x00200000,
			FILTER_AS_ENTITY_NAMES = 0x400000,
			FILTER_AS_ENTITY_IDS = 0x800000,
			HTML_FORMAT = 0x1000000,
			ASCII_FORMAT = 0x2000000,
			OLD_XML_FORMAT = 0x8000000,
			XML_FORMAT = 0x10000000,
			ZIPPED_FILE = 0x20000000,
			IGNORE_EMPTY_COLUMNS = 0x40000000
		}

		/// <summary>
		/// Query-execution bits. Several share positions with other option enums but not their
		/// meaning: RESULT_AS_ID here is 0x8000, the bit that edmiSelectInstancesOptions calls
		/// SUBTYPES. A value therefore only makes sense with the call its own enum belongs to.
		/// </summary>
		public enum edmiExecuteQueryOptions
		{
			PASS_AGGREGATES_BY_REFERENCE = 0x00000004,
			ALL_ATTRIBUTES = 0x00000010,
			INCLUDE_CONFIGURATION = 0x00000040,
			INCLUDE_SCHEMA = 0x00000080,
			PARAMETERS_IN_XML_STRING = 0x00000100,
			RESULT_IN_STRING = 0x00000200,
			OPEN_MODEL_FOR_WRITE_ACCESS = 0x00000400,
			EXTRACT_SHALLOW = 0x00000800,
			//  no deep ones
			PARAMETERS_IN_XML_FILE = 0x1000,
			ASCENDING = 0x2000,
			DESCENDING = 0x4000,
			RESULT_AS_ID = 0x8000,
			RESULT_AS_ID_CONTENTS = 0x00010000,
			INCLUDE_INSTANCE_IDS = 0x00020000,
			PARAMETERS_IN_SOAP_MESSAGE = 0x00040000,
			INCLUDE_HEADER = 0x00080000,
			RESULT_IN_FILE = 0x00100000,
			EDM_IDENTIFIERS = 0x00200000,
			RESULT_AS_TABLE = 0x400000,
			//  return as HTML rows
			HTML_FORMAT = 0x01000000,
			//  return as (edi) ASCII file
			ASCII_FORMAT = 0x02000000,
			OLD_XML_FORMAT = 0x08000000,
			XML_FORMAT = 0x10000000,
			ZIPPED_FILE = 0x20000000,
			IGNORE_EMPTY_COLUMNS = 0x40000000,
			/// <summary>
			/// 0x80000000 does not fit a signed int, so the unchecked cast stores int.MinValue,
			/// -2147483648. ORing this member in sets the sign bit, and the combined options then
			/// compare as a negative number.
			/// </summary>
			WORKING_DRAFT_VERSION = unchecked((int)0x80000000)
		}


		/// <summary>
		/// Sign-on choice for server contexts. ORDINARY_SIGN_ON is 0 and UNSPECIFIED is bit 0x1;
		/// ALL_DEFINE_SERVER_CONTEXT_OPTIONS equals USE_SINGLE_SIGN_ON, 0x8.
		/// </summary>
		public enum edmiDefineServerContextOptions
		{
			ORDINARY_SIGN_ON = 0,
			UNSPECIFIED = 0x00000001,
			//  No flag set by the user!
			USE_SINGLE_SIGN_ON = 0x00000008,
			ALL_DEFINE_SERVER_CONTEXT_OPTIONS = 0x00000008
		}

		/// <summary>
		/// Copy options. DELETING_EXISTING_MODEL 0x40 and ADD_TO_EXISTING_MODEL 0x200000 have the
		/// same values as the same-named members of edmiReadStepFileOptions and
		/// edmiReadXMLFileOptions.
		/// </summary>
		public enum edmiCopyModelOptions
		{
			DELETING_EXISTING_MODEL = 0x00000040,
			DELETE_INSTANCES_WITH_REFS = 0x00000400,
			DELETE_INSTANCE_REFS_ON_DELETE = 0x00000800,
			NO_INSTANCE_REFERENCES = 0x00001000,
			UNPACKED_MODEL = 0x00002000,
			USER_CONTROLLED_INVERSE = 0x00004000,
			ONLY_USER_DEFINED_ENTITIES = 0x00010000,
			ADD_TO_EXISTING_MODEL = 0x00200000,
			EXCLUDE_USER_DEFINED_ENTITIES = 0x00800000
		}
		/// <summary>
		/// Read options for STEP files. DEFAULT_READ_STEP_FILE_OPTIONS is 0, which means no bit is
		/// set.
		/// </summary>
		public enum edmiReadStepFileOptions
		{
			DEFAULT_READ_STEP_FILE_OPTIONS = 0,
			UTF8_ENCODED_FILE_NAMES = 0x1,
			UTF_8_STRING_ENCODING = 0x2,
			ISO_8859_1_STRING_ENCODING = 0x4,
			ONE_FILE_STEP_FILE_PACKAGE = 0x10,
			DELETING_EXISTING_MODEL = 0x40,
			STEP_FILE_PACKAGE = 0x80,
			NOT_CLOSE_MODEL = 0x100,
			NO_STRING_ENCODING = 0x200,
			DELETE_INSTANCES_WITH_REFS = 0x400,
			DELETE_INSTANCE_REFS_ON_DELETE = 0x800,
			NO_INSTANCE_REFERENCES = 0x00001000,
			UNPACKED_MODEL = 0x00002000,
			USER_CONTROLLED_INVERSE = 0x00004000,
			PRE_PARSE_FILE = 0x00008000,
			ONLY_USER_DEFINED_ENTITIES = 0x00010000,
			DIS_VERSION = 0x00020000,
			KEEP_STEP_IDENTIFIERS = 0x00040000,
			LOG_TO_STDOUT = 0x00080000,
			ADD_TO_EXISTING_MODEL = 0x00200000,
			OPEN_MODEL_FOR_LOCAL_READ_WRITE = 0x00400000,
			EXCLUDE_USER_DEFINED_ENTITIES = 0x00800000,
			CONFORMANCE_CLASS_1 = 0x01000000,
			LOG_TO_FILE = 0x02000000,
			HEADER_MODEL_ONLY = 0x04000000,
			PARSE_ONLY = 0x08000000,
			CONFORMANCE_CLASS_2 = 0x10000000,
			ZIPPED_FILE = 0x20000000,
			/// <summary>
			/// COMPRESSED_FILE and ZIPPED_FILE hold the same value, 0x20000000, so either name sets
			/// the same bit and Enum.ToString on that value may print either name.
			/// </summary>
			COMPRESSED_FILE = 0x20000000,
			LOG_ERRORS_AND_WARNINGS_ONLY = 0x40000000,
			/// <summary>
			/// The unchecked cast gives int.MinValue, the sign bit, as for the other 0x80000000
			/// options.
			/// </summary>
			INSTANCES_IN_CONTAINER = unchecked((int)0x80000000)
		}
		/// <summary>
		/// Read options for XML files. Many names repeat edmiReadStepFileOptions with the same
		/// bits, but ZIPPED_XML_FILE is 0x40000, not the 0x20000000 that ZIPPED_FILE uses for STEP.
		/// </summary>
		public enum edmiReadXMLFileOptions
		{
			DEFAULT_READ_XML_FILE_OPTIONS = 0,
			UTF8_ENCODED_FILE_NAMES = 0x1,
			UTF_8_STRING_ENCODING = 0x2,
			ISO_8859_1_STRING_ENCODING = 0x4,
			DELETING_EXISTING_MODEL = 0x40,
			//  Obsolete, defines default case.
			SHOW_STATISTICS = 0x80,
			NOT_CLOSE_MODEL = 0x100,
			XML_PARSE_TRACE = 0x200,
			DELETE_INSTANCES_WITH_REFS = 0x400,
			DELETE_INSTANCE_REFS_ON_DELETE = 0x800,
			NO_INSTANCE_REFERENCES = 0x00001000,
			UNPACKED_MODEL = 0x00002000,
			USER_CONTROLLED_INVERSE = 0x00004000,
			PERSISTENT_INSTANCES_HASH_TABLE = 0x00008000,
			/// <summary>
			/// CREATE_SCRATCH_INSTANCES repeats 0x8000, the value of
			/// PERSISTENT_INSTANCES_HASH_TABLE, so the two cannot be set independently.
			/// </summary>
			CREATE_SCRATCH_INSTANCES = 0x00008000,
			//  default, only persistent inst.
			ONLY_USER_DEFINED_ENTITIES = 0x00010000,
			ZIPPED_XML_FILE = 0x40000,
			ADD_TO_EXISTING_MODEL = 0x200000,
			EXCLUDE_USER_DEFINED_ENTITIES = 0x800000,
			CONTINUE_STORING_ON_ERROR = 0x20000000
		}
		/// <summary>
		/// Write options for STEP files. KEPT_STEP_IDENTIFIERS is 0x80000 here, while the read-side
		/// KEEP_STEP_IDENTIFIERS is 0x40000, the bit this enum calls FORMAT_STEP_FILE; each enum's
		/// values fit only its own call.
		/// </summary>
		public enum edmiWriteStepFileOptions
		{
			DEFAULT_WRITE_STEP_FILE_OPTIONS = 0,
			UTF8_ENCODED_FILE_NAMES = 0x1,
			ONE_FILE_STEP_FILE_PACKAGE = 0x10,
			NUMBER_OF_SUBTYPE_INSTANCES_STATISTICS = 0x40,
			STEP_FILE_PACKAGE = 0x80,
			NO_STRING_ENCODING = 0x200,
			NO_LINE_BREAKS = 0x2000,
			NO_HEADER_CHANGE = 0x4000,
			ONLY_USER_DEFINED_ENTITIES = 0x00010000,
			ORDER_BY_INSTANCE_TYPE = 0x00020000,
			FORMAT_STEP_FILE = 0x00040000,
			KEPT_STEP_IDENTIFIERS = 0x00080000,
			EDM_IDENTIFIERS = 0x00200000,
			USE_MODEL_STRING_ENCODING = 0x00400000,
			EXCLUDE_USER_DEFINED_ENTITIES = 0x00800000,
			CONFORMANCE_CLASS_1 = 0x01000000,
			NUMBER_OF_INSTANCES_STATISTICS = 0x2000000,
			HEADER_MODEL_ONLY = 0x04000000,
			CONFORMANCE_CLASS_2 = 0x10000000,
			ZIPPED_FILE = 0x20000000,
			WRITE_SELECTION_ONLY = 0x40000000
		}
		/// <summary>
		/// Write options for XML. INCLUDE_SCHEMA 0x80 and EXCLUDE_SCHEMA 0x100 are separate bits,
		/// and WORKING_DRAFT_VERSION is the sign bit, as it is in edmiExecuteQueryOptions.
		/// </summary>
		public enum edmiWriteXMLOptions
		{
			DEFAULT_WRITE_XML_FILE_OPTIONS = 0,
			UTF8_ENCODED_FILE_NAMES = 0x1,
			ISO10303_28_FORMAT = 0x8,
			//  use tags as in XML encoding of STEP/EXPRESS
			IFCXML_FORMAT = 0x10,
			//  use tags as in XML encoding of IFCXML
			IN_WRITE_XML_FILE = 0x20,
			//  OBSOLETE, INTERNAL USE ONLY!
			//  This option is internally set when a user requests write XML in file
			//  It controls that the writing starts with <core-model-data> rather than
			//  generating an XML-declaration as the first element in the external XML-file
			//  This option may be used in server context
			INCLUDE_CONFIGURATION = 0x40,
			//  include configuration section
			INCLUDE_SCHEMA = 0x80,
			EXCLUDE_SCHEMA = 0x100,
			NO_COMMENT_SECTION = 0x400,
			EXTRACT_SHALLOW = 0x800,
			ONLY_USER_DEFINED_ENTITIES = 0x00010000,
			INCLUDE_HEADER = 0x00080000,
			//  include header (and footer) section
			EDM_IDENTIFIERS = 0x00200000,
			EXCLUDE_USER_DEFINED_ENTITIES = 0x00800000,
			XML_NUMBER_OF_SUBTYPE_INSTANCES_STATISTICS = 0x1000000,
			WRITE_DATA_IN_HASH_TABLE = 0x8000000,
			WORKING_DRAFT_VERSION = unchecked((int)0x80000000)
		}
		public enum edmiExpressCompilerOptions
		{
			EDM_EXPRESS_EXTENSION = 0x00000004,
			NO_EXPRESSION_CHECKED = 0x00000040,
			NO_EXPRESSION_STORED = 0x00000080,
			//  The two from above shares user defined functions
			//  in between different expressions. This option
			//  seperates them..
			TC2 = 0x00000100,
			//  No required whole attributes as default
			ERRORS_ONLY = 0x00000200,
			//  OBSOLETE
			EXPRESS_EDITION_2 = 0x00000400,
			HTML_ERROR_LISTING = 0x00001000,
			EXTENSIVE_DIAGNOSTICS = 0x00004000,
			DIAGNOSTICS_FOR_INTERFACED_ONLY = 0x00008000,
			SDAI_WARNINGS = 0x00010000,
			IGNORE_EMPTY_SELECT = 0x00100000,
			LOG_SCHEMA_INTERFACE = 0x00200000,
			DIAGNOSTICS_FOR_ROOT_ONLY = 0x00400000,
			STORING_SOURCE = 0x02000000,
			DELETING_EXISTING_SCHEMAS = 0x04000000,
			PARSE_ONLY = 0x08000000,
			NO_DICTIONARY_MODEL = 0x10000000,
			CONTINUE_STORING_ON_ERROR = 0x20000000,
			/// <summary>
			/// The default adds CONTINUE_STORING_ON_ERROR 0x20000000, DELETING_EXISTING_SCHEMAS
			/// 0x04000000 and EDM_EXPRESS_EXTENSION 0x4, giving 0x24000004. The three bits are
			/// distinct, so the sum equals their OR.
			/// </summary>
			DEFAULT_COMPILER_OPTIONS = 0x20000000 + 0x04000000 + 0x00000004
		}
		/// <summary>
		/// Compiler options for ExpressX sources. The shared low names and the default, 0x24000004,
		/// equal those of edmiExpressCompilerOptions, but here 0x4000 and 0x8000 are
		/// MAP_INHERITANCE and MAP_INHERITANCE_REPORT instead of the diagnostics bits.
		/// </summary>
		public enum edmiExpressXCompilerOptions
		{
			EDM_EXPRESS_EXTENSION = 0x00000004,
			NO_EXPRESSION_CHECKED = 0x00000040,
			NO_EXPRESSION_STORED = 0x00000080,
			//  The two from above shares user defined functions
			//  in between different expressions. This option
			//  seperates them..
			TC2 = 0x00000100,
			//  No required whole attributes as default
			ERRORS_ONLY = 0x00000200,
			//  OBSOLETE
			EXPRESS_EDITION_2 = 0x00000400,
			HTML_ERROR_LISTING = 0x00001000,
			MAP_INHERITANCE = 0x00004000,
			MAP_INHERITANCE_REPORT = 0x00008000,
			SDAI_WARNINGS = 0x00010000,
			INSERT_FILE_BEGINNING_ENDING_MARK = 0x00020000,
			INSERT_LONG_FORM_LINE_NUMBERS = 0x00040000,
			INSERT_SHORT_FORM_LINE_NUMBERS = 0x00080000,
			INSERT_SHORT_FORM_FILE_NAMES_LIST = 0x00100000,
			INSERT_PROJECT_FILE = 0x00200000,
			DIAGNOSTICS_FOR_ROOT_ONLY = 0x00400000,
			DIAGNOSTICS_IN_XML_FORMAT = 0x00800000,
			STORING_SOURCE = 0x02000000,
			DELETING_EXISTING_SCHEMAS = 0x04000000,
			PARSE_ONLY = 0x08000000,
			NO_DICTIONARY_MODEL = 0x10000000,
			CONTINUE_STORING_ON_ERROR = 0x20000000,
			DEFAULT_COMPILER_OPTIONS = 0x20000000 + 0x04000000 + 0x00000004
		}
		/// <summary>
		/// Validation bits, ORed together. STOP_ON_FIRST_ERROR is the sign bit, so any option value
		/// that contains it is negative as an int.
		/// </summary>
		public enum edmiValidateOptions
		{
			ALL_INSTANCES = 0x00001000,
			UNSET_DERIVE_ATTRIBUTES = 0x00002000,
			OUTPUT_STEPID = 0x00004000,
			SUBTYPES = 0x00008000,
			RESULT_IN_AGGR = 0x00010000,
			INVERSE_RULES = 0x00040000,
			GLOBAL_RULES = 0x00080000,
			REQUIRED_ATTRIBUTES = 0x00100000,
			ATTRIBUTE_DATA_TYPE = 0x00200000,
			UNIQUENESS_RULES = 0x00400000,
			LOCAL_RULES = 0x00800000,
			AGGREGATE_SIZE = 0x01000000,
			ARRAY_REQUIRED_ELEMENTS = 0x02000000,
			AGGREGATE_UNIQUENESS = 0x04000000,
			FULL_VALIDATION = 0x08000000,
			AGGREGATE_DATA_TYPE = 0x10000000,
			DETAILED_OUTPUT = 0x20000000,
			FULL_OUTPUT = 0x40000000,
			STOP_ON_FIRST_ERROR = unchecked((int)0x80000000)
		}

		/// <summary>
		/// Same bits as edmiSelectInstancesOptions, except that 0x400 is INSTANCES_IN_MEMORY_BUFFER
		/// and there is no SUBTYPES member.
		/// </summary>
		public enum edmiSelectAggrInstancesOptions
		{
			ALL_ATTRIBUTES = 0x00000010,
			INCLUDE_CONFIGURATION = 0x00000040,
			INCLUDE_SCHEMA = 0x00000080,
			RESULT_IN_STRING = 0x00000200,
			INSTANCES_IN_MEMORY_BUFFER = 0x00000400,
			EXTRACT_SHALLOW = 0x00000800,
			TRANSFER_NO_DATA = 0x00001000,
			ASCENDING = 0x00002000,
			DESCENDING = 0x00004000,
			ONLY_INSTANCE_IDS = 0x00010000,
			INCLUDE_INSTANCE_IDS = 0x00020000,
			INCLUDE_FILTER = 0x00040000,
			EXCLUDE_FILTER = 0x00080000,
			RESULT_IN_FILE = 0x00100000,
			EDM_IDENTIFIERS = 0x00200000,
			FILTER_AS_ENTITY_NAMES = 0x400000,
			FILTER_AS_ENTITY_IDS = 0x800000,
			HTML_FORMAT = 0x1000000,
			ASCII_FORMAT = 0x2000000,
			OLD_XML_FORMAT = 0x8000000,
			XML_FORMAT = 0x10000000,
			ZIPPED_FILE = 0x20000000,
			IGNORE_EMPTY_COLUMNS = 0x40000000
		}
		/// <summary>
		/// Enum form of the int log constants at the top of the class; each member has the value of
		/// the constant of the same name. It is the type of MGlobalExpressXLogOptions and of the
		/// ref argument of the log-option inquiry event.
		/// </summary>
		public enum edmiExpressXLogOptions
		{
			LOG_OPTIONS_UNDEFINED = 0,
			//  No action.
			NO_LOGGING = 0x00000001,
			NO_FILE_FLUSHING = 0x00000002,
			//  In file logging, file is closed after
			//  creation of each item in the log.
			LOG_RULE_RESULT = 0x00000200,
			//  deprecatedInclude rule result in messages/log
			LOG_TIME_USED = 0x00000400,
			//  deprecatedInclude timeused(system dependent) in messages/log
			LOG_RULE_SCHEMA_ONLY = 0x00000800,
			//  obsolete
			LOG_QUERY_SCHEMA_ONLY = 0x00001000,
			//  Log explaining errors for query schemas only
			START_LOG = 0x00004000,
			USER_OUTPUT_TO_FILE = 0x00008000,
			//  Write user defined messages to messageslogfile.
			USER_OUTPUT_TO_STDOUT = 0x00010000,
			/// <summary>
			/// Second name for USER_OUTPUT_TO_STDOUT, 0x10000; Enum.ToString on that value may
			/// print either name.
			/// </summary>
			USER_OUTPUT_TO_CONSOLE = USER_OUTPUT_TO_STDOUT,
			LOG_WARNINGS = 0x00020000,
			LOG_AGGREGATE_CONTENTS = 0x00040000,
			LOG_TO_STDOUT = 0x00080000,
			LOG_ASSIGNMENTS = 0x00200000,
			LOG_EXPRESSIONS = 0x00400000,
			//  additional or unconditional
			LOG_INSTANCE_CREATION = 0x00800000,
			LOG_PREDEF_FUNCTIONS = 0x01000000,
			//  include predefined/builtin functions, like abs, acos...
			LOG_TO_FILE = 0x02000000,
			LOG_ERRORS = 0x04000000,
			LOG_ITERATIONS = 0x08000000,
			LOG_FUNCTIONS = 0x10000000,
			LOG_CONDITIONS = 0x40000000,
			//  Include conditional rules
			FULL_LOG = unchecked((int)0x80000000),
			//  Log everything!! including user messages
			ALL_MESSAGES_AND_LOG_OPTIONS = unchecked((int)0xDDE7DE02),
			/// <summary>
			/// Same combinations as the int constants LOG_OPTIONS and MESSAGES_LOG_OPTIONS;
			/// ALL_MESSAGES_AND_LOG_OPTIONS above is their OR.
			/// </summary>
			LOG_OPTIONS = unchecked((int)0xDDE61E00),
			MESSAGES_LOG_OPTIONS = 0x0001C002
		}
		/// <summary>
		/// Options that the SetInternalData and GetInternalData wrappers cast to int and pass to
		/// the native calls; the public wrappers default to NO_SET_INTERNAL_DATA_OPTIONS, which is
		/// 0.
		/// </summary>
		public enum edmiSetInternalDataOptions
		{
			NO_SET_INTERNAL_DATA_OPTIONS = 0,
			SERVER_CONFIGURATION = 0x00000200,
			//  The config.dat file on the server is used to look up the search folder.
			DEFAULT_VALUE = 0x00000400,
			DO_GETENV = 0x00000800
		}

		/// <summary>
		/// Server trace bits. Unlike most option sets here, none of them is defined at 0x1, 0x2 or
		/// 0x400.
		/// </summary>
		public enum edmiTraceOptions
		{
			SRV_TRACE_CMD = 0x00000004,
			SRV_TRACE_REPLY = 0x00000008,
			SRV_TRACE_HEADER = 0x00000010,
			SRV_TRACE_BODY = 0x00000020,
			SRV_TRACE_TO_STDOUT = 0x00000040,
			SRV_TRACE_TO_FILE = 0x00000080,
			SRV_TRACE_ERRORS = 0x00000100,
			SRV_TRACE_VERBOSE = 0x00000200,
			SRV_TRACE_VERBOSE_LIGHT = 0x00000800,
			SRV_TRACE_TIME = 0x00001000,
			SRV_TRACE_FLUSH_ON = 0x00002000,
			SRV_TRACE_FULL = 0x00004000,
			SRV_TRACE_BRIEF = 0x00008000,
			SRV_TRACE_STDOUT_BRIEF = 0x00010000,
			SRV_TRACE_ALL_SERVERS = 0x00020000,
			SRV_TRACE_ALL_CHOPPED_FILES = 0x00040000,
			SRV_TRACE_APP_SERVER_TRACE = 0x00080000,
			SRV_TRACE_APP_SERVER_ON_SERVER = 0x00100000
		}

		/// <summary>
		/// Mixes model-handling bits with log bits. Each log member has the value of the same-named
		/// edmiExpressXLogOptions member, so a log setting can be ORed in after casting both to
		/// int.
		/// </summary>
		public enum edmiConvertModelsOptions
		{
			NO_FILE_FLUSHING = 0x00000002,
			PASS_AGGREGATES_BY_REFERENCE = 0x00000004,
			DELETING_EXISTING_MODEL = 0x00000040,
			USE_EXISTING_TARGET_MODEL = 0x00000080,
			LOG_MAPPING_SCHEMA_ONLY = 0x00000200,
			USER_OUTPUT_TO_FILE = 0x00008000,
			USER_OUTPUT_TO_STDOUT = 0x00010000,
			LOG_WARNINGS = 0x00020000,
			LOG_AGGREGATE_CONTENTS = 0x00040000,
			LOG_TO_STDOUT = 0x00080000,
			LOG_ASSIGNMENTS = 0x00200000,
			LOG_EXPRESSIONS = 0x00400000,
			LOG_INSTANCE_CREATION = 0x00800000,
			LOG_PREDEF_FUNCTIONS = 0x01000000,
			LOG_TO_FILE = 0x02000000,
			LOG_ERRORS = 0x04000000,
			LOG_ITERATIONS = 0x08000000,
			LOG_FUNCTIONS = 0x10000000,
			LOG_CONDITIONS = 0x40000000,
			FULL_LOG = unchecked((int)0x80000000)
		}

		public enum edmiCreatModelOptions
		{
			/// <summary>
			/// The default, 0x801A, is PERSISTENT_INSTANCES_HASH_TABLE 0x8000 + M_PACKED_MODEL 0x10
			/// + M_INSTANCE_REFS_MUST_BE_DELETED 0x8 + M_INSTANCE_REFERENCES 0x2.
			/// </summary>
			DEFAULT_CREATE_MODEL_OPTIONS = 0x0000801A,
			M_USER_CONTROLLED_INVERSE = 0x00000001,
			M_INSTANCE_REFERENCES = 0x00000002,
			M_DELETE_INSTANCE_REFS_ON_DELETE = 0x00000004,
			M_INSTANCE_REFS_MUST_BE_DELETED = 0x00000008,
			M_PACKED_MODEL = 0x00000010,
			M_IN_ACTIVATE_MODEL = 0x00000080,
			M_INSTANCES_HASH_TABLE = 0x00000200,
			/// <summary>
			/// INSTANCES_HASH_TABLE and IGNORE_PERSISTENT_ATTR_HASH_TABLE are names without the M_
			/// prefix for the same bits as the member just before each of them.
			/// </summary>
			INSTANCES_HASH_TABLE = 0x00000200,
			M_IGNORE_PERSISTENT_ATTR_HASH_TABLE = 0x00000400,
			IGNORE_PERSISTENT_ATTR_HASH_TABLE = 0x00000400,
			PERSISTENT_INSTANCES_HASH_TABLE = 0x00008000,
			/// <summary>
			/// Character encodings take one bit each, from 0x10000 up to the sign bit used by
			/// CHAR_ENCODING_EUC_JP, so ORing two encodings yields a value that names neither.
			/// </summary>
			CHAR_ENCODING_UTF_8 = 0x00010000,
			CHAR_ENCODING_UTF_16 = 0x00020000,
			CHAR_ENCODING_ISO_10646_UCS_2 = 0x00040000,
			CHAR_ENCODING_ISO_10646_UCS_4 = 0x00080000,
			CHAR_ENCODING_ISO_8859_1 = 0x00100000,
			CHAR_ENCODING_ISO_8859_2 = 0x00200000,
			CHAR_ENCODING_ISO_8859_3 = 0x00400000,
			CHAR_ENCODING_ISO_8859_4 = 0x00800000,
			CHAR_ENCODING_ISO_8859_5 = 0x01000000,
			CHAR_ENCODING_ISO_8859_6 = 0x02000000,
			CHAR_ENCODING_ISO_8859_7 = 0x04000000,
			CHAR_ENCODING_ISO_8859_8 = 0x08000000,
			CHAR_ENCODING_ISO_8859_9 = 0x10000000,
			CHAR_ENCODING_ISO_2022_JP = 0x20000000,
			CHAR_ENCODING_SHIFT_JIS = 0x40000000,
			CHAR_ENCODING_EUC_JP = unchecked((int)0x80000000)
		}

		/// <summary>
		/// Options for fetching a single instance, with the same bit values as the same-named
		/// members of edmiSelectInstancesOptions.
		/// </summary>
		public enum edmiGetInstanceOptions
		{
			INCLUDE_CONFIGURATION = 0x00000040,
			INCLUDE_SCHEMA = 0x00000080,
			RESULT_IN_STRING = 0x00000200,
			EXTRACT_SHALLOW = 0x00000800,
			ONLY_INSTANCE_IDS = 0x00010000,
			RESULT_IN_FILE = 0x00100000,
			EDM_IDENTIFIERS = 0x00200000,
			HTML_FORMAT = 0x01000000,
			ASCII_FORMAT = 0x02000000,
			OLD_XML_FORMAT = 0x08000000,
			XML_FORMAT = 0x10000000,
			ZIPPED_FILE = 0x20000000,
			IGNORE_EMPTY_COLUMNS = 0x40000000
		}

		/// <summary>
		/// Schema-source options; SHOW_SOURCE 0x80 and MAKE_LINE_NUMBERS 0x800 are listed out of
		/// numeric order, but every member is a separate bit.
		/// </summary>
		public enum edmiGetSchemaSourceOptions
		{
			MAKE_LINE_NUMBERS = 0x00000800,
			SHOW_SOURCE = 0x00000080,
			MAKE_LOG_LINE_NUMBERS = 0x10000000,
			SHOW_HTML = 0x20000000
		}

		/// <summary>
		/// Long-form options. START_OPTIONS is 0, and REPLACE_SCHEMA_NAMES is the sign bit through
		/// an unchecked cast.
		/// </summary>
		public enum edmiMakeLongFormOptions
		{
			START_OPTIONS = 0,
			EDM_EXPRESS_EXTENSION = 0x00000004,
			TC2 = 0x00000100,
			EXPRESS_EDITION_2 = 0x00000400,
			EDITION_1_LONGFORM = 0x00000800,
			HTML_ERROR_LISTING = 0x00001000,
			EXTENSIVE_DIAGNOSTICS = 0x00004000,
			DIAGNOSTICS_FOR_INTERFACED_ONLY = 0x00008000,
			REPLACE_SCHEMA_NAMES_REPORT = 0x00080000,
			IGNORE_EMPTY_SELECT = 0x00100000,
			LOG_SCHEMA_INTERFACE = 0x00200000,
			DIAGNOSTICS_FOR_ROOT_ONLY = 0x00400000,
			TAG_LONG_FORM = 0x01000000,
			NO_DIAGNOSTICS = 0x02000000,
			INTERFACED_SCHEMAS_REPORT = 0x04000000,
			REPLACE_SCHEMA_NAMES = unchecked((int)0x80000000)
		}

		/// <summary>
		/// Tagged value: Type holds a data-type code and decides, through isReal and isInt, which
		/// of the three value fields is read or written. A default instance has Type 0, which
		/// counts as an integer, so it stands for the integer 0 with RealVal 0.0 and StringVal
		/// null.
		/// </summary>
		public struct soltaDexSelectType
		{
			/// <summary>
			/// Data-type code as in EDMDataTypes. For example, Type 1 means RealVal carries the
			/// value, and Type 6 means StringVal does.
			/// </summary>
			public int Type;
			public int IntVal;
			public double RealVal;
			public string StringVal;
		}

		/// <summary>
		/// Plain SDAI error numbers 0 to 34 and 36. No member has 35, so a cast of 35 gives a value
		/// whose ToString is just the number.
		/// </summary>
		public enum sdaiError
		{
			sdaiENOERROR = 0,
			sdaiESESSIONOPEN = 1,
			sdaiEUNAVAILABLE = 2,
			sdaiESESSIONCLOSED = 3,
			sdaiENOREPOSITORY = 4,
			sdaiEREPOSITORYNOACCESS = 5,
			sdaiEREPOSITORYOPEN = 6,
			sdaiEREPOSITORYCLOSED = 7,
			sdaiEREPOSITORYPRIORACCESS = 8,
			sdaiEREPOSITORYRW = 9,
			sdaiEREPOSITORYRO = 10,
			sdaiEREPOSITORYUNDEFACCESS = 11,
			sdaiENOMODEL = 12,
			sdaiENOACTIVEMODEL = 13,
			sdaiEMODELPRIORACCESS = 14,
			sdaiEMODELRW = 15,
			sdaiEMODELRO = 16,
			sdaiEMODELUNDEFACCESS = 17,
			sdaiEENTITYUNDEF = 18,
			sdaiETYPEUNDEF = 19,
			sdaiETYPESCHEMA = 20,
			sdaiENORULE = 21,
			sdaiENOTIMPLEMENTED = 22,
			sdaiENOINSTANCE = 23,
			sdaiEATTRUNDEF = 24,
			sdaiEINVALIDVALUETYPE = 25,
			sdaiEVALUEUNSET = 26,
			sdaiENOAGGR = 27,
			sdaiENOITERATOR = 28,
			sdaiEAGGREMPTY = 29,
			sdaiECURRENTUNDEF = 30,
			sdaiEINVALIDAGGRTYPE = 31,
			sdaiEVALUEDUPLICATE = 32,
			sdaiEINDEXBOUNDS = 33,
			sdaiERESULTUNDEF = 34,
			sdaiESYSTEM = 36
		}

		/// <summary>
		/// Underlying type long; an int code from edmiErrorQuery widens to it without loss when
		/// cast. It repeats the SDAI numbers and adds native, XML and binding codes.
		/// </summary>
		public enum edmiError : long
		{
			sdaiENOERROR = 0,
			sdaiESESSIONOPEN = 1,
			sdaiEUNAVAILABLE = 2,
			sdaiESESSIONCLOSED = 3,
			sdaiENOREPOSITORY = 4,
			sdaiEREPOSITORYNOACCESS = 5,
			sdaiEREPOSITORYOPEN = 6,
			sdaiEREPOSITORYCLOSED = 7,
			sdaiEREPOSITORYPRIORACCESS = 8,
			sdaiEREPOSITORYRW = 9,
			sdaiEREPOSITORYRO = 10,
			sdaiEREPOSITORYUNDEFACCESS = 11,
			sdaiENOMODEL = 12,
			sdaiENOACTIVEMODEL = 13,
			sdaiEMODELPRIORACCESS = 14,
			sdaiEMODELRW = 15,
			sdaiEMODELRO = 16,
			sdaiEMODELUNDEFACCESS = 17,
			sdaiEENTITYUNDEF = 18,
			sdaiETYPEUNDEF = 19,
			sdaiETYPESCHEMA = 20,
			sdaiENORULE = 21,
			sdaiENOTIMPLEMENTED = 22,
			sdaiENOINSTANCE = 23,
			sdaiEATTRUNDEF = 24,
			sdaiEINVALIDVALUETYPE = 25,
			sdaiEVALUEUNSET = 26,
			sdaiENOAGGR = 27,
			sdaiENOITERATOR = 28,
			sdaiEAGGREMPTY = 29,
			sdaiECURRENTUNDEF = 30,
			sdaiEINVALIDAGGRTYPE = 31,
			sdaiEVALUEDUPLICATE = 32,
			sdaiEINDEXBOUNDS = 33,
			sdaiERESULTUNDEF = 34,
			sdaiESYSTEM = 36,
			/// <summary>
			/// edmiE_FIRST_ERROR and edmiE_ADBTABLEFULL share 110000, the same number as the int
			/// constant EDM_FIRST_ERROR.
			/// </summary>
			edmiE_FIRST_ERROR = 110000,
			edmiE_ADBTABLEFULL = 110000,
			edmiE_ALLOCADBTABLE = 110001,
			edmiE_ALLOCADB = 110002,
			edmiE_NOTADB = 110003,
			edmiE_ALLOCARRAYDATA = 11004,
			edmiE_ALLOCAGGRDATA = 11005,
			edmiE_AGGRSIZETYPE = 11006,
			edmiE_ALLOCAGGRSTRING = 11007,
			edmiE_ALLOCAGGRADB = 11008,
			edmiE_ALLOCAGGRADBSTRING = 11009,
			edmiE_ALLOCAGGRHEADER = 11010,
			edmiE_AGGREXIST = 11011,
			edmiE_USERNAME = 11012,
			edmiE_GROUPNAME = 11013,
			edmiE_PASSWORD = 11014,
			edmiE_TOOLONGNAME = 11015,
			edmiE_UNAVAILABLE = 11016,
			edmiE_NOSERVICENAME = 11017,
			edmiE_UNKNOWNHOST = 11018,
			edmiE_COMMTIMEOUT = 11019,
			edmiE_COMMANDCOMM = 11020,
			edmiE_TOOBIGREPLY = 11021,
			edmiE_UNKNOWNREPLY = 11022,
			edmiE_COMPILERSESSIONISOPEN = 11023,
			edmiE_NOCOMPILERSESSION = 11024,
			edmiE_COMPCLOSEPAR = 11025,
			edmiE_REPTYPE = 11026,
			edmiE_SCHEMAS = 11027,
			edmiE_NOSCHEMANAME = 11028,
			edmiE_NOTWRITEOPEN = 11029,
			edmiE_FORARRAY = 11030,
			edmiE_ALLOCSESSION = 11031,
			edmiE_SIMPLEID = 11032,
			edmiE_DATACOMM = 11033,
			edmiE_ITERTABLEFULL = 11034,
			edmiE_CONDITION = 11035,
			edmiE_EDMDATATYPE = 11036,
			edmiE_ENTITYNAME = 11037,
			edmiE_NOMATCH = 11038,
			edmiE_DATEFORMAT = 11039,
			edmiE_MODELNAME = 11040,
			edmiE_TOO_LONG_FILENAME = 11041,
			edmiE_PROTECTION = 11042,
			edmiE_RESULTSIZE = 11043,
			edmiE_OPENMODE = 11044,
			edmiE_UNKNOWNREQUEST = 11045,
			edmiE_NOTCONNECTED = 11046,
			edmiE_NOTAUTORIZED = 11047,
			edmiE_TOOMANYCONNECTIONS = 11048,
			edmiE_NOTWACCESS = 11049,
			edmiE_NOTRACCESS = 11050,
			edmiE_NOMEMPART = 11051,
			edmiE_DBNAME = 11052,
			edmiE_DBISOPEN = 11053,
			edmiE_DBIDENTIFIER = 11054,
			edmiE_WRONGPASSWORD = 11055,
			edmiE_PASSWORDREQUIRED = 11056,
			edmiE_DBNOTOPEN = 11057,
			edmiE_USERSON = 11058,
			edmiE_DBEXIST = 11059,
			edmiE_TRACEFUNCTION = 11060,
			edmiE_NOUSER = 11061,
			edmiE_USERISACTIVE = 11062,
			edmiE_USEREXIST = 11063,
			edmiE_NOGROUP = 11064,
			edmiE_USERINGROUP = 11065,
			edmiE_GROUPEXIST = 11066,
			edmiE_USERNOTINGROUP = 11067,
			edmiE_GROUPISACTIVE = 11068,
			edmiE_SCHEMAEXIST = 11069,
			edmiE_NOTOWNER = 11070,
			edmiE_VERSION = 11071,
			edmiE_OPENMODELS = 11072,
			edmiE_TOOBIGCOMMAND = 11073,
			edmiE_MODELISOPEN = 11074,
			edmiE_MODELISOPENBYYOU = 11075,
			edmiE_MODELEXCLUSIVEOPEN = 11076,
			edmiE_NOSERVERCONTACT = 11077,
			edmiE_NOTINSINGLEUSER = 11078,
			edmiE_INSTANCENUMBER = 11079,
			edmiE_NOTLEGALONSESSIONMODEL = 11080,
			edmiE_MODELOFSCHEMAEXIST = 11081,
			edmiE_MODELEXIST = 11082,
			edmiE_DEMOSCHEMA = 11083,
			edmiE_FORDERIVED = 11084,
			edmiE_RULENOTINENTITY = 11085,
			edmiE_AGGRUNIQUEVIOLATION = 11086,
			edmiE_VALIDATIONOPEN = 11087,
			edmiE_EXPRESSCHEMA = 11088,
			edmiE_OPENDBFILE = 11089,
			edmiE_READDBFILE = 11090,
			edmiE_WRITEDBFILE = 11091,
			edmiE_ACCESSDBFILE = 11092,
			edmiE_NOTINSTANTIABLE = 11093,
			edmiE_MAXDEMOINSTANCES = 11094,
			edmiE_CARDINALITY = 11095,
			edmiE_REPOSITORYTYPE = 11096,
			edmiE_COMPWARNINGS = 11097,
			edmiE_COMPERRORS = 11098,
			edmiE_COMPWARNINGSERRORS = 11099,
			edmiE_ATTRIBUTEOPERATION = 11100,
			edmiE_SELECTSTRUCT = 11101,
			edmiE_ENTITYDEFATTRS = 11102,
			edmiE_ENTITYDEFATTRNAME = 11103,
			edmiE_ENTITYDEFSUPERTYPES = 11104,
			edmiE_AMBIGAGGRTYPE = 11105,
			edmiE_ALLOCINSTMEM = 11106,
			edmiE_ALLOCUSERMEM = 11107,
			edmiE_STEPREAD = 11108,
			edmiE_DBLOCATION = 11109,
			edmiE_NULLSTRING = 11110,
			edmiE_TOOMANYMODELS = 11111,
			edmiE_LICENCEEXPIRED = 11112,
			edmiE_OPENEXPFILE = 11113,
			edmiE_COMPFATAL = 11114,
			edmiE_ACCESSDAI = 11115,
			edmiE_SPINTERNAL = 11116,
			edmiE_SPESTEPFILE = 11117,
			edmiE_SPLOGFILE = 11118,
			edmiE_SPSUMFILE = 11119,
			edmiE_ACCESSMODELFILE = 11120,
			edmiE_DATABASEINUSE = 11121,
			edmiE_DELETESYSYEMMODEL = 11122,
			edmiE_ALLOCCLOSECOMPILER = 11123,
			edmiE_ALLOCCMODELMAPS = 11124,
			edmiE_NOTHEADERMODEL = 11125,
			edmiE_COMPLEXNAME = 11126,
			edmiE_COMPLEXNOTSORTED = 11127,
			edmiE_UNKNOWNCONSTITUENTS = 11128,
			edmiE_COMPLEXALREADYDEFINED = 11129,
			edmiE_NOFREEEXTENTS = 11130,
			edmiE_ILLEGALCOMPLEX = 11131,
			edmiE_TOOMANYAGGRELEMENTS = 11132,
			edmiE_INCOMPATIBLEDB = 11133,
			edmiE_ERRINDICTMODEL = 11134,
			edmiE_SYSMALLOC = 11135,
			edmiE_TOOMANYINSTANCESINMODEL = 11136,
			edmiE_QUERYDATATYPE = 11137,
			edmiE_QUERYAGGRTYPE = 11138,
			edmiE_TOOLONGENUMERATION = 11139,
			edmiE_DERIVEDFUNCTION = 11140,
			edmiE_NOSUCHDATABASE = 11141,
			edmiE_NOLICENSE = 11142,
			edmiE_LICSTEPHANDLER = 11143,
			edmiE_LICCHECKER = 11144,
			edmiE_LICEXPGV = 11145,
			edmiE_LICEXPCOMP = 11146,
			edmiE_LICHANDLE = 11147,
			edmiE_LICXPXCOMP = 11148,
			edmiE_XPXFATAL = 11149,
			edmiE_OPEN_SOURCE_FILE = 11150,
			edmiE_COMPXWARNINGS = 11151,
			edmiE_COMPXERRORS = 11152,
			edmiE_COMPXWARNINGSERRORS = 11153,
			edmiE_FATALINDICTMODEL = 11154,
			edmiE_TOOMANYOPENMODELS = 11155,
			edmiE_DATAMODELOFDICTMODELOPEN = 11156,
			edmiE_REPEXIST = 11157,
			edmiE_ARRAYDIMENSION = 11158,
			edmiE_MAPSOFSCHEMAEXIST = 11159,
			edmiE_HTMLOUTFILE = 11160,
			edmiE_INSTHAVEREFS = 11161,
			edmiE_WPROTINSTANCE = 11162,
			edmiE_NOSUCHSCHEMAMAP = 11163,
			edmiE_MAPMODELNOTOPEN = 11164,
			edmiE_SOURCEMODELNOTOPEN = 11165,
			edmiE_UNMATCHINGSOURCESCHEMAS = 11166,
			edmiE_OPERATIONONDICTMODEL = 11167,
			edmiE_MAXSTRINGLENGTH = 11168,
			edmiE_FIXEDSTRINGLENGTH = 11169,
			edmiE_MAXBINARYLENGTH = 11170,
			edmiE_FIXEDBINARYLENGTH = 11171,
			edmiE_NOMEMORYINEXPVM = 11172,
			edmiE_NULLARGADDR = 11173,
			edmiE_STEPWRITE = 11174,
			edmiE_ARGSINCALL = 11175,
			edmiE_ARGUMENTS = 11176,
			edmiE_ARGDATATYPE = 11177,
			edmiE_NOSUCHSCHEMA = 11178,
			edmiE_NOSUCHACTIVEMAP = 11179,
			edmiE_NOSUCHMAP = 11180,
			edmiE_SHORTNAMESFILE = 11181,
			edmiE_SHORTNAMESYNTAX = 11182,
			edmiE_DEFINESHORTNAMES = 11183,
			edmiE_NOHEADERMODELSPEC = 11184,
			edmiE_SYNTAXERRINPARSING = 11185,
			edmiE_NOHTMLFILEMADE = 11186,
			edmiE_VALFINISHED = 11187,
			edmiE_DIAGFILE = 11188,
			edmiE_TOOMANYATRSINUNIQUE = 11189,
			edmiE_TYPEDVALUEISREQUIRED = 11190,
			edmiE_SCHEMAMODEL = 11191,
			edmiE_NOEXTENTFORENTITY = 11192,
			edmiE_NOLICSUPERVISOR = 11193,
			edmiE_NOSTEPIDMODEL = 11194,
			edmiE_NOSTEPID = 11195,
			edmiE_NOINSTID = 11196,
			edmiE_XPXEOF = 11197,
			edmiE_TIMEFUNCTIONS = 11198,
			edmiE_DBBLOCKSIZE = 11199,
			edmiE_FORVOLATILEID = 11200,
			edmiE_FORINVERSE = 11201,
			edmiE_TOOMANYWHERERULES = 11202,
			edmiE_CYCLICDERIVE = 11203,
			edmiE_SUBTYPEAGGRTABLEFULL = 11204,
			edmiE_NOATTRQUALIFICATION = 11205,
			edmiE_NOATTRINQUALIFICATION = 11206,
			edmiE_EMPTYATTRQUALIFICATION = 11207,
			edmiE_ONSUBTYPEAGGR = 11208,
			edmiE_OPERONAGGRTYPE = 11209,
			edmiE_NODEBUGMODEL = 11210,
			edmiE_NOBREAKP = 11211,
			edmiE_NOTDECLARATION = 11212,
			edmiE_EDMDEBUGGERSTOPPED = 11213,
			edmiE_NORULESCHEMA = 11214,
			edmiE_OPERFORSYSMODEL = 11215,
			edmiE_NOSOURCEFORDEBUGGER = 11216,
			edmiE_NOP21SCHEMA = 11217,
			edmiE_DELETESYSYEMREP = 11218,
			edmiE_ALREADYINTXN = 11219,
			edmiE_NOACTIVETXN = 11220,
			edmiE_NOSUCHCONTAINER = 11221,
			edmiE_CONTAINEREXISTS = 11222,
			edmiE_NOFREECONTAINER = 11223,
			edmiE_ILLCONTAINER = 11224,
			edmiE_CONTAINERINUSE = 11225,
			edmiE_REPNOTWRITEOPEN = 11226,
			edmiE_NOSUCHREPOSITORY = 11227,
			edmiE_SREPNOTOPEN = 11228,
			edmiE_DREPNOTWRITEOPEN = 11229,
			edmiE_REPOSITORYOPEN = 11230,
			edmiE_MODELEXISTINREP = 11231,
			edmiE_MODELSINREPOSITORY = 11232,
			edmiE_REPNAMESYNTAX = 11233,
			edmiE_UDENOTVALIDATED = 11234,
			edmiE_NODBLOCATION = 11235,
			edmiE_ILLOPENREPMODE = 11236,
			edmiE_ILLPACKEDDATE = 11237,
			edmiE_ILLDATETOPACK = 11238,
			edmiE_INTERRUPT = 11239,
			edmiE_DATAMOPENNORULESCH = 11240,
			edmiE_NOTAMBIGAGGRTYP = 11241,
			edmiE_ILLINSTINTYPEDAGGRLIST = 11242,
			edmiE_ILLEDMIARG3 = 11243,
			edmiE_BOOTEXPGOPENDB = 11244,
			edmiE_BOOTEXPGCONNECT = 11245,
			edmiE_BOOTEXPGOPENSESSION = 11246,
			edmiE_BOOTEXPGCREATEREP = 11247,
			edmiE_BOOTEXPGOPENTEMP = 11248,
			edmiE_BOOTEXPGCOMPERRS = 11249,
			edmiE_CONSTBEINGEVALUATED = 11250,
			edmiE_ENTITIESFROMDIFFSCHEMATA = 11251,
			edmiE_NOTAMBIGDATATYPE = 11252,
			edmiE_TYPENOTINSELECTION = 11253,
			edmiE_AMBIGDATATYPE = 11254,
			edmiE_NOTSPACEFORALLATTRS = 11255,
			edmiE_NOINSTREFSFORMODEL = 11256,
			edmiE_CONTRADICTORYOPTIONS = 11257,
			edmiE_UNMATCHINGTARGETSCHEMAS = 11258,
			edmiE_NOMEMORYINMODELCHECKER = 11259,
			edmiE_NOMEMORYFORSUPERAGGR = 11260,
			edmiE_MAXVMMEMORYREACHED = 11261,
			edmiE_DBFORDEMOSYSTEM = 11262,
			edmiE_MODELFORDEMOSYSTEM = 11263,
			edmiE_RULESCHEMAFORDEMOSYSTEM = 11264,
			edmiE_LICCONVERTER = 11265,
			edmiE_TOOMANYMODELSFORDEMOSYSTEN = 11266,
			edmiE_DATAMOPENNOQUERYSCH = 11267,
			edmiE_NOQUERYSCHEMA = 11268,
			edmiE_QUERYSCHEMAFORDEMOSYSTEM = 11269,
			edmiE_INCOMPATIBLEMODELS = 11270,
			edmiE_AMBIGUOUSOPTIONS = 11271,
			edmiE_NOQUERY = 11272,
			edmiE_TOOMANYSOURCEMODELS = 11273,
			edmiE_NOSOURCEMODEL = 11274,
			edmiE_NOTARGETMODEL = 11275,
			edmiE_DUPLICATEDSOURCEMODELS = 11276,
			edmiE_TOOMANYSCHEMAINSTANCES = 11277,
			edmiE_SCHEMAINSTANCESSOURCEMODELS = 11278,
			edmiE_CSVM_INTERNAL = 11279,
			edmiE_CSVM_NO_WHERE = 11280,
			edmiE_CSVM_NO_MAPPING = 11281,
			edmiE_CSVM_NO_NODE = 11282,
			edmiE_CSVM_ILL_NOOF_EXPRESSIONS = 11283,
			edmiE_CSVM_SYNTAX_ERROR = 11284,
			edmiE_MODELFORVALIDATION = 11285,
			edmiE_MAX_QUERY_PARAMETERS = 11286,
			edmiE_NO_SUCH_PARAMETER = 11287,
			edmiE_NO_SUCH_FUNCTION = 11288,
			edmiE_UNRESOLVED_NAME_REF = 11289,
			edmiE_TOO_MANY_XPX_USER_PARS = 11290,
			edmiE_INSTANCE_TYPE = 11291,
			edmiE_TOO_MANY_ATTRS_IN_OPERATION = 11292,
			edmiE_ILLEGAL_OPTIONS_VALUE = 11293,
			edmiE_OPERATION_IN_TRANSACTION = 11294,
			edmiE_TOO_MANY_TRANSACTION_LEVELS = 11295,
			edmiE_NO_OPEN_TRANSACTIONS = 11296,
			edmiE_UNTYPED_EXPECTED = 11297,
			edmiE_ARG1_DATATYPE = 11298,
			edmiE_ARG2_DATATYPE = 11299,
			edmiE_ARG3_DATATYPE = 11300,
			edmiE_ARG4_DATATYPE = 11301,
			edmiE_ARG5_DATATYPE = 11302,
			edmiE_ARG6_DATATYPE = 11303,
			edmiE_ARG7_DATATYPE = 11304,
			edmiE_ARG8_DATATYPE = 11305,
			edmiE_ARG9_DATATYPE = 11306,
			edmiE_ARG10_DATATYPE = 11307,
			edmiE_ARG11_DATATYPE = 11308,
			edmiE_ARG12_DATATYPE = 11309,
			edmiE_ARG13_DATATYPE = 11310,
			edmiE_ARG14_DATATYPE = 11311,
			edmiE_ARG15_DATATYPE = 11312,
			edmiE_ARG16_DATATYPE = 11313,
			edmiE_ARG17_DATATYPE = 11314,
			edmiE_ARG18_DATATYPE = 11315,
			edmiE_ARG19_DATATYPE = 11316,
			edmiE_ARG20_DATATYPE = 11317,
			edmiE_ARG21_DATATYPE = 11318,
			edmiE_ARG22_DATATYPE = 11319,
			edmiE_ARG23_DATATYPE = 11320,
			edmiE_ARG24_DATATYPE = 11321,
			edmiE_ARG25_DATATYPE = 11322,
			edmiE_ARG26_DATATYPE = 11323,
			edmiE_ARG27_DATATYPE = 11324,
			edmiE_ARG28_DATATYPE = 11325,
			edmiE_ARG29_DATATYPE = 11326,
			edmiE_ARG30_DATATYPE = 11327,
			edmiE_ARG31_DATATYPE = 11328,
			edmiE_ARG32_DATATYPE = 11329,
			edmiE_NO_SUCH_HASH_TABLE = 11330,
			edmiE_NO_SUCH_HASHED_VALUE = 11331,
			edmiE_DEF_DEL_QSCHEMA_FOR_MODEL = 11332,
			edmiE_DEF_DEL_RSCHEMA_FOR_MODEL = 11333,
			edmiE_QUERY_IN_QSCHEMA_OR_RSCHEMA = 11334,
			edmiE_DELETE_SCHEMA_IN_VM = 11335,
			edmiE_DELETE_SCHEMA_MAP_IN_VM = 11336,
			edmiE_NO_RULE_IN_RSCHEMA = 11337,
			edmiE_NO_RULE_IN_SCHEMA = 11338,
			edmiE_NO_WHERE_RULE = 11339,
			edmiE_MODEL_OPERATION = 11340,
			edmiE_SCHEMA_CLOSED = 11341,
			edmiE_SCRATCH_INSTANCES_EXIST = 11342,
			edmiE_AGGR_BOUNDS = 11343,
			edmiE_ILL_PARENT_DATA_TYPE = 11344,
			edmiE_ONLY_FOR_ARRAY = 11345,
			edmiE_OPER_ON_INSTANCE = 11346,
			edmiE_NO_AGGR_OPERAND = 11347,
			edmiE_AGGR_OWNED_BY_INSTANCE = 11348,
			edmiE_ILL_OPER_ON_AGGR = 11349,
			edmiE_ARGS_IN_OPER = 11350,
			edmiE_UNIONAGGR_TABLE_FULL = 11351,
			edmiE_UNIONAGGR_MEMORY = 11352,
			edmiE_UNSET_ELEMENT_IN_SOURCE = 11353,
			edmiE_INST_VALUE = 11354,
			edmiE_FILE_NAME = 11355,
			edmiE_NO_XPX_EXCEPTION = 11356,
			edmiE_TOO_LONG_EXCEPTION_STRING = 11357,
			edmiE_THROW_INTERNAL = 11358,
			edmiE_NO_AGGR_OR_ILL_AGGR_OPER = 11359,
			edmiE_NULL_EXPRESSION = 11360,
			edmiE_DUPLICATED_UNION_ENTITIES = 11361,
			edmiE_MODEL_FOR_VOLATILE_INSTANCE = 11362,
			edmiE_DELETE_NO_EXISTING_INSTANCE = 11363,
			edmiE_DELETE_INSTANCE = 11364,
			edmiE_MAKE_PERSISTENT_INSTANCE = 11365,
			edmiE_LOC_VAR_CYCLIC_EXPR = 11366,
			edmiE_LOC_VAR_NOT_FOUND = 11367,
			edmiE_QUERY_VAR_NOT_FOUND = 11368,
			edmiE_ALIAS_VAR_NOT_FOUND = 11369,
			edmiE_FORMAL_PAR_NOT_FOUND = 11370,
			edmiE_CONSTANT_CALCULATION = 11371,
			edmiE_AMBIG_INSTANCE_TYPE = 11372,
			edmiE_AGGR_INITIALISATION = 11373,
			edmiE_DECODING_DATA = 11374,
			edmiE_DATA_TYPE_IN_EXPR = 11375,
			edmiE_INDEX_DATA_TYPE = 11376,
			edmiE_MISSING_AGGR_INDEX = 11377,
			edmiE_INVERSE_IS_AGGR = 11378,
			edmiE_UNSET_AGGR_ELEMENT = 11379,
			edmiE_TYPE_FOR_INDEX_OR_DOT = 11380,
			edmiE_TYPE_FOR_DOT = 11381,
			edmiE_TYPE_FOR_INDEX = 11382,
			edmiE_ILL_OPERATOR = 11383,
			edmiE_OPERAND = 11384,
			edmiE_DIVISION_BY_ZERO = 11385,
			edmiE_CASTING = 11386,
			edmiE_INDEX_LEVELS = 11387,
			edmiE_INSTANCE_TYPE_IN_MAP_CALL = 11388,
			edmiE_NUMBER_OF_ARGS_IN_CALL = 11389,
			edmiE_UNDEF_PREDEF_FUNCTION = 11390,
			edmiE_MANUAL_INST_NOT_FOUND = 11391,
			edmiE_DATA_VALUE = 11392,
			edmiE_IN_OPERATION = 11393,
			edmiE_DECODE_STATEMENTS = 11394,
			edmiE_FUNC_OR_PROC_NOT_FOUND = 11395,
			edmiE_DATA_TYPE_IN_ARG = 11396,
			edmiE_ILL_FUNC_FOR_SCHEMA = 11397,
			edmiE_ILL_RET_VALUE_TYPE = 11398,
			edmiE_ALREADY_CONNECTED = 11399,
			edmiE_USER_OWNS = 11400,
			edmiE_GROUP_OWNS = 11401,
			edmiE_CORRUPTED_EDM_HOME = 11402,
			edmiE_RESULT_NAN = 11403,
			edmiECECABSTRACTNOSUBTYPES = 11404,
			edmiECECALREADYCREATED = 11405,
			edmiECECUSEDASSUPERTYPE = 11406,
			edmiECECSUPERTYPEEXPRESSION = 11407,
			edmiECECNODENOTINTREE = 11408,
			edmiECECENTITYNOTFOUND = 11409,
			edmiECECSETISEMPTY = 11410,
			edmiECECNAMESEQUENCE = 11411,
			edmiECECDAIATTRTYPE = 11412,
			edmiECECCOMBLIMITEXCEEDED = 11413,
			edmiE_QUERY_SORCE_AGGR = 11414,
			edmiE_WRITE_IN_PAR = 11415,
			edmiE_NARGS_MATCH = 11416,
			edmiE_NO_DLL = 11417,
			edmiE_NO_EXTERNAL_FUNC = 11418,
			edmiE_NOSUCHPATH = 11419,
			edmiE_LOGICAL_EXPR = 11420,
			edmiE_MISSING_CONSTRUCTOR = 11421,
			edmiE_DUPLICATED_CONSTRUCTOR = 11422,
			edmiE_REP_OPEN_BY_YOU = 11423,
			edmiE_CLOSE_ACTIVE_REP = 11424,
			edmiE_UNSET_MANDATORY_ATTR = 11425,
			edmiE_FORCE_DISCONNECT = 11426,
			edmiE_WRITE_FILE = 11427,
			edmiE_TRACE_ACTIVE = 11428,
			edmiE_ILL_PRINT_FORMAT = 11429,
			edmiE_TRNX_WHEN_MAP_IN_SCHEMA = 11430,
			edmiE_NO_LICENSE = 11431,
			edmiE_NESTED_VALIDATION = 11432,
			edmiE_NOT_FOR_MULTIUSER = 11433,
			edmiE_NO_SOURCE_OF_SCHEMA = 11434,
			edmiE_SCHEMA_IN_USE_BY_VM = 11435,
			edmiE_DELETE_QUERY_SCHEMA = 11436,
			edmiE_DELETE_RULE_SCHEMA = 11437,
			edmiE_TOO_MANY_VM_THREADS = 11438,
			edmiE_STOPPED = 11439,
			edmiE_NO_CLIENT = 11440,
			edmiE_CLIENT_NAME = 11441,
			edmiE_NOT_UNAVAILABLE = 11442,
			edmiE_NOT_CREATE_PERMISSION = 11443,
			edmiE_NOT_PROTECTED_VALUE = 11444,
			edmiE_PERMISSION_DENIED = 11445,
			edmiE_ACCESS_CODE = 11446,
			edmiE_INST_TYPE = 11447,
			edmiE_NO_USER_GROUP = 11448,
			edmiE_INST_MUST_HAVE_OWNER = 11449,
			edmiE_NOT_DELETE_PERMISSION = 11450,
			edmiE_NOT_EXECUTE_PERMISSION = 11451,
			edmiE_NOT_EX_SCHEMA_DELETEPERMISSION = 11452,
			edmiE_NO_SUCH_ARCHIVED_MODEL = 11453,
			edmiE_ARCHIVED_MODEL_EXISTS = 11454,
			edmiE_NOT_ADMINISTRATOR = 11455,
			edmiE_NO_EXTENDED_ACCESS_CHECK = 11456,
			edmiE_ARCH_MODELS_OF_SCHEMA_EXISTS = 11457,
			edmiE_NO_CONFIG_VARIABLE = 11458,
			edmiE_NO_MEMORY = 11459,
			edmiE_NO_RETURN_STMT = 11460,
			edmiE_MODEL_OPEN_BY_ANOTHER = 11461,
			edmiE_UNAVAIL_MESS = 11462,
			edmiE_COMM_PROTOCOL = 11463,
			edmiE_NO_WRITE_TRNX = 11464,
			edmiE_ARG1 = 11465,
			edmiE_ARG2 = 11466,
			edmiE_ARG3 = 11467,
			edmiE_ARG4 = 11468,
			edmiE_ARG5 = 11469,
			edmiE_ARG6 = 11470,
			edmiE_ARG7 = 11471,
			edmiE_ARG8 = 11472,
			edmiE_ARG9 = 11473,
			edmiE_ARG10 = 11474,
			edmiE_ARG11 = 11475,
			edmiE_ARG12 = 11476,
			edmiE_ARG13 = 11477,
			edmiE_ARG14 = 11478,
			edmiE_ARG15 = 11479,
			edmiE_ARG16 = 11480,
			edmiE_ARG17 = 11481,
			edmiE_ARG18 = 11482,
			edmiE_ARG19 = 11483,
			edmiE_ARG20 = 11484,
			edmiE_NO_SUCH_SERV_CONTEXT = 11485,
			edmiE_SERV_CONTEXT_EXISTS = 11486,
			edmiE_SERV_CONTEXT_NAME = 11487,
			edmiE_ILL_SERV_CONTEXT = 11488,
			edmiE_NO_DEFINED_TYPE = 11489,
			edmiE_TYPE_MUST_BE_SCOPED = 11490,
			edmiE_DB_MAX_MODELS = 11491,
			edmiE_MODEL_IN_REP_WRITE_OPEN = 11492,
			edmiE_NOT_OPEN_FOR_ERW = 11493,
			edmiE_CONNECT_FUNCTION = 11494,
			edmiE_GZIP_ERROR = 11495,
			edmiE_UNGZIP_ERROR = 11496,
			edmiE_ZIPTRADEOFF = 11497,
			edmiE_NO_SCHEMA_TYPE = 11498,
			edmiE_NO_QUERY_RESULT = 11499,
			edmiE_TOO_MANY_COLUMNS = 11500,
			edmiE_NO_QUERY_ROW = 11501,
			edmiE_NO_QUERY_COLUMN = 11502,
			edmiE_NO_XML_FILE = 11503,
			edmiE_NOT_MATCING_UNDERL_SCHEMA = 11504,
			edmiE_NO_TEMP_FILE = 11505,
			edmiE_NO_METHOD = 11506,
			edmiE_VOL_INST_REMOTE = 11507,
			edmiE_NO_DATA = 11508,
			edmiE_NO_XML_STRING = 11509,
			edmiE_MALLOC = 11510,
			edmiE_SERVER_SCHEDULER_TIME_OUT = 11511,
			edmiE_NO_XML_SOURCE = 11512,
			edmiE_NO_DATA_SOURCE = 11513,
			edmiE_NO_HMOD_REP = 11514,
			edmiE_EOF = 11515,
			edmiE_TOO_LONG_LINE = 11516,
			edmiE_TOO_LARGE_DATA_SET = 11517,
			edmiE_NO_RESULT_FILE = 11518,
			edmiE_NO_RESULT_STRING = 11519,
			edmiE_ORDER_BY_ATTR = 11520,
			edmiE_ORDER_BY_DATATYPE = 11521,
			edmiE_QUERY_DATA_TYPES = 11522,
			edmiE_FORMAT_RESULT_TYPE = 11523,
			edmiE_TEMP_FILE = 11524,
			edmiE_FILE_MAPPING_ARG = 11525,
			edmiE_MODEL_VERSION_EXISTS = 11526,
			edmiE_NO_MODEL_VERSION = 11527,
			edmiE_MODEL_VERSION_NAME = 11528,
			edmiE_NO_METHOD_TYPE = 11529,
			edmiE_METHOD_NAME = 11530,
			edmiE_FOR_QEX_METHOD = 11531,
			edmiE_METHOD_EXIST = 11532,
			edmiE_WRITE_TRNX_TIMEOUT = 11533,
			edmiE_ARG1_ARG2 = 11534,
			edmiE_INST_IN_LOCK_CONTAINER = 11535,
			edmiE_NO_ENTITY_EXTENT = 11536,
			edmiE_ARG3_ARG4 = 11537,
			edmiE_ARG2_ARG3 = 11538,
			edmiE_ARG4_ARG5 = 11539,
			edmiE_CONTAINER_CHECKEDOUT = 11540,
			edmiE_CONTAINER_NOT_CHECKEDOUT = 11541,
			edmiE_FACILITY_NOT_CONFIGURED = 11542,
			edmiE_SRV_TRACE_ALREADY_ON = 11543,
			edmiE_SRV_TRACE_IS_OFF = 11544,
			edmiE_SRV_TRACE_FILE = 11545,
			edmiE_TOO_LARGE_MEM_STRING = 11546,
			edmiE_NO_SERV_EVENTS = 11547,
			edmiE_NOT_TERM_CLIENT = 11548,
			edmiE_NOT_TERM_ALL_CLIENTS = 11549,
			edmiE_USER_DEFF_ERRCODE = 11550,
			edmiE_NO_USER_DEF_ERR_CODE = 11551,
			edmiE_USER_DEF_ERR_EXISTS = 11552,
			edmiE_ASYNC_NOT_AVAILABLE = 11553,
			edmiE_AMBIG_OPTIONS_ARGS = 11554,
			edmiE_SORT_DATATYPE = 11555,
			edmiE_AGGR_FUNCTION = 11556,
			edmiEREPNOTREADOPEN = 11557,
			edmiE_ASYNC_CALL_IN_LOCAL_SYS = 11558,
			edmiE_TOO_MANY_OPEN_REPS = 11559,
			edmiE_NO_RUNNING_APPSERVER = 11560,
			edmiE_NO_APPSERVER = 11561,
			edmiE_TOO_MANY_REMOTE_USER_ARGS = 11562,
			edmiE_SOURCE_CONTAINER = 11563,
			edmiE_TARGET_CONTAINER = 11564,
			edmiE_NO_PARAMETER = 11565,
			edmiE_SOURCE_NOTWRITEOPEN = 11566,
			edmiE_SORCE_NO_WRITE_TRNX = 11567,
			edmiE_LOGGING_OPTIONS = 11568,
			edmiE_NO_LOGFILE = 11569,
			edmiENOSUCHMODEL = 11570,
			edmiE_ALREADY_IN_CONTAINER = 11571,
			edmiE_ROLES_ARGUMENT = 11572,
			edmiE_NOT_ALL_APPSERVS_FINISHED = 11573,
			edmiE_HEADER_MODEL = 11574,
			edmiE_DEEP_COPY_ATTR_DATA_TYPE = 11575,
			edmiE_DEEP_COPY_ENTITY_DATA_TYPE = 11576,
			edmiE_EDM_TABLE_FULL = 11577,
			edmiE_QUERY_TABLE_FULL = 11578,
			edmiE_QUERY_RESULT_TYPE = 11579,
			edmiE_NO_QUERY_RESULT_ROW = 11580,
			edmiE_NO_QUERY_RESULT_COLUMN = 11581,
			edmiE_NOT_OPEN_MODEL_PERMISSION = 11582,
			edmiE_TOO_LONG_FORMAT_STRING = 11583,
			edmiE_PRINTF_BUFFER = 11584,
			edmiE_NO_XML_PARAMETERS = 11585,
			edmiE_ACTUAL_FORMAL_ARGS = 11586,
			edmiE_INTERNAL_BUFFER_FULL = 11587,
			edmiE_INST_IN_CONTAINER = 11588,
			edmiE_INS_NOT_IN_CONTAINER = 11589,
			edmiE_TOO_LONG_TYPE_PATH = 11590,
			edmiE_NO_XML_PARAMETER_FILE = 11591,
			edmiE_DATA_TO_VALIDATE = 11592,
			edmiE_BACKUP_CONTROL_INFO = 11593,
			edmiE_BACKUP_VERSION = 11594,
			edmiE_DATE_EXPIRED = 11595,
			edmiE_INTERVAL_STRING = 11596,
			edmiE_DATE_TIME_STRING = 11597,
			edmiE_BACKUP_NOT_STARTED = 11598,
			edmiE_BACUP_ACTIVE = 11599,
			edmiE_NO_SUCH_BACKUP = 11600,
			edmiE_BACKUP_EXSISTS = 11601,
			edmiE_DB_TO_DELETE_PASSW = 11602,
			edmiE_TOO_MANY_XPX_INST_TABLES = 11603,
			edmiE_NO_XPX_INST_TABLE = 11604,
			edmiE_RESTORING_BACKUP = 11605,
			edmiE_ILL_ENUMERATION = 11606,
			edmiE_NO_MAC_ADDRESS = 11607,
			edmiE_UUID_LOCAL_ONLY = 11608,
			edmiE_COMM_MESSAGE_EXCEEDED = 11609,
			edmiE_TRNX_EXISTS = 11610,
			edmiE_NO_TRNX = 11611,
			edmiE_TRNX_OPEN = 11612,
			edmiE_INST_LOCKED_BY_TRNX = 11613,
			edmiE_NO_ENTRY = 11614,
			edmiE_CLIENT_START_TIMEOUT = 11615,
			edmiE_FUNC_LEGAL_IN_CALLABLE_MAP = 11616,
			edmiE_TARGET_ALREADY_DEFINED = 11617,
			edmiE_NOT_CALLABLE_MAP = 11618,
			edmiE_MAP_RECURSION = 11619,
			edmiE_METHOD_DOMAIN_ID = 11620,
			edmiE_TOO_MANY_METHOD_ARGS = 11621,
			edmiE_NOT_ECPLICIT_ATTR = 11622,
			edmiE_ATTR_HASH_DATATYPE = 11623,
			edmiE_ATTR_HASH_ALREADY_DEFINED = 11624,
			edmiE_NO_ATTR_HASH = 11625,
			edmiE_REDEFINES_EXISTING_ATTR_HASH = 11626,
			edmiE_SERV_CLIENT_VERSIONS = 11627,
			edmiE_PROB_SERV_CLIENT_VERSIONS = 11628,
			edmiE_TOO_MANY_ATTR_HASH_TABLES = 11629,
			edmiE_APPSERV_NO_MEMORY = 11630,
			edmiE_ATTR_HASH_STRING_LENGTH = 11631,
			edmiE_ATTR_HASH_UNIQUE_STRING = 11632,
			edmiE_NOT_IN_WRITE_TRANSACTION = 11633,
			edmiE_MODEL_INST_HASH_TABLE_EXISTS = 11634,
			edmiE_NO_MAPPED_FILE = 11635,
			edmiE_FOR_SERVER = 11636,
			edmiE_DB_REPAIR = 11637,
			edmiE_LIC_NOT_FOR_MACHINE = 11638,
			edmiE_LIC_VALID_FOR_OLDER_VERSION = 11639,
			edmiE_NO_LARGE_OBJECT = 11640,
			edmiE_SOURCE_ARG = 11641,
			edmiE_TARGET_ARG = 11642,
			edmiE_OFFSET = 11643,
			edmiE_TOO_LARGE_BLOB = 11644,
			edmiE_AGGR_DATA_TYPE = 11645,
			edmiELICDEBUGGER = 11646,
			edmiE_ILL_OPER_ON_MODEL_WITH_FILE = 11647,
			edmiE_NO_MORE_DATA = 11648,
			edmiE_DUPLICATED_ARG_NAMES = 11649,
			edmiE_OPER_ON_VOLATILE_AGGR = 11650,
			edmiE_SDAI_USER = 11651,
			edmiE_ASSIGNMENT_COMPATIBILITY = 11652,
			edmiE_ONLY_INITIAL_SCHEMATA = 11653,
			edmiE_LICENSED_PROCESSES_EXCEEDED = 11654,
			edmiE_TOO_MANY_APPSERVERS = 11655,
			edmiE_NAMED_USERS_IN_DB = 11656,
			edmiE_UNLICENSED_SCHEMA_IN_DB = 11657,
			edmiE_DEFINING_UNLICENSED_SCHEMA = 11658,
			edmiE_STRING_LITERAL_SYNTAX = 11659,
			edmiE_LIC_QUERY_ENGINE = 11660,
			edmiE_NOT_OWNER_OF_DICT_MODEL = 11661,
			edmiE_DATA_TYPE_FOR_XML = 11662,
			edmiE_MODEL_IN_USE_BY_VM = 11663,
			edmiE_INST_RECORDING_IS_ACTIVE = 11664,
			edmiE_DECRYPTION_KEY = 11665,
			edmiE_DUPLICATED_LOGICAL_FILE_NAME = 11666,
			edmiE_TOO_MANY_SCHEMA_FILE_MAPPINGS = 11667,
			edmiE_CLIENT_SEMAPHORE_TIME_OUT = 11668,
			edmiE_MODEL_VERSION_NAME_EXISTS = 11669,
			edmiE_SPF_FILE_AND_BLOB = 11670,
			edmiE_NO_INST_RECORDING_DEFINED = 11671,
			edmiE_NO_STEP_FILE_PACKAGE = 11672,
			edmiE_NOT_LOCAL_SETTING = 11673,
			edmiE_SERV_FILE_SYNCRONIZE_TIMOUT = 11674,
			edmiE_SERV_FILE_HASH_TABLE_FULL = 11675,
			edmiE_TRNX_FILE_FULL = 11676,
			edmiE_MESS_CONTENT = 11677,
			edmiE_WSDL_SERVER_ADDRESS_NEEDED = 11678,
			edmiE_REF_TO_UNDEFINED_CONSTANT = 11679,
			edmiE_DECODING_FROM_CLAUSE = 11680,
			edmiE_DECODING_MULTI_MODEL_AGGR = 11681,
			edmiE_DECODING_SINGLE_MODEL_AGGR = 11682,
			edmiE_CRYPT_KEY_LENGTH = 11683,
			edmiE_CONTAINER_TYPE_IN_MODEL = 11684,
			edmiE_IN_REMOTE_EXECUTE_QUERY = 11685,
			edmiE_ARCH_MODEL_VERSIONS = 11686,
			edmiE_ARCH_MODEL_EDM_FILES = 11687,
			edmiE_ARCH_MODEL_CONT_CHECKED_OUT = 11688,
			edmiE_MODEL_VERS_CONT_CHECKED_OUT = 11689,
			edmiE_IDENTIFIER_SYNTAX = 11690,
			edmiE_TOO_LARGE_STEPID = 11691,
			edmiE_DB_FILE_BLOCK_SIZE = 11692,
			edmiE_NO_EDM_FILE = 11693,
			edmiE_AMBIG_WHERE_RULE = 11694,
			edmiE_FOR_REMOTE_CLIENTS = 11695,
			edmiE_NOT_TYPLESS_INST = 11696,
			edmiE_NO_HASHTABLE_AVAILABLE = 11697,
			edmiE_VALUE_ALREADY_HASHED = 11698,
			edmiE_NO_HASHTABLE_ENTRY = 11699,
			edmiE_FILE_ALREADY_RESERVED = 11700,
			edmiE_NO_INSTREFS_FOR_INSTANCE = 11701,
			edmiE_ILL_ARG_1_AND_3 = 11702,
			edmiE_ILL_OPER_WHEN_ACTIVE_BACKUP = 11703,
			edmiE_DIRECTORY_PATH = 11704,
			edmiE_NO_BACKUP = 11705,
			edmiE_RESULT_FILE_STRING = 11706,
			edmiE_CLOSE_VM_OPEN_MODEL = 11707,
			edmiE_NOT_EMPTY_MODEL = 11708,
			edmiE_ILL_ATTR_HASH_ID = 11709,
			edmiE_GRACEFULLY_CLOSED = 11710,
			edmiE_CLIENT_AND_APPSRV_IN_SAME_MACH = 11711,
			edmiE_SOAP_INPUT_SYNTAX_ERROR = 11712,
			edmiE_CYCLIC_INSTANCE_REFERENCE = 11713,
			edmiE_ILLEGAL_WEBSERVICE_METHOD_TYPE = 11714,
			edmiE_ILLEGAL_CHAR_IN_BASE64BINARY = 11715,
			edmiE_ERROR_IN_DUMPED_DATA = 11716,
			edmiE_SPACE_IN_FILE_NAME = 11717,
			edmiE_MAPPED_FILE_ALREADY_EXSISTS = 11718,
			edmiE_SERVER_CLIENT_PATH = 11719,
			edmiE_TOO_BIG_FILE = 11720,
			edmiE_VMEM_LOGGING_ACTIVE = 11721,
			edmiE_STARTING_VMEM_LOGGING = 11722,
			edmiE_VMEM_LOGGING_PASSIVE = 11723,
			edmiE_TOO_OLD_DATABASE = 11724,
			edmiE_NOT_LOCAL_HOST = 11725,
			edmiE_FORMAT_STRING = 11726,
			edmiE_FOR_DOT_OR_INDEX = 11727,
			edmiE_TOO_FEW_ARGS_IN_FUNC_CALL = 11728,
			edmiE_VM_NOT_RESERVED = 11729,
			edmiE_PROTECTED_SCHEMA = 11730,
			edmiE_SYS_QUERY_EXISTS = 11731,
			edmiE_SYS_QUERIES_IN_USE = 11732,
			edmiE_END_OF_STEP_FILE = 11733,
			edmiE_ANOTHER_TRANSACTION_IS_STARTED = 11734,
			edmiE_FULL_CACHE = 11735,
			edmiE_NO_SUCH_ACTION = 11736,
			edmiE_UNABLED_FUNCTIONALITY = 11737,
			edmiE_LOCAL_COMMUNICATION = 11738,
			edmiE_MODEL_IS_BLOCKED = 11739,
			edmiE_TOO_MANY_REPOSITORIES = 11740,
			edmiE_UNKNOWN_EXPR_TYPE = 11741,
			edmiE_IN_WRITE_TRANSACTION = 11742,
			edmiE_NO_VIEW_ENTITY = 11743,
			edmiE_NO_VIEW_ENTITY_ATTR = 11744,
			edmiE_DEBUG_METHOD = 11745,
			edmiE_NO_SUCH_APPSERVER = 11746,
			edmiE_MAX_DEBUG_WAIT_TIME = 11747,
			edmiE_NO_DEBUG_CLIENT = 11748,
			edmiE_APPSERV_SPEC = 11749,
			edmiE_SOURCE_MODELS_SPEC = 11750,
			edmiE_SEMAPHORE_TIMEOUT = 11751,
			edmiE_SEMAPHORE_ERROR = 11752,
			edmiE_SORT_ATTR_VALS_OPTIONS = 11753,
			edmiE_NO_MY_ATTRIBUTES = 11754,
			edmiE_MODEL_INDEX = 11755,
			edmiE_OPEN_MODEL_IS_CLOSED = 11756,
			edmiE_HTTP_REPLY_BUFFER_FULL = 11757,
			edmiE_EMPTY_HTTP_HEADER = 11758,
			edmiE_TOO_LARGE_HTTP_DATA_MESS = 11759,
			edmiE_ILL_HTTP_DATA_MESS = 11760,
			edmiE_NO_HTTP_ID_FOUND = 11761,
			edmiE_NO_DERIVE_EXPR = 11762,
			edmiE_NO_ALGO_HEAD = 11763,
			edmiE_TOO_MANY_SUBTYPE_AGGR_ENTITIES = 11764,
			edmiE_SELECT_DEFINED_TYPE = 11765,
			edmiE_CREATE_NESTED_AGGR = 11766,
			edmiE_OPER_IN_FIND_INSTS_FUNCS = 11767,
			edmiE_AGGR_LEVELS_IN_OPER = 11768,
			edmiE_ARGN_DATATYPE = 11769,
			edmiE_FORMAT_FORMAT = 11770,
			edmiE_QUERY_SOURCE_AGGR = 11771,
			edmiE_LOG_EXPR_TYPE = 11772,
			edmiE_NODE_TYPE = 11773,
			edmiE_NO_REF_SPEC = 11774,
			edmiE_HASHT_DATA_TYPE = 11775,
			edmiE_TYPING_LEVELS = 11776,
			edmiE_TYPING_VALUE = 11777,
			edmiE_VM_STACK = 11778,
			edmiE_XML_DESCR_INDEX = 11779,
			edmiE_DERIVE_DATA_TYPE = 11780,
			edmiE_XPX_SPRJ_PRJF_SYNTAX = 11781,
			edmiE_XPX_SPRJ_OPEN_SOURCE_FILE = 11782,
			edmiE_XPX_SPRJ_INCLUDE_SYNTAX = 11783,
			edmiE_STRING_ENCODING = 11784,
			edmiE_UNSUPPORTED_CHAR_ENCODING = 11785,
			edmiE_CHAR_CONVERSION = 11786,
			edmiE_ILL_CHAR_ENCODING = 11787,
			edmiE_XPX_SPRJ_PRJP_SYNTAX = 11788,
			edmiE_XPX_SPRJ_DUPLICATED_PATH = 11789,
			edmiE_NO_XPX_SPRJ_FOUND = 11790,
			edmiE_ILL_APPSERV_OPERATION = 11791,
			edmiE_ILLEGAL_DOMAIN = 11792,
			edmiE_NO_DATATYPE_DOMAIN = 11793,
			edmiE_DATATYPE_VALUE = 11794,
			edmiE_CONFLICT_DOMAIN_DATATYPE = 11795,
			edmiE_NO_TABLE_INSTANCE_EXTENTS = 11796,
			edmiE_SCHEMAS_WITHOUT_SOURCE = 11797,
			edmiE_NO_TABLE_INSTANCE = 11798,
			edmiE_NO_TABLE_ROW = 11799,
			edmiE_NO_TABLE_COLUMN = 11800,
			edmiE_TABLE_COLUMN_NAME = 11801,
			edmiE_DUPLICATED_TABLE_COLUMN_NAME = 11802,
			edmiE_TABLE_NAME = 11803,
			edmiE_QUERY_RESULT_FOR_TABLE = 11804,
			edmiE_QUERY_OPTIONS_FOR_TABLE = 11805,
			edmiE_DUMP_DATA_EXISTS = 11806,
			edmiE_NO_SUCH_PROPERTY = 11807,
			edmiE_NOT_WRITABLE_PROPERTY = 11808,
			edmiE_STEP_TABLE_INSTANCE = 11809,
			edmiE_TOO_MANY_INERSE_OR_DERIVE_ATTRS = 11810,
			edmiE_NO_INSTANCE_HASH_TABLE = 11811,
			edmiE_TOO_MANY_INSTANCE_HASHTABLES = 11812,
			edmiE_INSTANCE_HASH_TABLE_TYPE = 11813,
			edmiE_VM_CONFIG_VARIABLE_NAME = 11814,
			edmiE_VM_CONFIG_VARIABLE_VALUE = 11815,
			edmiE_ILL_INST_HASH_TABLE_QUALIFIER = 11816,
			edmiE_NO_SUCH_INST_HASH_TABLE_ELEMENT = 11817,
			edmiE_ILL_NUMBER_OF_ATTRIBUTES = 11818,
			edmiE_RENAME_SYS_REPS = 11819,
			edmiE_CONFLICTING_STRING_ENCODING = 11820,
			edmiE_INCOMPATIBLE_DATA_TYPES = 11821,
			edmiE_CHAR_IN_STRING = 11822,
			edmiE_AGGR_DATATYPE = 11823,
			edmiE_MISMATCHING_STRING_ENCODING = 11824,
			edmiE_STRING_CONVERSION_SPECS = 11825,
			edmiE_CHAR_IN_STRING_ENCODING = 11826,
			edmiE_NOT_AGGR_OR_ILL_NUMBER_OF_ARGS = 11827,
			edmiE_TOO_MANY_ENTITIES_IN_SCHEMA = 11828,
			edmiE_P26_ERROR = 11829,
			edmiE_READF = 11830,
			edmiE_WRITEF = 11831,
			edmiE_NO_COLLECTION = 11832,
			edmiE_PERS_MODEL_INST_HASH_TABLE_EXISTS = 11833,
			edmiE_VERSION_STRING = 11834,
			edmiE_NO_GLOBAL_DEFS = 11835,
			edmiE_NO_LOCAL_DEFS = 11836,
			edmiE_UNDEF_EXPR_ASSIGN_IDENT = 11837,
			edmiE_ARRAY_DECL_NOT_SUPPORTED = 11838,
			edmiE_DOUBLE_DEF_VARIABLE_NAME = 11839,
			edmiE_NO_SUCH_TEMP_VARIABLE = 11840,
			edmiE_TOO_LARGE_MODEL_SIZE = 11841,
			edmiE_NO_ENTITY = 11842,
			edmiE_ATTR_NOT_IN_ATTR_HASH_ENTITIES = 11843,
			edmiE_TOO_MANY_ENTITIES = 11844,
			edmiE_FOR_REDECLARED_ATTR = 11845,
			edmiE_CREATE_GROUP_PERMISSION = 11846,
			edmiE_DUPLICATED_ENITIES = 11847,
			edmiE_NO_ATTR_HASH_PROPERTIES = 11848,
			edmiE_FILTER = 11849,
			edmiE_AMBIGUOUS_ATTR_HASH = 11850,
			edmiE_INSTANCE_HASH_TABLE_INSTANCE_EXISTS = 11851,
			edmiE_INSTANCE_HASH_TABLE_ASSOIATED_VALUE_EXISTS = 11852,
			edmiE_NO_INSTANCE_HASH_TABLE_ELEMENT = 11853,
			edmiE_NO_ASSOCIATED_VALUE = 11854,
			edmiE_NO_COMPILED_EXPRESSION = 11855,
			edmiE_NO_LONG_STRING = 11856,
			edmiE_MORE_MODELS_IN_TRNX = 11857,
			edmiE_NOT_APPSERVER = 11858,
			edmiE_FUNCTION_CODE = 11859,
			edmiE_OPERATION = 11860,
			edmiE_LOGGING_IS_ACTIVE = 11861,
			edmiE_LOGGING_IS_PASSIVE = 11862,
			edmiE_NOT_LOGGING_FILE = 11863,
			edmiE_LOCAL_CONTEXT = 11864,
			edmiE_ARG2_ARG3_COMBINATION = 11865,
			edmiE_ARG3_ARG4_COMBINATION = 11866,
			edmiE_HEADER_MODEL_EXISTS = 11867,
			edmiE_FILE_EXTENSION = 11868,
			edmiE_SERVER_TMP_DIR = 11869,
			edmiE_NO_SUCH_PROT_DATA = 11870,
			edmiE_PROT_DATA_ALREADY_DEFINED = 11871,
			edmiE_FALSE_CREATE_CONDITION = 11872,
			edmiE_FALSE_MY_CREATE_CONDITION = 11873,
			edmiE_FALSE_WRITE_CONDITION = 11874,
			edmiE_FALSE_MY_WRITE_CONDITION = 11875,
			edmiE_FALSE_ATTR_CONDITION = 11876,
			edmiE_FALSE_MY_ATTR_CONDITION = 11877,
			edmiE_ATTR_OPERATION = 11878,
			edmiE_EXCLUDED_ATTRIBUTE = 11879,
			edmiE_TOO_LONG_CONDITION = 11880,
			edmiE_FALSE_DELETE_CONDITION = 11881,
			edmiE_FALSE_MY_DELETE_CONDITION = 11882,
			edmiE_FALSE_READ_CONDITION = 11883,
			edmiE_FALSE_MY_READ_CONDITION = 11884,
			edmiE_FALSE_SELECT_CONDITION = 11885,
			edmiE_FALSE_MY_AGGR_OPERATION_CONDITION = 11886,
			edmiE_INCOMPATIBLE_AGGR_TYPES = 11887,
			edmiE_IN_MODEL_COMPARISON = 11888,
			edmiE_HDF5_ERROR = 11889,
			edmiE_NOT_COMPARISON_MODIFIED_SCHEMA = 11890,
			edmiE_IS_COMPARISON_MODIFIED_SCHEMA = 11891,
			edmiE_VOLATILE_TABLE_FROM_QUERY = 11892,
			edmiE_FATAL_ERROR_WHEN_DUMPING = 11893,
			edmiE_PARENT_AGGR = 11894,
			edmiE_PROTECTED_AGGR = 11895,
			edmiE_UTF8_ENCODING = 11896,
			edmiE_UTF8_FILE_NAMES_IN_OPERATION = 11897,
			edmiE_UTF8_FILE_NAMES_IN_SERVER_CALLS = 11898,
			edmiE_XML_SYNTAX = 11899,
			edmiE_NO_EXP_SCHEMA_NAME = 11900,
			edmiE_EXISTING_HEADER_MODEL = 11901,
			edmiE_MODEL_SCHEMA_CONFLICTS = 11902,
			edmiE_FILE_BLOCK_SIZE_CONFLICT = 11903,
			edmiE_DISCONNECT_FROM_SERVER = 11904,
			edmiE_DISCONNECTING_ERROR = 11905,
			edmiE_INST_IN_WRONG_MODEL = 11906,
			edmiE_TOO_MANY_EDMVM_TEMP_FILES = 11907,
			edmiE_NO_EDMVM_TEMP_FILE = 11908,
			edmiE_TRNX_SECURITY = 11909,
			edmiE_TOO_MANY_SWAP_FILE_VSERSIONS = 11910,
			edmiE_DUPLICATED_SWAP_FILE_VERSION = 11911,
			edmiE_OPEN_OSFHANDLE = 11912,
			/// <summary>
			/// XML-layer codes start at 13000, which is shared by the marker
			/// edmiE_XML_FIRST_XML_ERROR and edmiE_XML_NO_ERROR.
			/// </summary>
			edmiE_XML_FIRST_XML_ERROR = 13000,
			edmiE_XML_NO_ERROR = 13000,
			edmiE_XML_XPATH_NO_MATCH = 13001,
			edmiE_XML_NO_CONF_ID = 13002,
			edmiE_XML_DUPL_CONF_ID = 13003,
			edmiE_XML_NO_MEMORY = 13004,
			edmiE_XML_MS_BUF_OWERFLOW = 13005,
			edmiE_XML_SCRATCH_BUF_OWERFLOW = 13006,
			edmiE_XML_XPATH_EVAL_ERROR = 13007,
			edmiE_XML_DOCUMENT_ERROR = 13008,
			edmiE_XML_NO_CONFIGURATION = 13009,
			edmiE_XML_NO_MODEL_OR_INSTANCE = 13010,
			edmiE_XML_LIBXML_ERROR = 13011,
			edmiE_XML_NOT_CONFIG_XML = 13012,
			edmiE_XML_NO_SCHEMA = 13013,
			edmiE_XML_OBJECT_MEMORY_ERROR = 13014,
			edmiE_XML_CONF_ID_EXISTS = 13015,
			edmiE_XML_INTERNAL_XML_GENERATOR_ERROR = 13016,
			edmiE_XML_ILLEGAL_CONF_OPTION = 13017,
			edmiE_XML_ILLEGAL_CONF_SYNTAX = 13018,
			edmiE_XML_NOT_IMPLEMENTED_YET = 13019,
			edmiE_XML_NO_XML_DOCUMENT = 13020,
			edmiE_XML_NO_VALID_XML_DOCUMENT = 13021,
			edmiE_XML_INTERNAL_XML_PARSER_ERROR = 13022,
			edmiE_XML_PARSE_ERROR = 13023,
			edmiE_XML_CONF_DOES_NOT_EXIST = 13024,
			edmiE_XML_NO_INSTANCES = 13025,
			edmiE_XML_ILLEGAL_CONF_ELEMENT = 13026,
			edmiE_XML_NOT_APPLICABLE = 13027,
			edmiE_XML_NOT_SEQUENTIAL = 13028,
			edmiE_XML_CONF_NOT_FOUND = 13029,
			edmiE_XML_NO_XML_PARAMETER = 13030,
			edmiE_XML_NO_MORE_NODES = 13031,
			edmiE_XML_WRITER_ERROR = 13032,
			edmiE_XML_WRITE_ERROR = 13033,
			edmiE_XML_ENCODING_UNSUPPORTED = 13034,
			edmiE_XML_NO_UOS = 13035,
			edmiE_XML_REGEXP_COMPILE_ERROR = 13036,
			edmiE_XML_NO_CONFIGURATION_NAME = 13037,
			edmiE_XML_DATA_CONV_ERROR = 13038,
			/// <summary>
			/// Binding codes, bounded by SOLTADEX_FIRST_ERROR_CODE 19001 and
			/// SOLTADEX_LAST_ERROR_CODE 19100; a code thrown as int in that band can be cast here
			/// to look up a name.
			/// </summary>
			SOLTADEX_FIRST_ERROR_CODE = 19001,
			SOLTADEX_OUTSIDE_BOUNDS = 19001,
			SOLTADEX_IS_NULL = 19002,
			SOLTADEX_ERR_INTERNAL_ERROR = 19003,
			/// <summary>
			/// Alias of SOLTADEX_ERR_INTERNAL_ERROR with value 19003.
			/// </summary>
			EDMI_E_INTERNAL_CLASS = SOLTADEX_ERR_INTERNAL_ERROR,
			SOLTADEX_COLUMN_NOT_FOUND = 19004,
			SOLTADEX_NO_SERVER_CONNECTION = 19005,
			SOLTADEX_WORKSPACE_DOES_NOT_EXIST = 19006,
			SOLTADEX_MODEL_DOES_NOT_EXIST = 19007,
			SOLTADEX_ILLEGAL_NAME = 19008,
			SOLTADEX_NOT_CONNECTED = 19009,
			SOLTADEX_IMPLICIT_CONVERSION_IMPOSSIBLE = 19010,
			SOLTADEX_WORKSPACE_ALREADY_EXISTS = 19011,
			SOLTADEX_MODEL_ALREADY_EXISTS = 19012,
			SOLTADEX_ENTITY_FOLDER_ALREADY_EXISTS = 19013,
			SOLTADEX_NO_QUERY_RESULT = 19014,
			NO_INSTANCES_IN_QUERY_RESULT = 19015,
			SOLTADEX_HOSTNAME_NOT_SPECIFIED = 19016,
			SOLTADEX_PORTNUMBER_NOT_SPECIFIED = 19017,
			SOLTADEX_DATABASE_LOCATION_NOT_SPECIFIED = 19018,
			SOLTADEX_DATABASE_NAME_NOT_SPECIFIED = 19019,
			SOLTADEX_DATABASE_PASSWORD_NOT_SPECIFIED = 19020,
			SOLTADEX_ILLEGAL_CONNECTION_TYPE = 19021,
			SOLTADEX_USER_NOT_SPECIFIED = 19022,
			SOLTADEX_PASSWORD_NOT_SPECIFIED = 19023,
			SOLTADEX_MUST_BE_IN_LOCAL_CONTEXT_MODE = 19025,
			SOLTADEX_MUST_BE_IN_SERVER_CONTEXT_MODE = 19026,
			SOLTADEX_WORKSPACE_IS_NOT_SPECIFIED = 19027,
			SOLTADEX_MODEL_IS_NOT_SPECIFIED = 19028,
			SOLTADEX_CONNECT_FAILED = 19029,
			SOLTADEX_MODEL_NOT_CONNECTED_TO_SERVER = 19030,
			SOLTADEX_OBJECT_UID_HAS_CHANGED = 19031,
			SOLTADEX_LAST_ERROR_CODE = 19100,
			/// <summary>
			/// User-defined error band from 20000 to 29999, the same bounds as
			/// FIRST_USER_DEFINED_ERROR_CODE and LAST_USER_DEFINED_ERROR_CODE.
			/// </summary>
			edmiE_FIRST_USER_DEFINED_ERROR_CODE = 20000,
			edmiE_LAST_USER_DEFINED_ERROR_CODE = 29999,
			edmiE_FIRST_SYSTEM_ERROR = 1073741824
		}

		/// <summary>
		/// Counter that MakeUniqueEDMContextName raises before use. It starts at 0, so the first
		/// generated name ends in _1.
		/// </summary>
		internal static int MedmiServerContextNumber = 0;
		/// <summary>
		/// Handler signatures for the static events below; each handler receives the Server or
		/// Query object passed to the matching Raise method.
		/// </summary>
		public delegate void ServerConnectEventHandler(Server Server);
		public delegate void QueryBeginsEventHandler(Query Query);
		public delegate void QueryEndsEventHandler(Query Query);
		/// <summary>
		/// The ExpressX handlers also get a file name string, passed through unchanged from the
		/// caller of the Raise method.
		/// </summary>
		public delegate void ExpressXMessagesEventHandler(Query Query, string LogExpressXFile);
		public delegate void ExpressXLogEventHandler(Query Query, string LogMessagesFile);
		/// <summary>
		/// LogOptions is passed by reference, so a handler can overwrite the options, and
		/// GetMessagesAndLogOptionsFromEventhandler hands the changed value back to its caller.
		/// </summary>
		public delegate void MessagesAndLogInquiryEventHandler(Query Query, ref edmiExpressXLogOptions LogOptions);
		// DLL imports
		[DllImport("kernel32", EntryPoint = "LoadLibrary", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern System.IntPtr LoadLibrary([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpLibFileName);
		/// <summary>
		/// FreeLibrary is declared to take the handle as a long, and Finalize converts edmiExecLib
		/// with an explicit cast to match.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "FreeLibrary", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern long FreeLibrary(long hLibModule);
		/// <summary>
		/// Returns the last error code the native library recorded, or 0 when there is none;
		/// edmiErrorTest reads it immediately after each wrapped call.
		/// </summary>
		[DllImport("edmiExec.dll", EntryPoint = "edmiErrorQuery", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		internal static extern int edmiErrorQuery();
		/// <summary>
		/// Returns a pointer to native text for an error code. Callers read it with
		/// Marshal.PtrToStringAnsi, which copies it into a managed string and returns null for a
		/// zero pointer.
		/// </summary>
		[DllImport("edmiExec.dll", EntryPoint = "edmiErrorText", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.SysInt)]
		internal static extern System.IntPtr edmiErrorText(int ErrorCode);
		/// <summary>
		/// Stores a value given as text together with a data-type code. The int result is not read
		/// here; failures are picked up afterwards through edmiErrorQuery.
		/// </summary>
		[DllImport("edmiExec.dll", EntryPoint = "edmiSetInternalData", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		internal static extern int edmiSetInternalData(string QualifiedString, string UserName, string Password, int Options, int DataType, string Data);
		/// <summary>
		/// Returns the value as a pointer to text and writes its data-type code into DataType; both
		/// GetInternalData wrappers convert the text according to that code.
		/// </summary>
		[DllImport("edmiExec.dll", EntryPoint = "edmiGetInternalData", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.SysInt)]
		internal static extern System.IntPtr edmiGetInternalData(string QualifiedString, string UserName, string Password, int Options, ref int DataType);
		/// <summary>
		/// Splits a packed date into seven int parts written through the ref arguments;
		/// UnpackEDMDate treats a return value of 0 as success.
		/// </summary>
		[DllImport("edmiExec.dll", EntryPoint = "edmiUnpackDateToIntParts", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		internal static extern int edmiUnpackDateToIntParts(int packedDate, ref int Second, ref int Minute, ref int Hour, ref int Day, ref int Month, ref int Year, ref int Weekday);

		/// <summary>
		/// One Random instance, created with the type by the parameterless constructor and used
		/// only to build connection names.
		/// </summary>
		private static System.Random RandomGenerator = new System.Random();

		/// <summary>
		/// Private delegate fields behind the six static events. Null means there is no subscriber,
		/// and every Raise method and the inquiry helper check for that before calling.
		/// </summary>
		private static edmiContext.ServerConnectEventHandler ServerConnectEvent;
		private static edmiContext.QueryBeginsEventHandler QueryBeginsEvent;
		private static edmiContext.QueryEndsEventHandler QueryEndsEvent;
		private static edmiContext.ExpressXMessagesEventHandler ExpressXMessagesEvent;
		private static edmiContext.ExpressXLogEventHandler ExpressXLogEvent;
		private static edmiContext.MessagesAndLogInquiryEventHandler MessagesAndLogInquiryEvent;

		/// <summary>
		/// Process-wide flag with no side effects: the setter only stores the value, and every
		/// thread sees the same field.
		/// </summary>
		public static bool ExpressXLogActive
		{
			get
			{
				return _ExpressXLogActive;
			}
			set
			{
				_ExpressXLogActive = value;
			}
		}

		/// <summary>
		/// Runs once, before the first access to a non-constant static member, and loads
		/// edmiExec.dll. An exception escaping from here reaches the caller as a
		/// TypeInitializationException wrapping the EDMException, and the type stays unusable for
		/// the rest of the process.
		/// </summary>
		static edmiContext()
		{
			try
			{
				// The bare file name lets Windows apply its standard DLL search, which starts with
				// the folder of the application's executable. The string is passed by reference
				// because the import uses the VB by-ref string marshalling.
				string dllFilename = "edmiExec.dll";
				edmiExecLib = LoadLibrary(ref dllFilename);
			}
			catch (Exception e)
			{
				// The caught exception is kept as the inner exception; the code is 0 because no
				// native error code exists yet.
				throw new EDMException("Context::New: Unable to load library edmiExec.dll (must reside on same folder as soltaDex.dll)", 0, e);
			}
		}

		/// <summary>
		/// A static method named Finalize is never called by the garbage collector, so the library
		/// stays loaded until a caller invokes this explicitly. It releases the reference taken in
		/// the static constructor and belongs after all native work through this class.
		/// </summary>
		public static void Finalize()
		{
			try
			{
				// The conversion from IntPtr to long is explicit; the value is the same handle
				// that LoadLibrary returned.
				FreeLibrary((long)edmiExecLib);
			}
			catch (Exception e)
			{
				// The exception is wrapped with code 0 and the original kept as the inner
				// exception, as in the static constructor.
				throw new EDMException("Context::Finalize: Unable to release library edmiExec.dll.", 0, e);
			}
		}

		/// <summary>
		/// Builds a name from a fixed prefix, a random non-negative int and the running counter.
		/// For example, if Random.Next returns 42 on the third call, the name is
		/// EDMConnection_42_3. In sequential calls the counter alone makes each name differ, even
		/// when Random.Next repeats a number.
		/// </summary>
		internal static string MakeUniqueEDMContextName()
		{
			// The counter is raised before use, so it reads 1 on the first call.
			MedmiServerContextNumber = MedmiServerContextNumber + 1;
			string s = "EDMConnection_" +RandomGenerator.Next().ToString() +"_" +MedmiServerContextNumber.ToString();
			return s;
		}

		/// <summary>
		/// Custom accessors keep handlers in ServerConnectEvent. Delegate.Combine appends to the
		/// invocation list and Delegate.Remove drops the last matching entry, so a handler added
		/// twice runs twice and has to be removed twice; adding null changes nothing.
		/// </summary>
		public static event ServerConnectEventHandler ServerConnect
		{
			// Synchronized on a static accessor locks the edmiContext type object, so add and
			// remove calls on all six events are serialised against each other.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				ServerConnectEvent = (ServerConnectEventHandler) System.Delegate.Combine(ServerConnectEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				ServerConnectEvent = (ServerConnectEventHandler) System.Delegate.Remove(ServerConnectEvent, value);
			}
		}

		/// <summary>
		/// Copies the field into a local first, so a handler removed by another thread between the
		/// null check and the call cannot leave the call with null. Handlers run synchronously on
		/// the raising thread in subscription order, and an exception from one skips the rest and
		/// reaches the caller.
		/// </summary>
		public static void RaiseServerConnectEvent(Server Server)
		{
			ServerConnectEventHandler handler = ServerConnectEvent;
			if (handler != null)
			{
				handler(Server);
			}
		}

		/// <summary>
		/// Same accessor pattern as ServerConnect, with the handlers kept in QueryBeginsEvent.
		/// </summary>
		public static event QueryBeginsEventHandler QueryBegins
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				QueryBeginsEvent = (QueryBeginsEventHandler) System.Delegate.Combine(QueryBeginsEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				QueryBeginsEvent = (QueryBeginsEventHandler) System.Delegate.Remove(QueryBeginsEvent, value);
			}
		}

		/// <summary>
		/// Raises QueryBegins with the given query using the same copy-then-check step; with no
		/// subscriber it does nothing.
		/// </summary>
		public static void RaiseQueryBeginsEvent(Query Query)
		{
			QueryBeginsEventHandler handler = QueryBeginsEvent;
			if (handler != null)
			{
				handler(Query);
			}
		}

		/// <summary>
		/// Same accessor pattern, with the handlers kept in QueryEndsEvent.
		/// </summary>
		public static event QueryEndsEventHandler QueryEnds
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				QueryEndsEvent = (QueryEndsEventHandler) System.Delegate.Combine(QueryEndsEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				QueryEndsEvent = (QueryEndsEventHandler) System.Delegate.Remove(QueryEndsEvent, value);
			}
		}

		/// <summary>
		/// Raises QueryEnds for the given query; with no subscriber the call returns without
		/// effect.
		/// </summary>
		public static void RaiseQueryEndsEvent(Query Query)
		{
			QueryEndsEventHandler handler = QueryEndsEvent;
			if (handler != null)
			{
				handler(Query);
			}
		}

		/// <summary>
		/// Same accessor pattern, with the handlers kept in ExpressXMessagesEvent.
		/// </summary>
		public static event ExpressXMessagesEventHandler ExpressXMessages
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				ExpressXMessagesEvent = (ExpressXMessagesEventHandler) System.Delegate.Combine(ExpressXMessagesEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				ExpressXMessagesEvent = (ExpressXMessagesEventHandler) System.Delegate.Remove(ExpressXMessagesEvent, value);
			}
		}

		/// <summary>
		/// Passes the query and the file name string to every ExpressXMessages handler, in
		/// subscription order.
		/// </summary>
		public static void RaiseExpressXMessagesEvent(Query Query, string LogExpressXFile)
		{
			ExpressXMessagesEventHandler handler = ExpressXMessagesEvent;
			if (handler != null)
			{
				handler(Query, LogExpressXFile);
			}
		}

		/// <summary>
		/// Same accessor pattern, with the handlers kept in ExpressXLogEvent.
		/// </summary>
		public static event ExpressXLogEventHandler ExpressXLog
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				ExpressXLogEvent = (ExpressXLogEventHandler) System.Delegate.Combine(ExpressXLogEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				ExpressXLogEvent = (ExpressXLogEventHandler) System.Delegate.Remove(ExpressXLogEvent, value);
			}
		}

		/// <summary>
		/// Passes the query and the file name string to every ExpressXLog handler; with no
		/// subscriber nothing happens.
		/// </summary>
		public static void RaiseExpressXLogEvent(Query Query, string LogMessagesFile)
		{
			ExpressXLogEventHandler handler = ExpressXLogEvent;
			if (handler != null)
			{
				handler(Query, LogMessagesFile);
			}
		}

		/// <summary>
		/// Same accessor pattern; the stored delegate is read by
		/// GetMessagesAndLogOptionsFromEventhandler, not by a Raise method.
		/// </summary>
		public static event MessagesAndLogInquiryEventHandler MessagesAndLogInquiry
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				MessagesAndLogInquiryEvent = (MessagesAndLogInquiryEventHandler) System.Delegate.Combine(MessagesAndLogInquiryEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				MessagesAndLogInquiryEvent = (MessagesAndLogInquiryEventHandler) System.Delegate.Remove(MessagesAndLogInquiryEvent, value);
			}
		}

		/// <summary>
		/// Lets subscribers adjust the log options for a query. Each handler in turn sees the value
		/// left by the previous one, and LogOptions ends with what the last handler set. With no
		/// subscriber it comes back unchanged, so the value the caller passes in is also the
		/// fallback.
		/// </summary>
		internal static void GetMessagesAndLogOptionsFromEventhandler(Query Query, ref edmiExpressXLogOptions LogOptions)
		{
			MessagesAndLogInquiryEventHandler handler = MessagesAndLogInquiryEvent;
			if (handler != null)
			{
				handler(Query, ref LogOptions);
			}
		}

		/// <summary>
		/// Starts at LOG_OPTIONS_UNDEFINED, 0, with no bits set; internal code can read or write
		/// the field directly as well as through the public property.
		/// </summary>
		internal static edmiExpressXLogOptions MGlobalExpressXLogOptions = edmiExpressXLogOptions.LOG_OPTIONS_UNDEFINED;
		/// <summary>
		/// Process-wide default log options, stored without validation: any combination of bits, or
		/// an undefined number cast to the enum, is kept as given.
		/// </summary>
		public static edmiExpressXLogOptions GlobalExpressXLogOptions
		{
			get
			{
				edmiExpressXLogOptions GlobalExpressXLogOptions = MGlobalExpressXLogOptions;
				return GlobalExpressXLogOptions;
			}
			set
			{
				MGlobalExpressXLogOptions = value;
			}
		}



		public static string LastErrorText;

		/// <summary>
		/// Turns the native library's pending error into an exception. With code 0 it returns
		/// quietly; otherwise it fetches the text for the code and throws an EDMException whose
		/// message is FailureText followed directly by that text and whose code is the native one.
		/// FailureText is passed by reference but is not changed.
		/// </summary>
		internal static void edmiErrorTest(ref string FailureText)
		{
			// Must run right after the native call it checks, because it reads whatever code the
			// library reports at that moment.
			int ErrorCode = edmiErrorQuery();
			if (ErrorCode != 0)
			{
				// PtrToStringAnsi reads single-byte ANSI characters up to the terminating null. A
				// zero pointer gives null, and concatenating null adds nothing, so the message
				// then holds FailureText alone.
				string Text = Marshal.PtrToStringAnsi(edmiErrorText(ErrorCode));
                EDMException exc = new EDMException(FailureText + Text, ErrorCode, null);
                throw exc;
            }
		}

		/// <summary>
		/// Classifies a data-type code and returns a boxed bool, which callers unbox with (bool).
		/// Codes 1, 4, 5 and 6 give false and every other int gives true, including 2 (BOOLEAN), 3
		/// (LOGICAL), 8 (INSTANCE) and undefined codes such as 99, so all of these are parsed and
		/// sent as integers.
		/// </summary>
		internal static object isInt(int Type)
		{
			if (Type == 1) // Integer Type REAL(float) is not an Integer
			{
				return false;
			}
			else if (Type == 4 || Type == 6 || Type == 5) // String Type STRING(char) and ENUMERATION(char) and BINARY(char) are not an Integer
			{
				return false;
			}
			else // All other types are an Integer
			{
				return true;
			}
		}

		/// <summary>
		/// True only for code 1 (sdaiREAL). The result is boxed like that of isInt, so callers cast
		/// it to bool.
		/// </summary>
		internal static object isReal(int Type)
		{
			if (Type == 1) // Real Type REAL(float) is a Real
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// True for 4, 5 and 6, which is exactly the set isInt rejects apart from the real code 1;
		/// the result is returned boxed.
		/// </summary>
		internal static object isString(int Type)
		{
			if (Type == 4 || Type == 6 || Type == 5) // String Type STRING(char) and ENUMERATION(char) and BINARY(char) are a String
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Returns the same fixed text for every error number; ErrorNumber does not affect the
		/// result.
		/// </summary>
		internal static string GetSOLTADEXErrorText(int ErrorNumber)
		{
			string GetSOLTADEXErrorText = "SoltaDex binding error";
			return GetSOLTADEXErrorText;
		}

		/// <summary>
		/// Maps a file name to a model name by replacing path, separator and wildcard characters
		/// with underscores and writing the Danish letters out in ASCII. The replacements run in
		/// order over the whole string: "Plan 2.ifc" becomes "Plan_2_ifc" and "æble.stp" becomes
		/// "aeble_stp". Characters not listed, such as '-' or '#', pass through unchanged.
		/// </summary>
		internal static string TrimIllegalModelNameChars(string Filename)
		{
			// Strings.Replace from the VB runtime replaces every occurrence and compares in binary
			// mode by default, so the exact character has to match.
			Filename = Strings.Replace(Filename, ":", "_");
			Filename = Strings.Replace(Filename, ".", "_");
			Filename = Strings.Replace(Filename, ";", "_");
			Filename = Strings.Replace(Filename, "/", "_");
			Filename = Strings.Replace(Filename, "\\", "_");
			Filename = Strings.Replace(Filename, "<", "_");
			Filename = Strings.Replace(Filename, ">", "_");
			Filename = Strings.Replace(Filename, "\"", "_");
			Filename = Strings.Replace(Filename, "?", "_");
			Filename = Strings.Replace(Filename, "*", "_");
			// Double spaces are replaced before single ones. Two spaces become one underscore,
			// while three spaces become an underscore and a space, and the single-space step then
			// turns that space into a second underscore, so "a   b" ends as "a__b".
			Filename = Strings.Replace(Filename, "  ", "_");
			Filename = Strings.Replace(Filename, "  ", "_");
			Filename = Strings.Replace(Filename, "  ", "_");
			Filename = Strings.Replace(Filename, " ", "_");
			// Each Danish letter becomes two ASCII letters of the same case: æ to ae, ø to oe, å
			// to aa, Æ to AE, Ø to OE and Å to AA, so the name grows by one character per replaced
			// letter.
			Filename = Strings.Replace(Filename, "æ", "ae");
			Filename = Strings.Replace(Filename, "ø", "oe");
			Filename = Strings.Replace(Filename, "å", "aa");
			Filename = Strings.Replace(Filename, "Æ", "AE");
			Filename = Strings.Replace(Filename, "Ø", "OE");
			Filename = Strings.Replace(Filename, "Å", "AA");

			string TrimIllegalModelNameChars = Filename;
			return TrimIllegalModelNameChars;
		}

		/// <summary>
		/// Stores a text value under a configuration name, tagged as sdaiSTRING. The native call
		/// comes first and edmiErrorTest right after, so a failure surfaces as an EDMException
		/// whose message names the configuration. An empty user name and password are passed as
		/// given.
		/// </summary>
		public static void SetInternalData(string ConfigurationName, string Value, string UserName = "", string Password = "", edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
		{
			// internalName:
			// /EDM/SeismicPath
			edmiSetInternalData(ConfigurationName, UserName, Password, (int)Options, (int)EDMDataTypes.sdaiSTRING, Value);
			// The failure prefix is built after the native call and is used only if edmiErrorTest
			// finds a nonzero code.
			string FailureText = "SetInternalData. Failed to set internal data for : '" +ConfigurationName +"'";
			edmiErrorTest(ref FailureText);
		}

		/// <summary>
		/// Integer variant: the value is sent as its decimal text with code sdaiINTEGER, so 42 goes
		/// out as "42".
		/// </summary>
		public static void SetInternalData(string ConfigurationName, int Value, string UserName = "", string Password = "", edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
		{
			// internalName:
			// /EDM/SeismicPath
			edmiSetInternalData(ConfigurationName, UserName, Password, (int)Options, (int)EDMDataTypes.sdaiINTEGER, Value.ToString());
			// Same error handling as the string variant: native call first, then edmiErrorTest
			// with the configuration name in the message.
			string FailureText = "SetInternalData. Failed to set internal data for : '" + ConfigurationName + "'";
			edmiErrorTest(ref FailureText);
		}

		/// <summary>
		/// Real variant: double.ToString() uses the current culture, so 2.5 is sent as "2.5" under
		/// an English culture and as "2,5" under one with a comma as decimal separator, tagged
		/// sdaiREAL.
		/// </summary>
		public static void SetInternalData(string ConfigurationName, double Value, string UserName = "", string Password = "", edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
		{
			// internalName:
			// /EDM/SeismicPath
			edmiSetInternalData(ConfigurationName, UserName, Password, (int)Options, (int)EDMDataTypes.sdaiREAL, Value.ToString());
			// Same error handling as the other overloads; a native failure becomes an EDMException
			// naming the configuration.
			string FailureText = "SetInternalData. Failed to set internal data for : '" + ConfigurationName + "'";
			edmiErrorTest(ref FailureText);
		}

		/// <summary>
		/// Internal variant that takes a tagged value. The value field is chosen from Data.Type and
		/// sent with that same code. For Type 1 and RealVal 0.5 it sends "0.5" (in the current
		/// culture); for Type 2 and IntVal 1 it sends "1"; for Type 4 it sends StringVal as it is,
		/// null if it was never set.
		/// </summary>
		internal static void SetInternalData(string ConfigurationName, string UserName, string Password, edmiSetInternalDataOptions Options, soltaDexSelectType Data)
		{
			string StrModelValue;
			int Type = Data.Type;

			if ((bool)isReal(Type))
			{
				StrModelValue = Data.RealVal.ToString();
			}
			else if ((bool)isInt(Type))
			{
				StrModelValue = Data.IntVal.ToString();
			}
			else
			{
				// Codes 4, 5 and 6 reach this branch, the only ones for which both isReal and
				// isInt are false.
				StrModelValue = Data.StringVal;
			}
			// The code passed here is the struct's own Type, whereas the public overloads each
			// send a fixed one.
			edmiSetInternalData(ConfigurationName, UserName, Password, (int)Options, Type, StrModelValue);
			string FailureText = "SetInternalData. Failed to set internal data for : '" + ConfigurationName + "'";
			edmiErrorTest(ref FailureText);
		}

		/// <summary>
		/// Reads a configuration value and returns it boxed as a double, an int or a string,
		/// depending on the data-type code the native call writes back. Any failure inside, whether
		/// a native error from edmiErrorTest or a failed conversion, is rethrown as a new
		/// EDMException with code 0 that adds the inner message; the native code is then only on
		/// the inner exception.
		/// </summary>
		public static object GetInternalData(string ConfigurationName, string UserName = "", string Password = "", edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
		{
			// internalName:               The internal reference name
			//  * /EDM/DefaultDateTime     XML
			//  * /EDM/SeismicPath         seismic path
			// Options
			// edmiSetInternalDataOptions
			int Type = 0;
			// Assigned on every path through the try block, because each branch of the type test
			// sets it.
			object ResultValue;

			try
			{
				// Type starts at 0 and is overwritten through the ref argument; if it stayed 0,
				// the text would be treated as an integer.
				string StrModelValue = Marshal.PtrToStringAnsi(edmiGetInternalData(ConfigurationName, UserName, Password, (int)Options, ref Type));
				string FailureText = "Server:GetInternalData. Failed to get internal data for: '" + ConfigurationName + "'";
				// The error check runs before any conversion, so a native failure is reported as
				// such rather than as a conversion error on empty or null text.
				edmiErrorTest(ref FailureText);
				if ((bool)isReal(Type))
				{
					double Value = Conversions.ToDouble(StrModelValue);
					ResultValue = Value;
				}
				else if ((bool)isInt(Type))
				{
					// Integer codes, including booleans and logicals, are parsed into an int, so
					// "3" gives 3 boxed as an int.
					int Value = Conversions.ToInteger(StrModelValue);
					ResultValue = Value;
				}
				else
				{
					string Value = StrModelValue;
					ResultValue = Value;
				}
			}
			catch (Exception e)
			{
				// Every exception is wrapped with code 0, and the original is kept as the inner
				// exception.
				throw new EDMException("soltaDex::Server:RemoteGetInternalData:  Unable to interpret result from RemoteGetInternalData: " + e.Message, 0, e);
			}
			return ResultValue;
		}

		/// <summary>
		/// Internal counterpart that returns the tagged struct instead of a boxed value. It has no
		/// catch, so an EDMException from edmiErrorTest or a conversion exception reaches the
		/// caller unchanged.
		/// </summary>
		internal static soltaDexSelectType GetInternalData(string ConfigurationName, string UserName, string Password, int Options)
		{
			int Type = 0;
			string StrModelValue = Marshal.PtrToStringAnsi(edmiGetInternalData(ConfigurationName, UserName, Password, Options, ref Type));
			string FailureText = "GetInternalData. Failed to get internal data for : '" +ConfigurationName +"'";
			edmiErrorTest(ref FailureText);
			// default leaves IntVal 0, RealVal 0.0 and StringVal null, and only the field that
			// matches the returned code is filled; for code 1 and the text "1.5", RealVal becomes
			// 1.5 and the other fields keep their defaults.
			soltaDexSelectType ModelValue = default(soltaDexSelectType);
			ModelValue.Type = Type;
			if ((bool)isReal(Type))
			{
				ModelValue.RealVal = Conversions.ToDouble(StrModelValue);
			}
			else if ((bool)isInt(Type))
			{
				ModelValue.IntVal = Conversions.ToInteger(StrModelValue);
			}
			else
			{
				ModelValue.StringVal = StrModelValue;
			}
			return ModelValue;
		}

		/// <summary>
		/// Turns a packed EDM date into a DateTime with second precision, using the native
		/// unpacker. A return of 0 means the parts build the date; any other result gives
		/// default(DateTime), 0001-01-01 00:00:00, which callers can test for. The weekday part is
		/// filled but not used, and the result's Kind is Unspecified.
		/// </summary>
		public static System.DateTime UnpackEDMDate(int PackedDate)
		{
			int Second = 0;
			int Minute = 0;
			int Hour = 0;
			int Day = 0;
			int Month = 0;
			int Year = 0;
			int Weekday = 0;
			int Result = edmiUnpackDateToIntParts(PackedDate, ref Second, ref Minute, ref Hour, ref Day, ref Month, ref Year, ref Weekday);
			if (Result == 0)
			{
				// The DateTime constructor throws ArgumentOutOfRangeException if a part is out of
				// range, such as month 0 or day 31 in April.
				System.DateTime ModelValue = new System.DateTime(Year, Month, Day, Hour, Minute, Second);
				return ModelValue;
			}
			else // Result = 1 means Unknown date
			{
				// Any nonzero result lands here, not only 1.
				System.DateTime ModelValue = default(System.DateTime);
				return ModelValue;
			}
		}

		/// <summary>
		/// Converts a count of seconds since 1970-01-01 00:00:00 into a DateTime entirely in
		/// managed code. It splits off whole days, turns the rest into hours, minutes and seconds,
		/// walks forward from 1970 subtracting 365 or 366 days per year, and then finds month and
		/// day from cumulative month lengths. Example: 2682061 = 31 × 86400 + 3661 gives 31 days
		/// and 01:01:01, and day-of-year 32 of 1970 is February 1, so the result is 1970-02-01
		/// 01:01:01.
		/// </summary>
		public static System.DateTime UnPackIFCDateTime(int IFCDateTimeInt)
		{
			int Second;
			int Minute;
			int Hour;
			int Day = 0;
			int Month = 0;
			// Zero returns the epoch directly; the general path below would produce the same
			// 1970-01-01 00:00:00.
			if (IFCDateTimeInt == 0)
			{
				System.DateTime EpochValue = new System.DateTime(621355968000000000L); // Corresponding to 1970.01.01. 00:00.00
				return EpochValue;
			}
			int WorkingSeconds;
			int NoofDays;
			// Conversion.Int rounds down, so for positive input this is the number of whole days,
			// and Math.Round only changes the type. A negative input gives a negative day count,
			// which ends in a day below 1 and makes the DateTime constructor throw.
			double WDouble = (double) IFCDateTimeInt / (double) 86400;
			NoofDays = (int) Math.Round(Conversion.Int(WDouble));
			// Seconds left within the day, from 0 to 86399 for any input; 90061 gives 1 day and
			// 3661 seconds.
			WorkingSeconds = IFCDateTimeInt - NoofDays * 86400;

			WDouble = (double) WorkingSeconds / (double) 3600;
			// Whole hours of the remaining seconds, 0 to 23; 3661 gives hour 1 and leaves 61
			// seconds.
			Hour = (int) Math.Round(Conversion.Int(WDouble));
			WorkingSeconds = WorkingSeconds - Hour * 3600;

			WDouble = (double) WorkingSeconds / (double) 60;
			Minute = (int) Math.Round(Conversion.Int(WDouble));
			// Seconds left after whole minutes, 0 to 59; 61 gives minute 1 and second 1.
			Second = WorkingSeconds - Minute * 60;

			int IFCCurrentYear = 1970; // start point. According to IFCspecification, representation for Unix time start date 1970.01.01
			int LeapYear = 0;
			// Each pass subtracts the length of the current year and moves on, so LeapYear always
			// describes IFCCurrentYear; it starts at 0 because 1970 is not a leap year. With 800
			// days: subtract 365 for 1970 and 365 for 1971, leaving 70 days in 1972, which is day
			// 71, March 11.
			while (NoofDays >= 365 + LeapYear)
			{
				NoofDays = NoofDays - (365 + LeapYear);
				IFCCurrentYear++;
				// A year counts as leap when dividing it by four reaches a new whole number: for
				// 1972, 1971/4 rounds down to 492 and 1972/4 to 493, so LeapYear is 1; for 1973
				// both give 493, so it is 0. Every fourth year is therefore treated as a leap
				// year.
				WDouble = ((double) (IFCCurrentYear - 1)) / (double) 4;
				int PrevLeapYear = (int) Math.Round(Conversion.Int(WDouble));
				WDouble = (double) IFCCurrentYear / (double) 4;
				int LeapYearCount = (int) Math.Round(Conversion.Int(WDouble));
				LeapYear = LeapYearCount > PrevLeapYear ? 1 : 0;
			}
			// Switches from days elapsed, counted from 0, to day-of-year, counted from 1, so
			// January 1 becomes 1.
			NoofDays = NoofDays + 1;
			// The thresholds are the cumulative month ends of a common year, 31, 59, 90 and so on
			// up to 365, with LeapYear added from February on, so day 60 is February 29 in a leap
			// year and March 1 otherwise.
			if (NoofDays <= 31)
			{
				Month = 1;
				Day = NoofDays;
			}
			else if (NoofDays <= 59 + LeapYear)
			{
				Month = 2;
				Day = NoofDays - 31;
			}
			else if (NoofDays <= 90 + LeapYear)
			{
				Month = 3;
				Day = NoofDays - (59 + LeapYear);
			}
			else if (NoofDays <= 120 + LeapYear)
			{
				Month = 4;
				Day = NoofDays - (90 + LeapYear);
			}
			else if (NoofDays <= 151 + LeapYear)
			{
				Month = 5;
				Day = NoofDays - (120 + LeapYear);
			}
			else if (NoofDays <= 181 + LeapYear)
			{
				Month = 6;
				Day = NoofDays - (151 + LeapYear);
			}
			else if (NoofDays <= 212 + LeapYear)
			{
				Month = 7;
				Day = NoofDays - (181 + LeapYear);
			}
			else if (NoofDays <= 243 + LeapYear)
			{
				Month = 8;
				Day = NoofDays - (212 + LeapYear);
			}
			else if (NoofDays <= 273 + LeapYear)
			{
				Month = 9;
				Day = NoofDays - (243 + LeapYear);
			}
			else if (NoofDays <= 304 + LeapYear)
			{
				Month = 10;
				Day = NoofDays - (273 + LeapYear);
			}
			else if (NoofDays <= 334 + LeapYear)
			{
				Month = 11;
				Day = NoofDays - (304 + LeapYear);
			}
			else if (NoofDays <= 365 + LeapYear)
			{
				Month = 12;
				Day = NoofDays - (334 + LeapYear);
			}

			// For non-negative input one branch always sets Month and Day, because the loop leaves
			// at most 364 + LeapYear elapsed days, which is at most 365 + LeapYear after the
			// increment.
			System.DateTime ModelValue = new System.DateTime(IFCCurrentYear, Month, Day, Hour, Minute, Second);
			return ModelValue;
		}

	}

}
