/*
 * Turns a check-constraint violation (SQLSTATE 23514) into a SqlError. The constructor joins the
 * provider's message and detail, strips a leading "Error while executing the query;" prefix and
 * everything from "CONTEXT:" onward, and keeps the result. HandleError then searches that text for
 * a known constraint name in double quotes. On a match it returns a handled error with the mapped
 * message; otherwise it returns an unhandled error carrying the cleaned text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Languages;

namespace Infrastructure.Data.SqlErrorTypes
{
    class CheckConstraintViolation : ISqlErrorType
    {
        /// <summary>
        /// The handler map in SqlExceptionHandlerBase is keyed on this value, so changing it
        /// changes which errors reach this class.
        /// </summary>
        public const string ErrorCode = "23514";

        // ReSharper disable once InconsistentNaming
        static readonly Dictionary<string, Func<string>> CheckConstraints =
            new Dictionary<string, Func<string>>(StringComparer.Ordinal)
            {
                {"tender_article_evaluation_matrix_criteria_weight", () => Language.GetLang("LANG_WEIGHT_BETWEEN_0_1")},
                {"evaluation_matrix_criteria_weight_check", () => Language.GetLang("LANG_WEIGHT_BETWEEN_0_1")},
                {"offered_article_price", () => Language.GetLang("LANG_POSITIVE_PRICE")},
                {"rfp_field_gui_char", () => "Numeric number format must formated in one of the following ways: {9,9} or {9} where 9 is any numeric character"},
                {"num_gui_char", () => "Numeric number format must formated in one of the following ways: {9,9} or {9} where 9 is any numeric character"},
                {"room_check2", ()=> Language.GetLang("LANG_ROOM_CHECK2_TRIGGERED")},
                {"room_programmed_sqm_check", ()=> Language.GetLang("LANG_AREAS_AND_MEASURMENTS_CANNOTBE_NEGATIVE")},
                {"room_sqm_sqm_check", ()=>Language.GetLang("LANG_AREAS_AND_MEASURMENTS_CANNOTBE_NEGATIVE") },
                {"room_actual_sqm_check", () => Language.GetLang("LANG_AREAS_AND_MEASURMENTS_CANNOTBE_NEGATIVE")},
                {"room_treatment_circumference_check", () => Language.GetLang("LANG_AREAS_AND_MEASURMENTS_CANNOTBE_NEGATIVE")},
                {"room_treatment_height_check", ()=> Language.GetLang("LANG_AREAS_AND_MEASURMENTS_CANNOTBE_NEGATIVE")},
                {"room_wall_area_deduction_check", ()=> Language.GetLang("LANG_AREAS_AND_MEASURMENTS_CANNOTBE_NEGATIVE")},
                {"report_check", ()=>Language.GetLang("LANG_REPORT_CHECK_TRIGGERED")},
                {"room_or_system_not_null", () => Language.GetLang("LANG_OCCURRENCE_MUST_HAVE_ROOM_OR_SYSTEM")},
                {"classification_type_check", () => Language.GetLang("LANG_CLASSIFICATION_TYPE_MUST_BE_SYSTEM_OR_TYPE_CLASSIFICATION")},
                {"classification_type_number_giving_classification_rule", () => Language.GetLang("LANG_NUMBER_GIVING_CLASSIFICATION_RULE")},
            };

        readonly string errorMessage;

        public CheckConstraintViolation(ISqlExceptionInfoProvider errorInfo)
        {
            // Joining with a space lets a constraint name found in either the message or the
            // detail be matched.
            string sqlMessage = errorInfo.Message + " " + errorInfo.Detail;

            // The prefix test ignores case. Substring skips the prefix plus one more character, so
            // "Error while executing the query; new row ..." becomes "new row ...".
            string cleanErrorMessage =
                sqlMessage.StartsWith("Error while executing the query;", StringComparison.OrdinalIgnoreCase)
                    ? sqlMessage.Substring("Error while executing the query;".Length + 1)
                    : sqlMessage;

            // The -1 also drops the character just before "CONTEXT:", which is usually the
            // separating space or line break.
            if (cleanErrorMessage.Contains("CONTEXT:"))
                cleanErrorMessage = cleanErrorMessage.Substring(0, cleanErrorMessage.IndexOf("CONTEXT:", StringComparison.OrdinalIgnoreCase) - 1);

            this.errorMessage = cleanErrorMessage;
        }

        public SqlError HandleError()
        {
            // Requiring the surrounding quotes matches only whole constraint names. If several
            // names appear, the first entry the dictionary enumerates wins.
            var formattedMessage = (from check in CheckConstraints
                                    where errorMessage.Contains("\"" + check.Key + "\"")
                                    select check.Value).FirstOrDefault();

            // The delegate runs only on a match; unmatched violations keep the raw cleaned
            // database text.
            return formattedMessage != null ? new SqlError
            {
                ErrorCode = ErrorCode,
                ErrorMessage = new SqlErrorMessage(formattedMessage()),
                ErrorType = SqlErrorType.HandledError,
            } : new SqlError
            {
                ErrorCode = ErrorCode,
                ErrorMessage = new SqlErrorMessage(errorMessage),
                ErrorType = SqlErrorType.UnhandledError,
            };
        }
    }
}
