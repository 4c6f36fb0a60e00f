/*
 * Runs parameterised PostgreSQL queries through the cSQLSelect base and turns failures into
 * localized dialogs or bug reports. _Execute stores the query and parameters in cQuery and
 * aParams, writes NULL or DEFAULT into the text for empty parameters, and calls base.Execute. A
 * false result goes to ErrorHandler, which reads the inherited Npgsql Error and dispatches on its
 * SQLSTATE and message text to handlers for foreign-key, unique, check, connection and
 * database-raised errors, with _ReportError taking the rest. HandleConnectionDown and
 * ToTenderWarning rerun the stored cQuery and aParams, and lSuccess, read through Success, records
 * the final outcome. The static ExecuteQuery and ExecuteNoneQuery build instances for callers that
 * hold plain object arrays.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library;
using System.Windows.Forms;
using TaskDialogInterop;
using Npgsql;
using NpgsqlTypes;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Library
{
    public partial class SQLQuery : cSQLSelect
    {
        /// <summary>
        /// Query text as rewritten by _Execute, with NULL or DEFAULT already substituted.
        /// HandleConnectionDown and ToTenderWarning rerun it and _ReportError prints it, so
        /// _Execute must set it before any of them runs.
        /// </summary>
        protected string cQuery;
        /// <summary>
        /// Parameters left after _Execute removed those whose placeholders became NULL or DEFAULT,
        /// so their count stays in step with the '?' marks still in cQuery.
        /// </summary>
        protected __Array aParams;
        /// <summary>
        /// Result of the last run, exposed through Success. _Execute sets it false before error
        /// handling starts, and it turns true again only if a rerun succeeds.
        /// </summary>
        protected bool lSuccess;
        /// <summary>
        /// Ends the whole process with exit code 0 through Environment.Exit, which does not return,
        /// so no code after a call to it runs. Every failed reconnect path ends here, and so does
        /// any answer other than 1 in _ReportError.
        /// </summary>
        private void QuitApplication()
        {
            System.Environment.Exit(0);
        }
        /// <summary>
        /// Parses the two table names out of a PostgreSQL foreign-key error text. It returns true
        /// when the referencing table equals cFrom and the referenced table equals cTo; an empty
        /// cTo matches any second name. Positions come from At, which yields 0 when the searched
        /// text is absent.
        /// </summary>
        private bool __RefErrorIn(string cFrom, string cTo, string cError)
        {
            bool lReturn;
            string l_cTable1 = "";
            string l_cTable2 = "";
            string l_cTmp = "";

            // The added offsets are the lengths of the searched markers: 6 for
            // quote-space-on-space-quote and 4 for on-space-quote. A pair of exactly 6 and 4
            // therefore means At found neither marker.
            uint nNamePos = (uint)((cError.At("\" on \"")) + 6);
            uint nConPos = ((uint)cError.At("on \"") + 4);
            // Neither marker is present, so the message must use the 'insert or update on table'
            // or 'update or delete on table' wording, which the branches below handle.
            if (nNamePos == 6 && nConPos == 4)
            {
                //Insert, update
                if (cError.At("insert or update on table \"") != 0)
                {
                    // 27 is the length of the 'insert or update on table "' prefix, so nConPos
                    // lands on the first character of the table being written. nNamePos comes from
                    // the last 'in table "' (10 characters) and lands on the referenced table
                    // named in the appended detail.
                    nConPos = (uint)(cError.At("insert or update on table \"") + 27);
                    nNamePos = (uint)(cError.RAt("in table \"") + 10);
                    // In this wording table1 becomes the referenced table and table2 the
                    // referencing one, the reverse of the delete case, so the caller's names are
                    // swapped to keep the final cFrom == table1 test valid. Example: 'insert or
                    // update on table "room" violates foreign key constraint "c" Key (x)=(1) is
                    // not present in table "standard_room".' checked with ("room","standard_room")
                    // gives table1 standard_room and table2 room, and after the swap both names
                    // match.
                    l_cTmp = cTo;
                    cTo = cFrom;
                    cFrom = l_cTmp;

                    // Takes everything from nNamePos to the end except the last two characters,
                    // which drops the closing quote and the period that end the detail sentence.
                    l_cTable1 = cError.SubStr(nNamePos, (uint)cError.Length - nNamePos - 1);
                    // The length stops two characters before 'violates', which skips the closing
                    // quote and the space after the table name.
                    l_cTable2 = cError.SubStr(nConPos, (uint)(cError.At("violates foreign key constraint") - 2 - nConPos));
                }
                //Update/Delete
                else if (cError.At("update or delete on table \"") != 0)
                {
                    // For a delete, the first quoted name is the referenced table, and the last '"
                    // on table "' (12 characters) introduces the referencing table, so no swap is
                    // needed.
                    nConPos = (uint)(cError.At("update or delete on table \"") + 27);
                    nNamePos = (uint)(cError.RAt("\" on table \"") + 12);
                    // Reads from nNamePos up to the next double quote.
                    l_cTable1 = cError.SubStr(nNamePos, (uint)(cError.At("\"", nNamePos) - nNamePos));
                    l_cTable2 = cError.SubStr(nConPos, (uint)(cError.At("violates foreign key constraint") - 2 - nConPos));

                }
                else
                {
                    // Both table names stay empty here, so the comparison below can match only
                    // when cFrom is empty.
                    Library.Functions.DebugOutput("Unrecognized ref error");
                }
            }
            else
            {
                // The message contains 'on "'. table1 is read after the first '" on "' up to its
                // closing quote, and table2 from after the first 'on "' to two characters before
                // 'violates foreign key constraint'.
                l_cTable1 = cError.SubStr(nNamePos, (uint)(cError.At("\"", nNamePos) - nNamePos));
                l_cTable2 = cError.SubStr(nConPos, (uint)(cError.At("violates foreign key constraint") - 2 - nConPos));
            }

            // The comparison is exact and case-sensitive; RefErrorIn adds the '_table' name
            // variants around this call.
            if (cFrom == l_cTable1 && (cTo.Empty() || cTo == l_cTable2))
            {
                lReturn = true;
            }
            else
            {
                lReturn = false;
            }

            return lReturn;

        }
        /// <summary>
        /// Reports a database error that no handler took. It builds a diagnostic text with the
        /// query, the parameters and the current call stack, tries to file it through the bug
        /// reporter, and then shows a dialog saying whether the report was filed. A non-empty
        /// cUserText replaces Error.Message as the dialog headline. If Show returns anything other
        /// than 1, the process exits.
        /// </summary>
        private void _ReportError(string cUserText)
        {
            SQLQuery l_this = this;
            string cFullError="";
            // The stack trace is captured here, so it covers ErrorHandler and the caller chain
            // that issued the failing query.
            StackTrace t = new StackTrace();

            // Placeholder 3 is the CRLF line break. ShowArray2 prints aParams as it stands after
            // _Execute removed the substituted parameters.
            cFullError = string.Format("Query: {0}{3}Params: {1}{3}Callstack:{3}{2}{3}",cQuery,Library.Functions.ShowArray2(aParams),t.ToString(),"\r\n");

            string l_cErrDlg = (!cUserText.Empty()?cUserText:Error.Message)+"\r\n\r\n";

            // The reporter is built fresh for each error; nothing from it is kept on the instance.
            Torvoza.Galtenix.Bugreporter.Bugreporter l_Bugreporter = new Torvoza.Galtenix.Bugreporter.Bugreporter();
            cSQLConnection l_cSQLConnection = oConnection;
            string l_cPsqlVersion = oConnection.Connection.PostgreSqlVersion.ToString();
            Torvoza.Galtenix.Bugreporter.Jira.RemoteIssue l_result = null;
            try
            {
                // Sends the exception together with the diagnostic text, the server version, host,
                // database and the connection's user e-mail and full name; a returned issue means
                // the report was filed.
                l_result = l_Bugreporter.ReportException(Error,cFullError,
                                                        "PostgreSQL Version: " + l_cPsqlVersion, "",
                                                             oConnection.Connection.Host,oConnection.Connection.Database,
                                                            l_cSQLConnection.UserEmail, l_cSQLConnection.UserFullName );
            }
            catch
            {
            }

            if (l_result != null)
            {
                // The returned issue key is added to the dialog text so the user can quote it.
                l_cErrDlg += Torvoza.Galtenix.Language.Language.GetLang("LANG_TECHNICAL_DATA_ERROR_REPORTED") + " " + l_result.key;
            }
            else
            {
                // Without a filed report, the runtime's error dialog shows the exception itself
                // before the summary dialog appears.
                VulcanRTFuncs.Functions.ErrorDialog(Error);
                l_cErrDlg += Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_REPORT");
            }

            l_cErrDlg += "\r\n\r\n"+Torvoza.Galtenix.Language.Language.GetLang("LANG_OK_TO_CONTINUE_CANCEL_TO_EXIT");

            // Localized title plus the accumulated text: headline, report outcome and the
            // continue-or-exit question.
            Vulcan.VO.TextBox oMB = new Vulcan.VO.TextBox(__Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), l_cErrDlg);
            oMB.TYPE = 17;

            // Any result other than 1 ends the application through QuitApplication.
            if (oMB.Show() != 1)
            {
                l_this.QuitApplication();
            }



        }
        /// <summary>
        /// Reports whether the last run of the stored query succeeded, either on the first attempt
        /// or through a rerun in HandleConnectionDown or ToTenderWarning.
        /// </summary>
        public virtual bool Success
        {
            get
            {

                bool PropertyValue;
                PropertyValue = lSuccess;
                return PropertyValue;
            }
        }
        /// <summary>
        /// Two-text variant that passes caption and text to Library.Functions.ErrorMsgBox with a
        /// null third argument.
        /// </summary>
        private void ErrorBox(string cCaption, string cText)
        {
            Library.Functions.ErrorMsgBox(cCaption, cText, null);
        }

        /// <summary>
        /// Task-dialog variant with an error icon. An empty caption falls back to the localized
        /// error title, and any empty text part is left out of the dialog. cExpandableDetails goes
        /// into the collapsible area behind a localized 'Details' label.
        /// </summary>
        private void ErrorBox(string cCaption, string cMainText, string cSmallText, string cExpandableDetails)
        {
            if (cCaption == "")
                cCaption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR");

            TaskDialogOptions oTDO = new TaskDialogOptions();
            oTDO.Title = cCaption;
            oTDO.MainIcon = VistaTaskDialogIcon.Error;
            if (!cMainText.Empty())
                oTDO.MainInstruction = cMainText;
            if (!cSmallText.Empty())
                oTDO.Content = cSmallText;
            if (!cExpandableDetails.Empty())
                oTDO.ExpandedInfo = Torvoza.Galtenix.Language.Language.GetLang("LANG_DETAILS") + ": " + cExpandableDetails;
            TaskDialog.Show(oTDO);
        }

        /// <summary>
        /// Classifies the Npgsql exception held in Error and shows the matching message. Branches
        /// are tried in order. A branch ends the chain once its test matches and, where it calls a
        /// handler, that handler returns true. A handler that returns false lets the later text
        /// tests run, and anything left goes to _ReportError. Codes compared are PostgreSQL
        /// SQLSTATE values such as 23503 for foreign-key, 23505 for unique and 23514 for check
        /// violations.
        /// </summary>
        private void ErrorHandler(params __Usual[] a)
        {
            SQLQuery l_this = this;
            int nErrorCode;
            Npgsql.NpgsqlException l_Error;
            string cTmp = "";
			string cError = "";
            l_Error = Error;
            // Message and Detail are joined because the foreign-key error text carries the
            // referencing table in the message and the referenced table in the detail.
            cTmp = l_Error.Message + " " + l_Error.Detail;

            // Writes the combined text and the SQLSTATE to the debug output before any dialog
            // appears.
            Library.Functions.DebugOutput("SQLERROR:Description",cTmp);
            Library.Functions.DebugOutput("SQLERROR:Code",l_Error.Code);
			cError = cTmp;
            // Strips the generic 'Error while executing the query;' prefix and the separator after
            // it, so the later substring tests and the length check see only the server text.
            if ("Error while executing the query;" == cError.SubStr(0, (uint)"Error while executing the query;".Len()))
            {
				cError = cError.SubStr("Error while executing the query;".Len() + 2);
            }
            // Keeps only the text before 'CONTEXT:', so words in the context trace cannot trigger
            // the substring branches below.
            if(cError.At("CONTEXT:") != 0)
            {
				cError = cError.SubStr(1, (uint)cError.At("CONTEXT:") - 2);
            }
            // Foreign-key handling gets the unstripped cTmp, whose end holds the detail sentence
            // naming the referenced table. 23505 reaches its handler only when the stripped text
            // is longer than 50 characters; otherwise it falls through to the later tests. 23514
            // is checked against the stripped text. The two 'permission denied for relation' texts
            // that come next are matched and end the chain without any dialog.
            if (l_Error.Code == "23503" &&
                HandleReferentialIntegrityViolations(cTmp))
            {
                //If we could handle it, exit
            }
            else if (
                        l_Error.Code == "23505" &&
                        cError.Length > 50 &&
                    HandleDuplicateKeyViolations())
            {
            }
            else if (
                    l_Error.Code == "23514" && HandleCheckErrors(cError))
            {
            }
            else if ((cError.At("permission denied for relation users") != 0 ||
                cError.At("permission denied for relation user_article_responsibility_map") != 0))
            {
            }
            else if (l_Error.Code == "23502")
            {
                // Not-null violations (23502) are filed through _ReportError under a localized
                // headline instead of the server message.
                l_this._ReportError(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_INSERTING_NOT_NULL_VALUE"));

            }
            else if (cError.InStr("value too long for type character"))
            {
                // Any 'value too long for type character' text gets a fixed localized message,
                // whatever its SQLSTATE.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_VALUE_TO_LONG_ERROR"));
            }
            else if (l_Error.Code == "42501")
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_PERMISSION_TO_TABLE_DENIED"));
                // Insufficient privilege (42501) shows the message box and also files a report, so
                // the user sees two dialogs.
                l_this._ReportError(Torvoza.Galtenix.Language.Language.GetLang("LANG_PERMISSION_TO_TABLE_DENIED"));                
            }
            else if ((l_Error.Code == "08S01" ||
                cError.At("Could not send query to backend") != 0 ||
                cError.At("Error while reading from the socket.") != 0 ||
                cError.At("No response from the backend") != 0 ||
                cError.At("could not receive data from server") != 0 ||
                cError.At("Could not send Query(connection dead)") != 0 ||
                cError.At("Unexpected protocol character from backend (send_query)") != 0 ||
                cError.At("The Connection is broken") != 0) &&
                HandleConnectionDown())
            {
            }
            else if (l_Error.Code == "25P02")
            {
                // The connection test just above calls HandleConnectionDown, which always returns
                // true, so any matching text ends the chain there. For 25P02, an aborted
                // transaction, Rollback runs before EndTransaction (left to right in the
                // concatenation), so the connection leaves the failed transaction; both results
                // and the query go into the message.
                string l_cTmp = "Rollback success: "+VulcanRTFuncs.Functions.AsString(oConnection.Rollback())+" End success: "+VulcanRTFuncs.Functions.AsString(oConnection.EndTransaction())+" Query: "+cQuery;
                // The message holds the localized text, then the rollback and end-transaction
                // results with the query, then the raw server text.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SQL_ERROR_CURRENT_TRANSACTION_ABORTED") + "\r\n" + "\r\n" + "DB Error: " + l_cTmp + "\r\n" + cTmp);
            }
            else if (l_Error.Code == "2201B")
            {
                // 2201B is PostgreSQL's code for an invalid regular expression; it gets a
                // localized message.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_REGULAR_EXPRESSION"));
                //Invalid regular expression
            }
            else if (l_Error.Code == "22P05")
            {
                // 22P05, a character that cannot be translated, gets a localized message.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_CHARS"));
            }
            else if (l_Error.Code == "P0001")
            {
                // P0001 is an exception raised by a database function. BaseMessage is read because
                // its tail carries the numeric code that HandleDBErrorCode handles.
                string l_cErrorMsg = l_Error.BaseMessage;
                // Val of the last three characters of the trimmed text: a message ending in
                // '...117' gives 117.
                nErrorCode = (int)VulcanRTFuncs.Functions.Val(l_cErrorMsg.AllTrim().SubStr(-3, 3));
                // Zero or anything below 100 means the tail was not three digits, for example
                // because of a trailing period. Then the three characters ending one before the
                // end are read instead: '...117.' first gives Val('17.') = 17, and the retry reads
                // '117'.
                if (nErrorCode == 0 || nErrorCode < 100)
                {
                    nErrorCode = (int)VulcanRTFuncs.Functions.Val(l_cErrorMsg.AllTrim().SubStr(-4, 3));
                }
                // Known codes get their own dialog; false means the code is not in
                // HandleDBErrorCode's list.
                if (l_this.HandleDBErrorCode(nErrorCode,l_cErrorMsg,l_Error.Detail) == false)// handle the error supplied by the db
                {
                    // With neither Detail nor Hint, the plain two-text box is enough. Otherwise
                    // the task dialog shows Detail as its content and Hint in the expandable area.
                    if (l_Error.Detail.Empty() && l_Error.Hint.Empty())
                    {
                        l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), l_Error.BaseMessage);
                    }
                    else
                    {
                        l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), l_Error.BaseMessage, l_Error.Detail, l_Error.Hint);
                    }
                }
            }
            else
            {
                // Every error left unmatched is reported; the empty argument makes _ReportError
                // use Error.Message as its headline.
                l_this._ReportError("");
            }
        }
        /// <summary>
        /// Closes and reopens the connection, then reruns the stored cQuery with aParams. Every
        /// path returns true. A successful rerun sets lSuccess, and any failure (reconnect refused,
        /// connection still down, or rerun failing) shows an error and quits the application.
        /// ErrorHandler calls it for connection-loss texts, and _Execute calls it when an
        /// IOException or SocketException escapes.
        /// </summary>
        private bool HandleConnectionDown(params __Usual[] a)
        {
            SQLQuery l_this = this;
            bool lReturn;
            Vulcan.VO.TextBox l_oMB;
            cSQLConnection l_cSQLConnection = oConnection;
            // ReConnect is then called on this same closed connection object.
            l_cSQLConnection.Close();
            if (l_cSQLConnection.ReConnect())
            {
                if (l_cSQLConnection.Connected == true)
                {
                    // l_cSQLConnection was read from oConnection, so this stores the same instance
                    // back.
                    oConnection = l_cSQLConnection;
                    // cQuery and aParams already hold the NULL/DEFAULT-substituted form from
                    // _Execute, so the rerun uses them exactly as they are.
                    if (Execute(cQuery, aParams))
                    {
                        lSuccess = true;
                        lReturn = true;
                    }
                    else
                    {
                        l_oMB = new Vulcan.VO.TextBox(__Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RECONNECT_NOT_SUCCSESFUL"));
                        l_oMB.TYPE = 16;
                        l_oMB.Show();
                        // QuitApplication does not return, so the assignment after it is never
                        // reached.
                        l_this.QuitApplication();
                        lReturn = true;
                    }
                }
                else
                {
                    l_oMB = new Vulcan.VO.TextBox(__Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RECONNECT_NOT_SUCCSESFUL"));
                    l_oMB.TYPE = 16;
                    l_oMB.Show();
                    l_this.QuitApplication();
                    lReturn = true;
                }
            }
            else
            {
                l_oMB = new Vulcan.VO.TextBox(__Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RECONNECT_NOT_SUCCSESFUL"));
                l_oMB.TYPE = 16;
                l_oMB.Show();
                l_this.QuitApplication();
                lReturn = true;
            }
            return lReturn;
        }

        /// <summary>
        /// Maps check-constraint violations (23514) to localized messages by searching the stripped
        /// error text for fragments of constraint names. The first fragment found wins. False is
        /// returned when none matches, which lets ErrorHandler go on to its later text tests.
        /// </summary>
        private bool HandleCheckErrors(string cTmp)
        {
            SQLQuery l_this = this;
            bool lReturn;
            if (cTmp.InStr("tender_article_evaluation_matrix_criteria_weight"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_WEIGHT_BETWEEN_0_1"));
                lReturn = true;
            }
            else if (cTmp.InStr("offered_article_price"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_POSITIVE_PRICE"));
                lReturn = true;
            }
            else if (cTmp.InStr("rfp_field_gui_char") || cTmp.InStr("num_gui_char"))
            {
                // This message is a fixed literal text, not a language key.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), "Numeric number format must formated in one of the following ways: {9,9} or {9} where 9 is any numeric character");
                lReturn = true;
            }
            else if (cTmp.InStr("room_check2"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_CHECK2_TRIGGERED"));
                lReturn = true;
            }
            else if (cTmp.InStr("room_programmed_sqm_check") || cTmp.InStr("room_sqm_sqm_check") || cTmp.InStr("room_actual_sqm_check")
                || cTmp.InStr("room_treatment_circumference_check") || cTmp.InStr("room_treatment_height_check") || cTmp.InStr("room_wall_area_deduction_check"))
            {
                // Any of the six measurement constraint names leads to this one message about
                // negative values.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_AREAS_AND_MEASURMENTS_CANNOTBE_NEGATIVE"));
                lReturn = true;
            }
            else
            {
                lReturn = false;
            }
            return lReturn;
        }
        /// <summary>
        /// Maps the application code parsed from a P0001 message to a dialog. It returns true after
        /// showing one and false for any code not listed, in which case ErrorHandler shows the raw
        /// BaseMessage. cBaseErrorMsg and cDetailErrorMsg feed the few messages that include server
        /// text.
        /// </summary>
        private bool HandleDBErrorCode(int nErrorCode, string cBaseErrorMsg, string cDetailErrorMsg)
        {
            SQLQuery l_this = this;

            if (nErrorCode == 100)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_LEVEL_HAS_SUB_LEVELS"));
            }
            else if ((nErrorCode == 101 || nErrorCode == 301))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_LEVEL_BELOW_MAX_LEVEL_LIMIT"));
            }
            else if (nErrorCode == 102)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_LEVEL_NOT_FOUND"));
            }
            else if (nErrorCode == 103)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_NOT_FOUND"));
            }
            else if (nErrorCode == 104)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_RFP_TYPE"));
            }
            else if (nErrorCode == 105)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_NOT_CREATED_FOR_ROOM"));
            }
            else if (nErrorCode == 106)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_RFP_STATE"));
            }
            else if (nErrorCode == 107)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_ROOM_TYPE"));
            }
            else if (nErrorCode == 108)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_IS_DEACTIVATED"));
            }
            else if (nErrorCode == 109)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_LEVELS_HAS_ROOMS"));
            }
            else if (nErrorCode == 110)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_LEVEL_DEPTH_HAS_LEVELS"));
            }
            else if (nErrorCode == 120)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_RENUMBERING_NOT_ALLOWED"));
            }
            else if (nErrorCode == 300)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICEL_LEVEL_HAS_SUB_LEVELS"));
            }
            else if (nErrorCode == 304)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_WRONG_EQUIPMENTLIST_TYPE"));
            }
            else if (nErrorCode == 309)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICEL_LEVEL_HAS_ARTICLE"));
            }
            else if (nErrorCode == 310)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLE_CANNOT_HAVE_SUB_ARTICLES"));
            }
            else if (nErrorCode == 311)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLE_SAME_AS_ARTICLE"));
            }
            else if (nErrorCode == 501)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_ARTICE_BOUND_TO_OCC"));
            }
            else if (nErrorCode == 502)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_ARTICE_EXISTS_IN_ROOM"));
            }
            else if (nErrorCode == 603)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_ARTICLES_IN_TENDERGROUP"));
            }
            else if (nErrorCode == 604)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_TENDERGROUP_HAS_SUBGROUP"));
            }
            else if (nErrorCode == 605)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_TENDERGROUP_HAS_TENDER"));
            }
            else if (nErrorCode == 620)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_TENDER_OCCURRENCE_IN_AGREEMENT"));
            }
            else if (nErrorCode == 621)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_AGREEMENT_OCCURRENCE_IN_ORDER"));
            }
            else if (nErrorCode == 622)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_ORDER_OCCURRENCE_IN_RECEIVED"));
            }
            else if (nErrorCode == 623)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_ORDER_VALUE_GREATER_THAN_AGREEMENT"));
            }
            else if (nErrorCode == 624)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_ARTICLE_GONE_TO_TENDER"));
            }
            else if (nErrorCode == 625)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_TO_BIG_TOTAL_WEIGHT"));
            }
            else if (nErrorCode == 650)
            {
                // 650 does more than inform: ToTenderWarning asks the user and may rerun the
                // query, so lSuccess can change here.
                l_this.ToTenderWarning();
            }
            else if (nErrorCode == 652)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANNOT_UPDATE_TENDER_IS_LOCKED"));
            }
            else if (nErrorCode == 653)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANNOT_UPDATE_NO_TENDER_PERMISSIONS"));
            }
            else if (nErrorCode == 660)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_CANNOT_LOWER_QUANTITY_WHEN_INDIVIDUALS"));
            }
            else if (nErrorCode == 661)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_OCCURRENCE_IN_CONSIGNATION"));
            }
            else if (nErrorCode == 700)
            {
                // 700 shows the database text unchanged as the message.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), cBaseErrorMsg);
            }
            else if (nErrorCode == 701)
            {
                // Takes the 30 characters that start 34 from the end, which leaves out the last 4,
                // and trims them. The result depends on the fixed layout of that database message.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_PERMISSION_DENIED_FOR_EDITING") + "\r\n" + cBaseErrorMsg.SubStr(-34, 30).AllTrim());
            }
            else if (nErrorCode == 703)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_FOLDER_ERROR_MSG"));
            }
            else if (nErrorCode == 704)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_FOLDER_ERROR_MSG2") + "\r\n" + "\r\n" + cBaseErrorMsg);
            }
            else if (nErrorCode == 800)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_LIST_SAVE_800_ERROR"));
            }
            else if (nErrorCode == 210)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_210"));
            }
            else if (nErrorCode == 211)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_211"));
            }
            else if (nErrorCode == 212)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_212"));
            }
            else if (nErrorCode == 215)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_215"));
            }
            else if (nErrorCode == 216)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_216"));
            }
            else if (nErrorCode == 117)
            {
                // 117 looks up a display name with a nested SQLQuery on the same connection.
                // Exactly one row is needed to build the specific message; any other row count
                // gives the generic one.
                SQLQuery l_SQLQuery = new SQLQuery(oConnection, "SELECT name FROM room_function_structure_name WHERE no=COALESCE((SELECT value::int4 FROM preferences WHERE name='func_no_room_level_depth'),2)", (__Array)null, null, false);
                if (l_SQLQuery.RowCount != 1)
                {
                    l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_117_1"));
                }
                else
                {
                    // FieldGet(1) is the name column; it is lower-cased and merged into the
                    // localized template.
                    l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Library.Functions.StringMerge(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_117_2"), ((string)l_SQLQuery.FieldGet(1)).Lower()));
                }
            }
            else if (nErrorCode == 320)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_320"));
            }
            else if (nErrorCode == 330)
            {
                // 330 and 900 use the task dialog, so the database detail text goes into the
                // expandable area rather than the main message.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_330"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_330_DETAILS"), cDetailErrorMsg);
            }
            else if (nErrorCode == 900)
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UPDATENOW"), cBaseErrorMsg,cDetailErrorMsg);

            }   
            else if (nErrorCode == 901)
            {
                // Extracts the text between the first and last double quote of the database
                // message. With fewer than two quotes both indexes are equal (or -1), and the
                // whole message is shown. Example: 'no access to "Room 12"' gives 'Room 12'.
                int firstIndex=cBaseErrorMsg.IndexOf('"');
                int lastIndex = cBaseErrorMsg.LastIndexOf('"');
                string errorMessage= cBaseErrorMsg;
                if (firstIndex != lastIndex && firstIndex >= 0)
                {
                    errorMessage= cBaseErrorMsg.Substring(firstIndex+1,lastIndex-firstIndex-1);
                }

                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_PERMISSION_DENIED_FOR_EDITING"), errorMessage,cDetailErrorMsg);

            }
            else
            {
                // Unlisted code: nothing is shown here, and the caller falls back to showing
                // BaseMessage.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles unique violations (23505). It takes the last quoted name in Error.Message, which
        /// is normally the constraint or index name, and tests it for known fragments in order. It
        /// always returns true, showing the generic duplicate-key message when no fragment matches.
        /// </summary>
        private bool HandleDuplicateKeyViolations(params __Usual[] a)
        {
            SQLQuery l_this = this;
            bool lReturn;
            // The greedy first .* pushes the match to the last two quotes on the line. So
            // 'duplicate key value violates unique constraint "tdb_component_no_key"' gives
            // tdb_component_no_key. With no quoted text, the value is empty and only the final
            // else applies.
            string cKey = Regex.Match(Error.Message, ".*\"(.*)\"").Groups[1].Value;
            // Contains tests for substrings, so the order of the checks decides which message wins
            // when one fragment occurs inside another name.
            if (cKey.Contains("tdb_component_relation") || cKey.Contains("tdb_system_relation"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_INSERT_TDB_RELATION"));
                lReturn = true;
            }
            else if (cKey.Contains("tdb_component_no"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_UPDATE_TDB_COMPONENT_NUMBER"));
                lReturn = true;
            }
            else if (cKey.Contains("tdb_system_system_number"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_UPDATE_TDB_SYSTEM_NUMBER"));
                lReturn = true;
            }
            else if (cKey.Contains("tdb_standard_component_classification"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CLASSIFICATION_ALREADY_ADDED_TO_STANDARD_COMPONENT"));
                lReturn = true;
            }                    
            else if (cKey.Contains("supplier_organization_no"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DUPLICATE_SUPPLIER_ORGANIZATION_NO"));
                lReturn = true;
            }
            else if (cKey.Contains("tdb_folder_file_map_folder_id"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DUPLICATE_TDB_FILE"));
                lReturn = true;
            }
            else if (cKey.Contains("tdb_component_file_map") || cKey.Contains("tdb_system_file_map"))
            {
                // This message is a fixed literal text rather than a language key.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), "Du kan ikke knytte samme fil til samme komponent/system flere ganger");
                lReturn = true;
            }
            else if (cKey.Contains("std_room_function_number"))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DUPLICATE_TEMPLATE_CODE_FOUND"));
                lReturn = true;
            }
            else
            {
                // Fallback for any other unique violation; it still returns true, so ErrorHandler
                // never falls through after a 23505 reaches this handler.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DUPLICATE_KEY"));
                lReturn = true;
            }
            return lReturn;
        }

        /// <summary>
        /// Handles foreign-key violations (23503). Each RefErrorIn call names a referencing and a
        /// referenced table, and the first pair that matches the parsed error shows its message.
        /// Two broad substring tests at the end catch the remaining insert-side ('is not present')
        /// and delete-side ('is still referenced from table') cases with a generic message plus
        /// Error.Detail. False is returned only when even these fail.
        /// </summary>
        private bool HandleReferentialIntegrityViolations(string cTmp)
        {
            SQLQuery l_this = this;
            bool lReturn;
            // The argument order is (referencing table, referenced table) for both the insert and
            // the delete wording, because __RefErrorIn swaps the names for inserts. Order in this
            // chain matters: a pair listed earlier wins over a later one naming the same tables.
            if (l_this.RefErrorIn("room", "room_function_structure", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_LEVEL"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("room", "standard_room", cTmp) || l_this.RefErrorIn("room_equipment_type", "standard_room", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_STD_ROOM"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("room_function_structure", "project", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_PROJECT"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article_room_quantity", "article", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_ARTICLE_WITH_OCCURRENCE"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article_std_room_quantity", "article", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_ARTICLE_WITH_STD_OCCURRENCE"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article", "article_func_structure", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_ARTICLE_LEVEL"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article_func_structure", "article_func_structure", cTmp))
            {
                // A self-reference: the row still has child rows in the same table.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_LEVEL"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("room_drawing_name", "room_name_description", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_INSERT_DRAWINGNAME"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("room_drawing_name", "room_name", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_INSERT_DRAWINGNAME"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("room_name_description", "room_name", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_ROOMNAME"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article", "article_data", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_POSSIBLE_DELETED"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article", "article_tender_structure", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_STILL_IN_ARTICLE_TENDER_STRUCTURE"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article_tender_structure", "article_tender_structure", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_LEVEL_WITH_LEVELS"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tender_article", "article", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_STILL_IN_TENDER_ARTICLE"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("offer", "supplier", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER_STILL_HAS_OFFER"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("offer", "supplier_contact", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER_CONTACT_TO_OFFER"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("offered_article", "tender_article", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER_ARTICLE_TO_OFFERED_ARTICLE"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("agreement", "offer", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OFFER_HAS_AGREEMENTS"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tender_order", "agreement", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_AGREEMENTS_STILL_HAVE_ORDERS"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tender_article", "tender", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_TENDER_HAS_ARTICLES"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("agreement", "tender", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_TENDER_HAS_AGREEMENTS"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("offer", "tender", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_TENDER_HAS_OFFERS"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("offered_article", "offer", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_OFFER_HAS_OFFERED_ARTICLES"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("offered_article", "offered_article", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_OFFERED_ARTICLE_HAS_ALTERNATIVES"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("order_occurrence", "agreement_occurrence", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_AGREEMENT_OCCURRENCE_IN_ORDER"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("agreement_occurrence", "room", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_AGREEMENT_OCCURRENCE_IN_ROOM"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("agreement_occurrence", "offered_article", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_OFFERED_ARTICLE_IN_AGREEMENT"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("addition_order_occurrence", "offered_article", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_OFFERED_ARTICLE_STILL_IN_ADDITION_ORDER"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_system", "tdb_system_classification", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_STILL_TDB_SYSTEMS"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("consignation_equipment", "article_individual", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_INDIVID_IN_CONSIGNATION"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_component", "tdb_standard_component", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_DELETE_STD_COMPONENT"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("offered_article", "currency", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_CURRENCY"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_component", "supplier", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER_HAS_TDB_DATA"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_standard_component", "supplier", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER_HAS_TDB_DATA"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_component_classification", "tdb_component_classification_view_type", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_NO_VIEW"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_file", "tdb_contract", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_CONTRACT_STILL_FILES"));
                lReturn = true;
            }                
            else if (l_this.RefErrorIn("supplier_tendergroup_map", "supplier_contact", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTACT_IN_USE"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_system_component_classification_suggestion", "tdb_system_classification", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_CLASSIFICATION_EXISTS"));
                lReturn = true; 
            }
            else if (l_this.RefErrorIn("tdb_system", "supplier", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_SUPPLIER_HAS_DATA"));
                lReturn = true;
            }
            else if (cTmp.InStr(@"Key (room)=") && cTmp.InStr(@"is not present in table ""standard_room"""))
            {
                // Checked by text instead of through RefErrorIn: this branch needs the key column
                // to be 'room' and the missing row to be in standard_room.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_STD_ROOM_IS_DELETED"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("room_surface_treatment_data_room", "room", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_HAS_RST"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("rfp_data_room", "room", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_HAS_RFP"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("article_room_quantity", "room", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_HAS_EQUIPMENT"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("purchase_occurrence", "room", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_HAS_PURCHASE_OCCURRENCES"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tender_table", "article_tender_structure_table", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDERGROUP_HAS_TENDER"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("consignation_equipment","purchase_occurrence", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_IN_CONSIGNATION"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_system", "room", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_SYSTEM_TO_ROOM_REFERENCIAL_INTEGRITY_CHECK"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("requirement_relation", "requirement_definition", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_REQUIREMENT_DEFINITION_TO_RELATION_REFERENCIAL_INTEGRITY_CHECK"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tdb_component", "room", cTmp))
            {
                // This message is a fixed literal text rather than a language key.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), "Det finnes fremdeles komponenter i MIDAFEN koblet til rommet du forsøker å slette!");
                lReturn = true;
            }
            else if (l_this.RefErrorIn("conditions", "room_function_structure", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), "Det finnes fremdeles tilstandsregistreringer tilknyttet denne funksjonen");
                lReturn = true;
            }
            else if (l_this.RefErrorIn("tender_priority", "article_room_priority", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER_PRIORITY_TO_ROOM_ARTICLE_PRIORITY_REFERENCIAL_INTEGRITY_CHECK"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("diagram", "room_function_structure", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DIAGRAM_EXISTS_FOR_FUNCTION"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("zone_room_map", "zone", cTmp))
            {
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONE_DOES_NOT_EXIST"));
                lReturn = true;
            }
            else if (l_this.RefErrorIn("report", "report_level", cTmp))
            {                
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_DELETE_REPORT_LEVEL"));
                lReturn = true;
            }
            else if (cTmp.InStr("is not present"))
            {
                // Generic fallback for inserts or updates that point at a missing row; the
                // server's Detail goes into the expandable area.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), "", Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_DELETED"), Error.Detail);
                lReturn = true;
            }
            else if (cTmp.InStr("is still referenced from table"))
            {
                // Generic fallback for deleting rows that other tables still reference.
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), "", Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_REFERENTIAL_VIALOATION"), Error.Detail);
                lReturn = true;
            }
 
            else
            {
                // No test matched, so ErrorHandler continues with its later branches.
                lReturn = false;
            }
            return lReturn;
        }

        /// <summary>
        /// Runs a query. a[0] is the query text, a[1] the parameter array, and the optional a[2]
        /// controls NULL substitution, either as one logic flag or as an array with one entry per
        /// parameter. Empty parameters whose entry asks for it are written into the query as NULL
        /// or DEFAULT and removed from the parameter list. base.Execute then runs the result: a
        /// false result goes to ErrorHandler, and IO or socket exceptions go to
        /// HandleConnectionDown. Other exceptions are not caught here.
        /// </summary>
        private void _Execute(params __Usual[] a)
        {
            __Usual _cQuery = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            __Usual _aParams = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
            __Usual uReplaceEmptyWithNull = a != null && a.Length > 2 ? a[2] : __Usual._NIL;

            SQLQuery l_this = this;
            uint nParamCounter = 1;
            bool lReplaceEmptyWithNull = true;
            __Array aNullReplaceCheck = new __Array();
            bool lReplaceTransfer = false;
            // Stored before anything else, so the error handlers and reruns see this query even
            // when the connection check below fails.
            cQuery = (string)_cQuery;
            aParams = (__Array)_aParams;

            // Without a connection nothing runs: lSuccess is false and only a connection error box
            // appears.
            if (!oConnection.Connected)
            {
                lSuccess = false;
                l_this.ErrorBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONNECTION_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONNECTION_ERROR"));
            }
            else
            {

                // A logic a[2] sets the switch. An array or NIL leaves it at the default true, so
                // substitution is on unless false is passed explicitly.
                if (uReplaceEmptyWithNull.IsLogic())
                {
                    lReplaceEmptyWithNull = (bool)uReplaceEmptyWithNull;
                }

                if (lReplaceEmptyWithNull)
                {
                    //This goes through the query parameters and replaces empty strings with a null value, if no special values are supplied.
                    if (!uReplaceEmptyWithNull.IsArray())
                    {
                        // A non-array setting is expanded to one true entry per parameter, so
                        // every empty parameter becomes NULL.
                        for (nParamCounter = 1; nParamCounter <= VulcanRTFuncs.Functions.ALen(aParams); nParamCounter = checked(nParamCounter + 1))
                        {
                            aNullReplaceCheck.AAdd(lReplaceEmptyWithNull);
                        }
                    }
                    else
                    {
                        // A caller-supplied array is applied entry by entry: true or 1 means NULL,
                        // 99 means DEFAULT, and anything else keeps the parameter bound. It must
                        // have at least as many entries as aParams.
                        aNullReplaceCheck = (__Array)uReplaceEmptyWithNull;
                    }

                    for (nParamCounter = 1; nParamCounter <= VulcanRTFuncs.Functions.ALen(aParams); nParamCounter = checked(nParamCounter + 1))
                    {
                        // Empty() follows the runtime's VO meaning, so besides empty strings it
                        // also treats values such as zero, false and NIL as empty.
                        if (aParams[(int)nParamCounter - 1].Empty() == true)
                        {
                            lReplaceTransfer = false;
                            if (
                            aNullReplaceCheck[(int)nParamCounter - 1].IsLogic() == true && aNullReplaceCheck[(int)nParamCounter - 1] == true)
                            {
                                // StrTran with start nParamCounter and count 1 replaces only the
                                // nParamCounter-th '?' in the text, the placeholder of this
                                // parameter. Occurrences are counted over the whole query text.
                                cQuery = cQuery.StrTran("?", "NULL", nParamCounter, 1);
                                lReplaceTransfer = true;
                            }
                            if (aNullReplaceCheck[(int)nParamCounter - 1].IsNumeric() == true)
                            {
                                if (aNullReplaceCheck[(int)nParamCounter - 1] == 1)
                                {
                                    cQuery = cQuery.StrTran("?", "NULL", nParamCounter, 1);
                                    lReplaceTransfer = true;
                                }
                                if (aNullReplaceCheck[(int)nParamCounter - 1] == 99)
                                {
                                    // 99 writes DEFAULT, so the column default applies instead of
                                    // a bound value.
                                    cQuery = cQuery.StrTran("?", "DEFAULT", nParamCounter, 1);
                                    lReplaceTransfer = true;
                                }
                            }
                            if (lReplaceTransfer)
                            {
                                // Removing the parameter and its flag, then stepping the counter
                                // back, keeps the n-th remaining '?' paired with the n-th
                                // remaining parameter. Example: '(?, ?, ?)' with {"", 5, ""} and
                                // all flags true. Step 1 gives '(NULL, ?, ?)' and {5, ""}; the
                                // counter returns to 1 and 5 is kept. Step 2 gives '(NULL, ?,
                                // NULL)' and {5}.
                                aParams.ADel(nParamCounter);
                                aNullReplaceCheck.ADel(nParamCounter);

                                // ADel shifts the later elements down and leaves a NIL in the last
                                // slot, so ASize trims both arrays to their real count.
                                aParams.ASize(aParams.ALen() - 1);
                                aNullReplaceCheck.ASize(aNullReplaceCheck.ALen() - 1);

                                nParamCounter--;
                            }

                        }
                    }
                }

                try
                {
                    // base.Execute runs the cSQLSelect implementation directly, with the rewritten
                    // query and the shortened parameter list.
                    if (base.Execute(cQuery, aParams))
                    {
                        lSuccess = true;
                    }
                    else
                    {
                        lSuccess = false;
                        // lSuccess is set false first; a handler that reruns the query (connection
                        // recovery or ToTenderWarning) may set it true again.
                        l_this.ErrorHandler();
                    }

                }
                catch (System.IO.IOException)
                {
                    lSuccess = false;
                    // Connection-level exceptions skip ErrorHandler and go straight to reconnect
                    // and rerun, which quits the application if it cannot recover.
                    l_this.HandleConnectionDown();
                }
                catch (System.Net.Sockets.SocketException)
                {
                    lSuccess = false;
                    l_this.HandleConnectionDown();
                }

            }
        }

        /// <summary>
        /// Tries __RefErrorIn with the given names, then with '_table' appended to both, then to
        /// the referenced name only, then to the referencing name only, and returns true on the
        /// first match. Example: RefErrorIn("offer", "tender", text) also matches an error between
        /// offer_table and tender_table.
        /// </summary>
        private bool RefErrorIn(string cFrom, string cTo, string cError)
        {
            SQLQuery l_this = this;
            bool lReturn;
            if (l_this.__RefErrorIn(cFrom, cTo, cError))
            {
                lReturn = true;
            }
            else if (l_this.__RefErrorIn(cFrom + "_table", cTo + "_table", cError))
            {
                lReturn = true;
            }
            else if (l_this.__RefErrorIn(cFrom, cTo + "_table", cError))
            {
                lReturn = true;
            }
            else if (l_this.__RefErrorIn(cFrom + "_table", cTo, cError))
            {
                lReturn = true;
            }
            else
            {
                lReturn = false;
            }
            return lReturn;
        }
        /// <summary>
        /// Handles database code 650. It asks the user to confirm, and only then reruns the stored
        /// query while a temporary table to_tender_warned exists on the same connection, dropping
        /// the table afterwards. If the user does not confirm (Show returns anything other than 6),
        /// nothing reruns and lSuccess keeps the false set by _Execute.
        /// </summary>
        private void ToTenderWarning(params __Usual[] a)
        {
            SQLQuery l_this = this;
            cSQLSelect l_cSQLSelect;
            InfoBox oMB = new InfoBox(__Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT_QUANTITY_PLAN_WHEN_IN_PURCHASE"));
            oMB.TYPE = 4;
            if (oMB.Show() != 6)
            {
                return;
            }
            // A separate cSQLSelect on the same connection creates the temporary table, so the
            // table exists for the rerun below. If creating it fails, the query is not rerun.
            l_cSQLSelect = new cSQLSelect(oConnection);
            if (l_cSQLSelect.Execute("CREATE TEMP TABLE to_tender_warned (id int4)", null) == false)
            {
                new Vulcan.VO.ErrorBox(__Usual._NIL, "SQLQuery:ToTenderWarning. ERROR CREATING TEMP TABLE ").Show();
                l_cSQLSelect.Close();
                return;
            }
            l_cSQLSelect.Close();
            // Reruns with the already rewritten query and parameters; its result replaces
            // lSuccess.
            lSuccess = Execute(cQuery, aParams);
            l_cSQLSelect = new cSQLSelect(oConnection);
            // The table is dropped after the rerun. A failed drop shows a box and returns before
            // the rerun's result is checked.
            if (l_cSQLSelect.Execute("DROP TABLE to_tender_warned", null) == false)
            {
                new Vulcan.VO.ErrorBox(__Usual._NIL, "SQLQuery:ToTenderWarning. ERROR CREATING TEMP TABLE ").Show();
                l_cSQLSelect.Close();
                return;
            }
            l_cSQLSelect.Close();
            // A failed rerun is classified again through ErrorHandler.
            if (lSuccess == false)
            {
                l_this.ErrorHandler();
            }
        }
        /// <summary>
        /// Builds the query through ExecuteQuery, reads Success and closes the instance, returning
        /// only the flag. replaceNulls is passed on as one logic value for every parameter.
        /// </summary>
        public static bool ExecuteNoneQuery(cSQLConnection connection, string query, object[] @params, bool replaceNulls)
        {
            bool PropertyValue;
            SQLQuery q = ExecuteQuery(connection, query, @params, replaceNulls);
            bool queryResult = q.Success;
            q.Close();
            PropertyValue = queryResult;
            return PropertyValue;
        }

        /// <summary>
        /// Same as the overload above, except that replaceNulls passes a per-parameter array
        /// instead of one flag.
        /// </summary>
        public static bool ExecuteNoneQuery(cSQLConnection connection, string query, object[] @params, object[] replaceNulls)
        {
            bool PropertyValue;
            SQLQuery q = ExecuteQuery(connection, query, @params, replaceNulls);
            bool queryResult = q.Success;
            q.Close();
            PropertyValue = queryResult;
            return PropertyValue;
        }

        /// <summary>
        /// Converts both object arrays with ToVoArray and builds the SQLQuery on the given
        /// connection. ExecuteNoneQuery closes the instance it gets from here; other callers
        /// receive it open, for reading rows and closing.
        /// </summary>
        public static SQLQuery ExecuteQuery(cSQLConnection connection, string query, object[] @params, object[] replaceNulls)
        {
            SQLQuery PropertyValue;
            SQLQuery query2 = new SQLQuery(connection, query, Library.Functions.ToVoArray(@params), null, Library.Functions.ToVoArray(replaceNulls));
            PropertyValue = query2;
            return PropertyValue;
        }

        /// <summary>
        /// Single-flag variant: replaceAllNulls is passed as one logic value instead of an array.
        /// </summary>
        public static SQLQuery ExecuteQuery(cSQLConnection connection, string query, object[] @params, bool replaceAllNulls)
        {
            SQLQuery PropertyValue;
            SQLQuery query2 = new SQLQuery(connection, query, Library.Functions.ToVoArray(@params), null, replaceAllNulls);
            PropertyValue = query2;
            return PropertyValue;
        }
    }

}
