/*
 * Turns a database foreign-key violation (code 23503) into an SqlError that carries a localized,
 * user-facing message. The constructor joins the exception's Message and Detail into one text.
 * HandleError tries regex patterns in a fixed order and returns on the first hit. It checks table
 * pairs from ReferentialConstraints, then an insert-side and a delete-side pattern keyed by column
 * and table from ForeignKeys, each followed by a generic fallback for the same phrase. Only when
 * nothing matches does the raw text come back as an unhandled error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Languages;

namespace Infrastructure.Data.SqlErrorTypes
{
    internal class ReferentialConstraintViolation : ISqlErrorType
    {
        /// <summary>
        /// Copied into the ErrorCode of every SqlError this class returns.
        /// </summary>
        public const string ErrorCode = "23503";
        /// <summary>
        /// Each entry pairs a referencing table (From) with a referenced table (To) and a message
        /// factory. Order matters because HandleError takes the first matching entry. For a message
        /// quoting "tender" before "offer", the "tender_article" and "agreement" entries fail
        /// because their From names are absent, and the "offer"/"tender" entry yields
        /// LANG_ERROR_TENDER_HAS_OFFERS. Several pairs share one text, and two entries return fixed
        /// literal text instead of a GetLang lookup.
        /// </summary>
        private static readonly List<ReferentialIntegrityConstraint> ReferentialConstraints = new List<ReferentialIntegrityConstraint>
        {
            new ReferentialIntegrityConstraint
            {
                // From and To are bare table names. The pattern also accepts each with a "_table"
                // suffix, so "room" matches a quoted "room_table" too.
                From = "room",
                To = "room_function_structure",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_LEVEL")
            },
            new ReferentialIntegrityConstraint
            {
                From = "room",
                To = "standard_room",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_STD_ROOM")
            },
            new ReferentialIntegrityConstraint
            {
                From = "room_equipment_type",
                To = "standard_room",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_STD_ROOM")
            },
            new ReferentialIntegrityConstraint
            {
                From = "room_function_structure",
                To = "project",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_PROJECT")
            },
            new ReferentialIntegrityConstraint
            {
                From = "occurrence",
                To = "article",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_ARTICLE_WITH_OCCURRENCE")
            },
            new ReferentialIntegrityConstraint
            {
                From = "article_std_room_quantity",
                To = "article",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_ARTICLE_WITH_STD_OCCURRENCE")
            },
            new ReferentialIntegrityConstraint
            {
                From = "article",
                To = "article_func_structure",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_ARTICLE_LEVEL")
            },
            new ReferentialIntegrityConstraint
            {
                From = "article_func_structure",
                To = "article_func_structure",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_LEVEL")
            },
            new ReferentialIntegrityConstraint
            {
                From = "room_drawing_name",
                To = "room_name_description",
                Description = () => Language.GetLang("LANG_UNABLE_TO_INSERT_DRAWINGNAME")
            },
            new ReferentialIntegrityConstraint
            {
                From = "room_drawing_name",
                To = "room_name",
                Description = () => Language.GetLang("LANG_UNABLE_TO_INSERT_DRAWINGNAME")
            },
            new ReferentialIntegrityConstraint
            {
                From = "room_name_description",
                To = "room_name",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_ROOMNAME")
            },
            new ReferentialIntegrityConstraint
            {
                From = "article",
                To = "article_data",
                Description = () => Language.GetLang("LANG_ARTICLE_POSSIBLE_DELETED")
            },
            new ReferentialIntegrityConstraint
            {
                From = "article",
                To = "article_tender_structure",
                Description = () => Language.GetLang("LANG_ARTICLE_STILL_IN_ARTICLE_TENDER_STRUCTURE")
            },
            new ReferentialIntegrityConstraint
            {
                From = "article_tender_structure",
                To = "article_tender_structure",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_LEVEL_WITH_LEVELS")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tender_article",
                To = "article",
                Description = () => Language.GetLang("LANG_ARTICLE_STILL_IN_TENDER_ARTICLE")
            },
            new ReferentialIntegrityConstraint
            {
                From = "offer",
                To = "supplier",
                Description = () => Language.GetLang("LANG_SUPPLIER_STILL_HAS_OFFER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "offer",
                To = "supplier_contact",
                Description = () => Language.GetLang("LANG_SUPPLIER_CONTACT_TO_OFFER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "offered_article",
                To = "tender_article",
                Description = () => Language.GetLang("LANG_TENDER_ARTICLE_TO_OFFERED_ARTICLE")
            },
            new ReferentialIntegrityConstraint
            {
                From = "agreement",
                To = "offer",
                Description = () => Language.GetLang("LANG_OFFER_HAS_AGREEMENTS")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tender_order",
                To = "agreement",
                Description = () => Language.GetLang("LANG_ERROR_AGREEMENTS_STILL_HAVE_ORDERS")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tender_article",
                To = "tender",
                Description = () => Language.GetLang("LANG_ERROR_TENDER_HAS_ARTICLES")
            },
            new ReferentialIntegrityConstraint
            {
                From = "agreement",
                To = "tender",
                Description = () => Language.GetLang("LANG_ERROR_TENDER_HAS_AGREEMENTS")
            },
            new ReferentialIntegrityConstraint
            {
                From = "offer",
                To = "tender",
                Description = () => Language.GetLang("LANG_ERROR_TENDER_HAS_OFFERS")
            },
            new ReferentialIntegrityConstraint
            {
                From = "offered_article",
                To = "offer",
                Description = () => Language.GetLang("LANG_ERROR_OFFER_HAS_OFFERED_ARTICLES")
            },
            new ReferentialIntegrityConstraint
            {
                From = "offered_article",
                To = "offered_article",
                Description = () => Language.GetLang("LANG_ERROR_OFFERED_ARTICLE_HAS_ALTERNATIVES")
            },
            new ReferentialIntegrityConstraint
            {
                From = "order_occurrence",
                To = "agreement_occurrence",
                Description = () => Language.GetLang("LANG_ERROR_AGREEMENT_OCCURRENCE_IN_ORDER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "agreement_occurrence",
                To = "room",
                Description = () => Language.GetLang("LANG_ERROR_AGREEMENT_OCCURRENCE_IN_ROOM")
            },
            new ReferentialIntegrityConstraint
            {
                From = "agreement_occurrence",
                To = "offered_article",
                Description = () => Language.GetLang("LANG_ERROR_OFFERED_ARTICLE_IN_AGREEMENT")
            },
            new ReferentialIntegrityConstraint
            {
                From = "agreement_occurrence",
                To = "occurrence",
                Description = () => Language.GetLang("LANG_DELETE_OCCURRENCE_AFTER_TENDER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "addition_order_occurrence",
                To = "offered_article",
                Description = () => Language.GetLang("LANG_ERROR_OFFERED_ARTICLE_STILL_IN_ADDITION_ORDER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_system",
                To = "tdb_system_classification",
                Description = () => Language.GetLang("LANG_ERROR_STILL_TDB_SYSTEMS")
            },
            new ReferentialIntegrityConstraint
            {
                From = "consignation_equipment",
                To = "article_individual",
                Description = () => Language.GetLang("LANG_ERROR_INDIVID_IN_CONSIGNATION")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_component",
                To = "tdb_standard_component",
                Description = () => Language.GetLang("LANG_UNABLE_TO_DELETE_STD_COMPONENT")
            },
            new ReferentialIntegrityConstraint
            {
                From = "offered_article",
                To = "currency",
                Description = () => Language.GetLang("LANG_INVALID_CURRENCY")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_component",
                To = "supplier",
                Description = () => Language.GetLang("LANG_SUPPLIER_HAS_TDB_DATA")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_standard_component",
                To = "supplier",
                Description = () => Language.GetLang("LANG_SUPPLIER_HAS_TDB_DATA")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_component_classification",
                To = "tdb_component_classification_view_type",
                Description = () => Language.GetLang("LANG_TDB_NO_VIEW")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_file",
                To = "tdb_contract",
                Description = () => Language.GetLang("LANG_TDB_CONTRACT_STILL_FILES")
            },
            new ReferentialIntegrityConstraint
            {
                From = "supplier_tendergroup_map",
                To = "supplier_contact",
                Description = () => Language.GetLang("LANG_CONTACT_IN_USE")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_system_component_classification_suggestion",
                To = "tdb_system_classification",
                Description = () => Language.GetLang("LANG_TDB_CLASSIFICATION_EXISTS")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_system",
                To = "supplier",
                Description = () => Language.GetLang("LANG_TDB_SUPPLIER_HAS_DATA")
            },
            new ReferentialIntegrityConstraint
            {
                From = "room_surface_treatment_data_room",
                To = "room",
                Description = () => Language.GetLang("LANG_ROOM_HAS_RST")
            },
            new ReferentialIntegrityConstraint
            {
                From = "rfp_data_room",
                To = "room",
                Description = () => Language.GetLang("LANG_ROOM_HAS_RFP")
            },
            new ReferentialIntegrityConstraint
            {
                From = "occurrence",
                To = "room",
                Description = () => Language.GetLang("LANG_ROOM_HAS_EQUIPMENT")
            },
            new ReferentialIntegrityConstraint
            {
                From = "purchase_occurrence",
                To = "room",
                Description = () => Language.GetLang("LANG_ROOM_HAS_PURCHASE_OCCURRENCES")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tender_table",
                To = "article_tender_structure_table",
                Description = () => Language.GetLang("LANG_TENDERGROUP_HAS_TENDER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "consignation_equipment",
                To = "purchase_occurrence",
                Description = () => Language.GetLang("LANG_OCCURRENCE_IN_CONSIGNATION")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_system",
                To = "room",
                Description = () => Language.GetLang("LANG_MIDAFEN_SYSTEM_TO_ROOM_REFERENCIAL_INTEGRITY_CHECK")
            }, 
            new ReferentialIntegrityConstraint
            {
                From = "requirement_relation",
                To = "requirement_definition",
                Description = () => Language.GetLang("LANG_REQUIREMENT_DEFINITION_TO_RELATION_REFERENCIAL_INTEGRITY_CHECK")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tdb_component",
                To = "room",
                Description = () => "Det finnes fremdeles komponenter i MIDAFEN koblet til rommet du forsøker å slette!"
            },
            new ReferentialIntegrityConstraint
            {
                From = "conditions",
                To = "room_function_structure",
                Description = () => "Det finnes fremdeles tilstandsregistreringer tilknyttet denne funksjonen"
            },
            new ReferentialIntegrityConstraint
            {
                From = "tender_priority",
                To = "article_room_priority",
                Description = () => Language.GetLang("LANG_TENDER_PRIORITY_TO_ROOM_ARTICLE_PRIORITY_REFERENCIAL_INTEGRITY_CHECK")
            },
            new ReferentialIntegrityConstraint
            {
                From = "diagram",
                To = "room_function_structure",
                Description = () => Language.GetLang("LANG_DIAGRAM_EXISTS_FOR_FUNCTION")
            },
            new ReferentialIntegrityConstraint
            {
                From = "zone_room_map",
                To = "zone",
                Description = () => Language.GetLang("LANG_ZONE_DOES_NOT_EXIST")
            },
            new ReferentialIntegrityConstraint
            {
                From = "report",
                To = "report_level",
                Description = () => Language.GetLang("LANG_ERROR_DELETE_REPORT_LEVEL")
            },
            new ReferentialIntegrityConstraint
            {
                From = "tender_occurrence",
                To = "occurrence",
                Description = () => Language.GetLang("LANG_DELETE_OCCURRENCE_AFTER_TENDER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "occurrence",
                To = "tender_article",
                Description = () => Language.GetLang("LANG_DELETE_OCCURRENCE_AFTER_TENDER")
            },
            new ReferentialIntegrityConstraint
            {
                From = "article_room_priority",
                To = "article_std_room_quantity",
                Description = () => Language.GetLang("LANG_MISSING_PRIORITY")
            },
            new ReferentialIntegrityConstraint
            {
                From = "default_offered_article",
                To = "offered_article_table",
                Description = () => Language.GetLang("LANG_DEFAULT_PRODUCT_IN_USE")
            }

        };

        /// <summary>
        /// These are column-level rules. Key is the column name shown in parentheses in the error
        /// text, and InTable is the table named after it. Only the insert-side message is
        /// configurable per entry. The "currency" entry passes the captured value into
        /// LANG_INVALID_CURRENCY, while the "room" entry ignores it.
        /// </summary>
        private static readonly List<ForeignKeyConstraint> ForeignKeys = new List<ForeignKeyConstraint>
        {
            new ForeignKeyConstraint
            {
                Key = "room",
                InTable = "standard_room",
                MessageOnViolationByInsert = value => Language.GetLang("LANG_STD_ROOM_IS_DELETED")
            },
            new ForeignKeyConstraint
            {
                Key = "currency",
                InTable = "currency",
                MessageOnViolationByInsert = value => Language.GetLang("LANG_INVALID_CURRENCY", value)
            }

        };

        private readonly string errorMessage;

        private readonly string details;

        public ReferentialConstraintViolation(ISqlExceptionInfoProvider errorInfo)
        {
            // Message and Detail are joined with no separator. Every pattern starts and ends with
            // .*, so the matched phrase may sit in either part.
            errorMessage = errorInfo.Message + errorInfo.Detail;
            // Kept alone and passed as the third SqlErrorMessage argument in the two ForeignKeys
            // branches.
            details = errorInfo.Detail;
        }

        /// <summary>
        /// Branches run from most to least specific, so a text fitting both a table pair and a key
        /// pattern gets the table-pair message.
        /// </summary>
        public SqlError HandleError()
        {

            // Requires the quoted To name, or To_table, to appear somewhere before the quoted From
            // name, or From_table. The quotes keep "article" from matching inside "article_data".
            // Example: a text quoting "article" and later "occurrence" fails the four earlier
            // entries and hits "occurrence"/"article", giving
            // LANG_UNABLE_TO_DELETE_ARTICLE_WITH_OCCURRENCE.
            var constraint = ReferentialConstraints.FirstOrDefault(
                constraintItem => Regex.IsMatch(errorMessage, $".*\"(?:{constraintItem.To}|{constraintItem.To}_table)\".*\"(?:{constraintItem.From}|{constraintItem.From}_table)\".*")
                );

            if (constraint != null)
            {
                return new SqlError
                {
                    ErrorCode = ErrorCode,
                    Description = constraint.Description(),
                    ErrorType = SqlErrorType.HandledError
                };
            }

            // Insert-side text keyed by column and table. Example: Key (currency)=(XYZ) is not
            // present in table "currency" selects the "currency" entry.
            var key = ForeignKeys.FirstOrDefault(
                f => Regex.IsMatch(errorMessage, $".*\\({f.Key}\\)=\\((.*)\\) is not present in table \"{f.InTable}\".*")
                );

            if (key != null)
            {
                // Matches again to capture the value. Group 1 is greedy and takes everything
                // between "=(" and the last ") is not present", which is XYZ in the example above.
                // That value is handed to MessageOnViolationByInsert.
                Match match = Regex.Match(errorMessage, $".*\\({key.Key}\\)=\\((.*)\\) is not present in table \"{key.InTable}\".*");

                return new SqlError
                {
                    ErrorCode = ErrorCode,
                    ErrorMessage = new SqlErrorMessage(key.MessageOnViolationByInsert(match.Groups[1].Value), null, details),
                    ErrorType = SqlErrorType.HandledError
                };
            }

            // The interpolated (?:.*) pieces accept any column and table. Any "is not present in
            // table" text not caught by ForeignKeys therefore gets the generic LANG_DATA_DELETED
            // description.
            bool anyMatch = Regex.IsMatch(errorMessage, $".*\\({"(?:.*)"}\\)=\\((.*)\\) is not present in table \"{"(?:.*)"}\".*");

            if (anyMatch)
            {
                return new SqlError
                {
                    ErrorCode = ErrorCode,
                    Description = Language.GetLang("LANG_DATA_DELETED"),
                    ErrorType = SqlErrorType.HandledError
                };
            }

            // Delete-side text keyed by column and referencing table. Example: Key (room)=(5) is
            // still referenced from table "standard_room" selects the "room" entry.
            key = ForeignKeys.FirstOrDefault(
                f => Regex.IsMatch(errorMessage, $".*\\({f.Key}\\)=.*is still referenced from table \"{f.InTable}\".*")
                );

            if (key != null)
            {
                return new SqlError
                {
                    ErrorCode = ErrorCode,
                    ErrorMessage = new SqlErrorMessage(key.MessageOnViolationByDelete(), null, details),
                    ErrorType = SqlErrorType.HandledError
                };
            }

            // This generic delete-side fallback fills both Description and ErrorMessage. The
            // ErrorMessage carries the full joined text rather than Detail alone.
            anyMatch = Regex.IsMatch(errorMessage, $".*\\({"(?:.*)"}\\)=.*is still referenced from table \"{"(?:.*)"}\".*");

            if (anyMatch)
            {
                return new SqlError
                {
                    ErrorCode = ErrorCode,
                    Description = Language.GetLang("LANG_DATA_REFERENTIAL_VIALOATION"),
                    ErrorType = SqlErrorType.HandledError,
                    ErrorMessage = new SqlErrorMessage(Language.GetLang("LANG_DATA_REFERENTIAL_VIALOATION"), string.Empty, errorMessage)
                };
            }

            // No known phrase matched. The joined text becomes the Description, and the type is
            // UnhandledError, unlike every branch above.
            return new SqlError
            {
                ErrorCode = ErrorCode,
                Description = errorMessage,
                ErrorType = SqlErrorType.UnhandledError
            };
        }

        /// <summary>
        /// Description is a factory, so the language lookup runs only when the rule matches, not at
        /// static initialization.
        /// </summary>
        private sealed class ReferentialIntegrityConstraint
        {
            public string From { get; set; }

            public string To { get; set; }

            public Func<string> Description { get; set; }
        }

        private sealed class ForeignKeyConstraint
        {
            public ForeignKeyConstraint()
            {
                // These defaults apply to every entry. Object initializers may replace the
                // insert-side message, whose string argument is the value captured from the error
                // text.
                MessageOnViolationByInsert = _ => Language.GetLang("LANG_DATA_DELETED");
                MessageOnViolationByDelete = () => Language.GetLang("LANG_DATA_REFERENTIAL_VIALOATION");
            }

            public string Key { get; set; }

            public string InTable { get; set; }

            public Func<string, string> MessageOnViolationByInsert { get; set; }

            /// <summary>
            /// Getter-only, so the constructor default is the delete-side text for every entry.
            /// </summary>
            public Func<string> MessageOnViolationByDelete { get; }
        }
    }
}
