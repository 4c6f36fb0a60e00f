/*
 * Translates database errors raised under code P0001 into user-facing SqlError values. The
 * constructor copies the provider's base message and detail and keeps an executer. HandleError
 * reads a numeric code from the last three characters of the trimmed base message and looks it up
 * in the static ErrorCodes table. A found entry builds the SqlErrorMessage, mostly a fixed
 * localized text and sometimes mixed with the raw message or detail, while an unknown code falls
 * back to the raw message and detail. Only entry 117 uses the executer, to query the configured
 * room structure name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Languages;
namespace Infrastructure.Data.SqlErrorTypes
{
  internal class CustomExceptionHandler : ISqlErrorType
  {
    /// <summary>
    /// Every SqlError built here carries this code and the CustomError type, whichever branch
    /// produces it.
    /// </summary>
    public const string ErrorCode = "P0001";
    private readonly string errorMessage;
    private readonly string detailMessage;
    /// <summary>
    /// Used only by entry 117, which passes it to GetConfiguredRoomStructureAtConfiguredDepth; the
    /// other builders ignore it.
    /// </summary>
    private readonly ISqlExecuter executer;

    public CustomExceptionHandler(ISqlExceptionInfoProvider errorInfo, ISqlExecuter executer)
    {
      // The builders receive this message untrimmed, because only ExtractErrorCode trims its own
      // copy, so entries such as 701 that index from the end also count any trailing whitespace.
      errorMessage = errorInfo.BaseMessage;
      detailMessage = errorInfo.Detail;
      this.executer = executer;
    }

    public SqlError HandleError()
    {
      // Example: a message ending in "... 623" yields 623, while a tail that is not a number, such
      // as "1a7", yields 0, which has no entry.
      var errorCode = ExtractErrorCode(errorMessage);
      // Each builder receives the raw message, the detail and the executer, and decides how much
      // of each reaches the user.
      if (ErrorCodes.TryGetValue(errorCode, out var function))
      {
        var sqlErrorMessage = function(errorMessage, detailMessage, executer);
        return new SqlError
        {
          ErrorCode = ErrorCode,
          ErrorMessage = sqlErrorMessage,
          ErrorType = SqlErrorType.CustomError
        };
      }
      else
      {
        // Unknown codes keep the database's own message and detail unchanged, still typed as
        // CustomError.
        return new SqlError
        {
          ErrorCode = ErrorCode,
          ErrorMessage = new SqlErrorMessage(errorMessage, detailMessage),
          ErrorType = SqlErrorType.CustomError
        };
      }
    }

    /// <summary>
    /// Keys must be unique, because the collection initializer calls Add, so a repeated key throws
    /// while this static field is initialized and leaves the class unusable. Entry order has no
    /// effect. Most builders ignore both messages. 700 shows the raw message as is and 704 appends
    /// it after a blank line. 701 keeps 30 characters starting 34 from the end, so a 100-character
    /// message contributes characters 66 to 95, trimmed, and a message shorter than 34 characters
    /// throws.
    /// </summary>
    private static readonly Dictionary<int, Func<string, string, ISqlExecuter, SqlErrorMessage>> ErrorCodes =
      new Dictionary<int, Func<string, string, ISqlExecuter, SqlErrorMessage>>
      {
        {
          100, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_LEVEL_HAS_SUB_LEVELS"))
        },
        {
          101, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_LEVEL_BELOW_MAX_LEVEL_LIMIT"))
        },
        {
          102, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_LEVEL_NOT_FOUND"))
        },
        {
          103, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ROOM_NOT_FOUND"))
        },
        {
          104, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_INVALID_RFP_TYPE"))
        },
        {
          105, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_RFP_NOT_CREATED_FOR_ROOM"))
        },
        {
          106, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_INVALID_RFP_STATE"))
        },
        {
          107, (baseMsg, detailMsg, _) => new SqlErrorMessage(Language.GetLang("LANG_INVALID_ROOM_TYPE"))
        },
        {
          108, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ROOM_IS_DEACTIVATED"))
        },
        {
          109, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_LEVELS_HAS_ROOMS"))
        },
        {
          110, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_LEVEL_DEPTH_HAS_LEVELS"))
        },
        {
          120, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ROOM_RENUMBERING_NOT_ALLOWED"))
        },
        {121, (baseMsg, detailMsg, _) => new SqlErrorMessage("There were too many rooms in the same department/function") },
        {
          130, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_USER_IS_MISSING_RDS_PERMISSION"))
        },

        {
          210, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_210"))
        },
        {
          211, (baseMsg, detailMsg, _) =>
              new SqlErrorMessage(Language.GetLang("LANG_ERROR_211"))
        },
        {
          212, (baseMsg, detailMsg, _) =>
              new SqlErrorMessage(Language.GetLang("LANG_ERROR_212"))
        },
        {
          215, (baseMsg, detailMsg, _) =>
              new SqlErrorMessage(Language.GetLang("LANG_ERROR_215"))
        },
        {
          216, (baseMsg, detailMsg, _) =>
              new SqlErrorMessage(Language.GetLang("LANG_ERROR_216"))
        },
        {
          217, (baseMsg, detailMsg, _) =>
              new SqlErrorMessage(Language.GetLang("LANG_ZONE_DOES_NOT_EXIST"))
        },

        {
          300, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ARTICEL_LEVEL_HAS_SUB_LEVELS"))
        },
        {
          301, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_LEVEL_BELOW_MAX_LEVEL_LIMIT"))
        },

        {
          302, (basemsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ITEM_GROUP_NOT_FOUND"))
        },
        {
          320, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_320"))
        },

        {
          304, (basemsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_WRONG_EQUIPMENTLIST_TYPE"))
        },
        {
          309, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ARTICEL_LEVEL_HAS_ARTICLE"))
        },
        {
          310, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_CANNOT_ADD_PARENT_ITEM_AS_SUB_ON_ITS_OWN_CHILDREN"))
        },
        {
          311, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_SUB_ARTICLE_SAME_AS_ARTICLE"))
        },

        {
          501, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_EXISTING_ARTICE_BOUND_TO_OCC"))
        },
        {
          502, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_EXISTING_ARTICE_EXISTS_IN_ROOM"))
        },
        {
          503, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_SYSTEM_LOOP_DETECTED"), detailMsg)
        },

        {
          603, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_ARTICLES_IN_TENDERGROUP"))
        },
        {
          604, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_TENDERGROUP_HAS_SUBGROUP"))
        },
        {605, (baseMsg, detailMsg, _) =>
          new SqlErrorMessage(Language.GetLang("LANG_ERROR_TENDERGROUP_HAS_TENDER"))},
        {
          620, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_TENDER_OCCURRENCE_IN_AGREEMENT"))
        },
        {
          621, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_AGREEMENT_OCCURRENCE_IN_ORDER"))
        },
        {
          622, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_ORDER_OCCURRENCE_IN_RECEIVED"))
        },
        {
          623, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_ORDER_VALUE_GREATER_THAN_AGREEMENT"))
        },
        {
          624, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_ARTICLE_GONE_TO_TENDER"))
        },
        {
          625, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_TO_BIG_TOTAL_WEIGHT"))
        },
        {
          650, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_CANNOT_UPDATE_TENDER_IS_LOCKED"))
        },
        {
          652, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_CANNOT_UPDATE_TENDER_IS_LOCKED"))
        },
        {
          654, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_CANNOT_UPDATE_TENDER_IS_LOCKED"))
        },
        {
          653, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_CANNOT_UPDATE_NO_TENDER_PERMISSIONS"))
        },

        {
          660, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_CANNOT_LOWER_QUANTITY_WHEN_INDIVIDUALS"))
        },

        {
          661, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_OCCURRENCE_IN_CONSIGNATION"))
        },

        {
          700, (baseMsg, detailMsg, _) => new SqlErrorMessage(baseMsg)
        },
        {
          701, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_PERMISSION_DENIED_FOR_EDITING") + "\n" +
                                baseMsg.Substring(baseMsg.Length - 34 /* cut last text */ , 30 /* from errormsg */)
                                    .Trim())
        },
        {
          703, (baseMsg, detailMsg, _) => new SqlErrorMessage(Language.GetLang("LANG_TDB_FOLDER_ERROR_MSG"))
        },
        {
          704, (baseMsg, detailMsg, _) => new SqlErrorMessage(Language.GetLang("LANG_TDB_FOLDER_ERROR_MSG2") + "\n\n" + baseMsg)
        },

        {
          800, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_CHANGE_LIST_SAVE_800_ERROR"))
        },
        {
          117, (baseMsg, detailMsg, executer) =>
          {
            // Entry 117 is the only builder that runs a database query while handling the error,
            // through the executer passed in.
            var firstOrdinalDesc = GetConfiguredRoomStructureAtConfiguredDepth(executer);
            // Exactly one row names the depth, and it is lowercased into %1 of the 117_2 text;
            // zero rows, several rows or a failed query all give the generic 117_1 text.
            return firstOrdinalDesc.Count() != 1 // cannot find the name of the configured root depth in the structure
              ? new SqlErrorMessage(Language.GetLang("LANG_ERROR_117_1"))
              : new SqlErrorMessage(Language.GetLang("LANG_ERROR_117_2")
                .Replace("%1", firstOrdinalDesc.First().OrdinalToLower()));
          }
        },
        {
          330, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_330"), Language.GetLang("LANG_ERROR_330_DETAILS"),
              detailMsg)
        },
        {
          900, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_UPDATENOW"), baseMsg, detailMsg)
        },
        {
          901, (baseMsg, detailMsg, _) =>
          {
            //extract the table information from the error message, which is the first informaiton between ""
            var firstIndxOf = baseMsg.IndexOf('"');
            // Example: in `denied "room" x` the quotes sit at 7 and 12, so Substring(8, 4) gives
            // room; with more than two quotes, everything between the outermost pair is kept.
            var lastIndexOf = baseMsg.LastIndexOf('"');
            // Fewer than two quotes leaves both indexes equal (both -1 when there are none), so
            // the whole message is used instead.
            var msg = firstIndxOf != lastIndexOf && firstIndxOf >= 0
              ? baseMsg.Substring(firstIndxOf + 1, lastIndexOf - 1 - firstIndxOf)
              : baseMsg;

            // Unlike 701, this entry keeps the localized heading and the raw text as separate
            // parts rather than joining them with a newline.
            return new SqlErrorMessage(Language.GetLang("LANG_PERMISSION_DENIED_FOR_EDITING"), msg, detailMsg);
          }
        },
        {
          902, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_DUPLICATE_KEY"), detailMsg,
              baseMsg + ": " + detailMsg)
        },
        {
          903, (baseMsg, detailMsg, _) =>
            new SqlErrorMessage(Language.GetLang("LANG_ERROR_903_INVALID_NUMBER"), baseMsg, detailMsg)
        },
        {
          53200, (baseMsg, detailMsg, _) => new SqlErrorMessage(Language.GetLang("LANG_OUT_OF_MEMORY"))
        }
      };

    /// <summary>
    /// Returns the structure names whose number equals the configured root depth; the caller treats
    /// anything other than exactly one name as unknown.
    /// </summary>
    private static IEnumerable<string> GetConfiguredRoomStructureAtConfiguredDepth(ISqlExecuter executer)
    {
      // Any exception from the query is swallowed here, so a failing lookup falls back to the
      // generic 117 text instead of replacing the error being handled.
      try
      {
        // COALESCE falls back to depth 2 when the preferences row is missing or its value is null,
        // since the scalar subquery then yields null; a value that cannot be cast to int4 makes
        // the query fail.
        return executer.Query(
            "SELECT name FROM room_function_structure_name WHERE no=COALESCE((SELECT value::int4 FROM preferences WHERE name='func_no_room_level_depth'),2)")
          .Read<string>();
      }
      catch (Exception)
      {
        // if the query fails it is an older version of the database so we continue to the default message
        return Enumerable.Empty<string>();
      }
    }

    /// <summary>
    /// Expects a non-null message of at least three characters after trimming; otherwise Trim or
    /// Substring throws instead of returning a code.
    /// </summary>
    private int ExtractErrorCode(string errorMsg)
    {
      errorMsg = errorMsg.Trim();
      // A failed parse leaves errorCodeInt at 0, which has no table entry and so selects the
      // fallback branch.
      int.TryParse(errorMsg.Substring(errorMsg.Length - 3, 3), out var errorCodeInt);
      return errorCodeInt;
    }
  }
}
