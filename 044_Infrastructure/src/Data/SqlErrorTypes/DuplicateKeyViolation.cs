/*
 * Turns a unique-key violation (code 23505) into a HandledError with readable text. The
 * constructor keeps the base message and pulls the duplicated value out of the detail. HandleError
 * takes the last quoted name in the base message, finds an ErrorDescPerTableName key contained in
 * it, and uses that entry's text as the Description. With no matching key it sets ErrorMessage
 * instead, built from the generic duplicate-key text, the raw message and the extracted value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Languages;
namespace Infrastructure.Data.SqlErrorTypes
{
  internal class DuplicateKeyViolation : ISqlErrorType
  {
    public const string ErrorCode = "23505";
    /// <summary>
    /// Example: the detail `Key (no)=(A-12) already exists.` captures A-12; the greedy group runs
    /// up to the last `) already exists`.
    /// </summary>
    private const string DetailPattern = "=\\((.*)\\) already exists";
    private readonly string errorMessage;
    private readonly string detail;

    public DuplicateKeyViolation(ISqlExceptionInfoProvider errorInfo)
    {
      errorMessage = errorInfo.BaseMessage;
      var match = Regex.Match(errorInfo.Detail, DetailPattern);
      if (match.Success)
      {
        // Without a match, detail stays null, and the architect-number entry then appends nothing
        // after its space, since string concatenation treats null as empty.
        detail = match.Groups[1].Value;
      }
    }

    public SqlError HandleError()
    {
      // The greedy leading .* makes the group the text between the last two quotes, so constraint
      // "room_arcitect_no_idx" gives room_arcitect_no_idx; with no quotes the value is empty and
      // no key matches.
      var tableName = Regex.Match(errorMessage, ".*\"(.*)\"").Groups[1].Value;
      // tablename is inconsistent (for somereason?), so dont search for match, but rather see if the key is contained in the received table name
      var func = ErrorDescPerTableName
        .Where(entry => tableName.Contains(entry.Key)).Select(entry => entry.Value)
        .FirstOrDefault();
      if (func != null)
      {
        var errorMessage = func(detail);
        return new SqlError
        {
          ErrorCode = ErrorCode,
          Description = errorMessage,
          ErrorType = SqlErrorType.HandledError
        };
      }
      else
      {
        return new SqlError
        {
          ErrorCode = ErrorCode,
          ErrorMessage = new SqlErrorMessage(Language.GetLang("LANG_DUPLICATE_KEY"), this.errorMessage, detail),
          ErrorType = SqlErrorType.HandledError
        };
      }

    }

    /// <summary>
    /// Keys are matched with Contains rather than equality, so a name containing several keys gets
    /// whichever entry enumeration reaches first; only room_arcitect_no_idx uses the extracted
    /// value.
    /// </summary>
    private static readonly Dictionary<string, Func<string, string>> ErrorDescPerTableName =
      new Dictionary<string, Func<string, string>>(StringComparer.Ordinal)
      {
        {"tdb_component_relation", _ => Language.GetLang("LANG_ERROR_INSERT_TDB_RELATION")},
        {"tdb_system_relation", _ => Language.GetLang("LANG_ERROR_INSERT_TDB_RELATION")},
        {"tdb_component_no", _ => Language.GetLang("LANG_ERROR_UPDATE_TDB_COMPONENT_NUMBER")},
        {"tdb_system_system_number", _ => Language.GetLang("LANG_ERROR_UPDATE_TDB_SYSTEM_NUMBER")},
        {"tdb_standard_component_classification", _ => Language.GetLang("LANG_CLASSIFICATION_ALREADY_ADDED_TO_STANDARD_COMPONENT")},
        {"supplier_organization_no", _ => Language.GetLang("LANG_DUPLICATE_SUPPLIER_ORGANIZATION_NO")},
        {"tdb_folder_file_map_folder_id", _ => Language.GetLang("LANG_DUPLICATE_TDB_FILE")},
        {"tdb_component_file_map", _ => "Du kan ikke knytte samme fil til samme komponent/system flere ganger"},
        {"tdb_system_file_map", _ => "Du kan ikke knytte samme fil til samme komponent/system flere ganger"},
        {"article_sub_article_pkey", _ => Language.GetLang("LANG_DUPLICATE_SUB_ARTICLE")},
        {"std_room_function_number", _ => Language.GetLang("LANG_DUPLICATE_TEMPLATE_CODE_FOUND")},
        {"occurrence_quantity_id_room_id_article_id_key", _ => Language.GetLang("LANG_DUPLICATE_SUB_IN_ROOM")},
        {"system_number_key", _ => Language.GetLang("LANG_ERROR_UPDATE_TDB_SYSTEM_NUMBER")},
        {"classification_entry", _ => Language.GetLang("LANG_DUPLICATE_CLASSIFICATION_ENTRY_CODE_FOUND")},
        {"room_arcitect_no_idx", detail => Language.GetLang("LANG_ARCHITECT_NO_MUST_BE_UNIQUE") + " " + detail},
        {"article_level_id_key", _ => Language.GetLang("LANG_ARTICLE_WITH_SAME_SERIAL_EXISTS")}
      };
  }
}
