/*
 * Builds and stores a saved search made of FROM, LEFT FROM and WHERE fragments with positional "?"
 * parameters. AddWhereCondition and AddExistingQueryPart build up the SQL together with a readable
 * description. _GetPartAsText inlines the parameters as literals. Save writes those inlined texts
 * to report_saved, so Load reads back complete SQL and starts with empty parameter arrays. The
 * current user's name and admin rights decide the stored owner and whether a loaded search is
 * editable.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Library;
using RT = VulcanRTFuncs.Functions;
using Lib = global::Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SearchViewWindowResult : QueryPartsResult
	{
		// yes/no buttons with a question icon
		private const uint SaveAsAdminBoxType = 36u;
		private const int AnswerYes = 6;

		protected __Array aWhereParams;

		protected string cWherePart = "";
		protected string cWhereConditionDescription = "";
		protected string cSavedReportType = "";

		public SearchViewWindowResult(int nId, Project oProject) : base(nId, oProject)
		{
			aWhereParams = new __Array(new __Usual[0]);
		}

		/// <summary>
		/// Copies the text fields and clones the WHERE parameter array, so conditions later added
		/// to the copy leave the original's parameters untouched.
		/// </summary>
		public SearchViewWindowResult(SearchViewWindowResult oBasedOn) : base(oBasedOn)
		{
			cWherePart = oBasedOn.cWherePart;
			cWhereConditionDescription = oBasedOn.cWhereConditionDescription;
			aWhereParams = RT.AClone(oBasedOn.aWhereParams);
			cSavedReportType = oBasedOn.cSavedReportType;
		}

		/// <summary>
		/// Replaces each "?" in turn with a literal; for example, "a=? AND b=?" with {5, "O'Neil"}
		/// gives "a=5 AND b=E'O\'Neil'". Booleans become TRUE or FALSE, numbers use the invariant
		/// culture, dates become quoted DToS text (YYYYMMDD), and anything else is treated as a
		/// string.
		/// </summary>
		public virtual string _GetPartAsText(string cQueryPart, __Array aParams)
		{
			string cPartText = cQueryPart;

			string cValue;
			int nSearchFrom = 0;

			for (uint i = 1; i <= RT.ALen(aParams); i++)
			{
				cValue = "";

				__Usual oValue = aParams.__GetElement((int)i - 1);

				if (RT.IsLogic(oValue))
				{
					if ((bool)oValue)
					{
						cValue = "TRUE";
					}
					else
					{
						cValue = "FALSE";
					}
				}
				else if (RT.IsNumeric(oValue))
				{
					cValue = ((double)Lib.FromDBToFloat(oValue)).ToString(CultureInfo.InvariantCulture);
				}
				else if (RT.IsDate(oValue))
				{
					cValue = "'" + RT.DToS((__VODate)oValue) + "'";
				}
				else
				{
					if (!RT.IsString(oValue))
					{
						Lib.DebugOutput("WARNING: Not string, but assuming string");
						cValue = RT.AsString(oValue);
					}
					else
					{
						cValue = (string)oValue;
					}

					// Backslashes are doubled before quotes are escaped, so the backslash added in
					// front of a quote is not doubled again.
					cValue = RT.StrTran(cValue, "\\", "\\\\");
					cValue = RT.StrTran(cValue, "'", "\\'");

					// Any backslash in the escaped text switches to the E'...' form, so the server
					// reads the backslash escapes instead of taking them literally.
					if (RT.At("\\", cValue) != 0u)
					{
						cValue = "E'" + cValue + "'";
					}
					else
					{
						cValue = "'" + cValue + "'";
					}
				}

				int nPos = cPartText == null ? -1 : cPartText.IndexOf('?', nSearchFrom);
				if (nPos >= 0)
				{
					cPartText = cPartText.Substring(0, nPos) + cValue + cPartText.Substring(nPos + 1);
					// The search resumes after the inserted literal, so a "?" inside a substituted
					// value is never replaced by a later parameter. Placeholders beyond the
					// parameter count stay as "?", and surplus parameters are ignored.
					nSearchFrom = nPos + (cValue ?? "").Length;
				}
			}

			return cPartText;
		}

		public virtual void AddExistingQueryPart(SearchViewWindowResult oRestrictionToAdd)
		{
			string cPart = "";

			// A restriction that has an ID is only logged here; its parts are still merged below.
			if (!RT.Empty(oRestrictionToAdd.ID))
			{
				Lib.DebugOutput("ERROR - not supported saved searches.. I think");
			}

			cPart = RT.AllTrim(oRestrictionToAdd.FromPart);
			if (!RT.Empty(cPart))
			{
				// Drops the first four characters of the trimmed FROM part before passing it on;
				// the LEFT FROM part below drops its first nine.
				AddFromPart(RT.SubStr(cPart, 5), oRestrictionToAdd.FromParams);
			}

			cPart = RT.AllTrim(oRestrictionToAdd.LeftFromPart);
			if (!RT.Empty(cPart))
			{
				AddLeftFromPart(RT.SubStr(cPart, 10), oRestrictionToAdd.LeftFromParams);
			}

			cPart = RT.AllTrim(oRestrictionToAdd.WherePart);
			if (!RT.Empty(cPart))
			{
				// Merged conditions are always joined with AND and keep their own description
				// text.
				AddWhereCondition("AND", cPart, oRestrictionToAdd.WhereParams, "", "", oRestrictionToAdd.WhereConditionDescription);
			}
		}

		public virtual void AddWhereCondition(string cConditionType, string cSQLCondition, __Array aParams, string cAttribName, string cOperatorValue, string cTextValue)
		{
			// A connector goes only between conditions. A first call ("AND", "a=?", {1}, "Name",
			// "=", "x") gives "(a=?)" and "Name = x". A second call with "OR" gives "(a=?) OR
			// (b=?)" and adds a localized OR to the description.
			if (!RT.Empty(cWherePart))
			{
				cWherePart += " " + cConditionType + " ";
				if (cConditionType == "AND")
				{
					cWhereConditionDescription += " " + Languages.Language.GetLang("LANG_AND") + " ";
				}
				else
				{
					cWhereConditionDescription += " " + Languages.Language.GetLang("LANG_OR") + " ";
				}
			}

			cWherePart += "(" + cSQLCondition + ")";
			cWhereConditionDescription += cAttribName + " " + cOperatorValue + " " + cTextValue;

			// Parameters are appended in call order, which matches the order of their placeholders
			// in cWherePart.
			Lib.AAppend(aWhereParams, aParams);
		}

		public virtual string FromPartAsText
		{
			get
			{
				return _GetPartAsText(cFromPart, aFromParams);
			}
		}

		public virtual string LeftFromPartAsText
		{
			get
			{
				return _GetPartAsText(cLeftFromPart, aLeftFromParams);
			}
		}

		public virtual string SavedReportType
		{
			set
			{
				cSavedReportType = value;
			}
		}

		public virtual string WhereConditionDescription
		{
			get
			{
				return cWhereConditionDescription;
			}
		}

		public virtual __Array WhereParams
		{
			get
			{
				return aWhereParams;
			}
		}

		public virtual string WherePart
		{
			get
			{
				string cReturn = "";
				if (cWherePart.Length > 0)
				{
					// The outer parentheses keep OR-joined conditions together when a caller ANDs
					// this part onto other SQL.
					cReturn = "(" + cWherePart + ")";
				}
				return cReturn;
			}
		}

		public virtual string WherePartAsText
		{
			get
			{
				return _GetPartAsText(WherePart, aWhereParams);
			}
		}

		public override bool Save()
		{
			SQLQuery oQuery = null;
			bool lSuccess = false;

			if (IsNew)
			{
				string cReportType = "";

				// Only users with full admin rights are asked; answering yes stores an empty
				// username.
				if (oProject.User.AdmRights == global::Domain.PermissionLevel.Full)
				{
					TextBox oTextBox = new TextBox(__Usual._NIL, "", Languages.Language.GetLang("LANG_SAVE_REPORT_AS_ADMIN"));

					oTextBox.TYPE = SaveAsAdminBoxType;
					if (oTextBox.Show() == AnswerYes)
					{
						cReportType = ""; // hidden (only for admins)
					}
					else
					{
						cReportType = oProject.User.UserName; // own report
					}
				}
				else
				{
					cReportType = oProject.User.UserName; // own report
				}

				// The ID is fetched from the sequence first, so the INSERT can supply it and nID
				// is already set for the caller afterwards.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "report_saved_id_seq" }));

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				nID = Lib.FromDBToInt(oQuery.FieldGet(1));

				oQuery.Close();

				// Stores the parameter-inlined texts rather than the raw parts, so no parameter
				// arrays need to be saved.
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO report_saved (id, name, username, type, query_text, left_from_part, from_part, where_part) VALUES (?,?,?,?,?,?,?,?)", new __Array(new __Usual[] { nID, cName, cReportType, cSavedReportType, WhereConditionDescription, LeftFromPartAsText, FromPartAsText, WherePartAsText }), true);

				lSuccess = oQuery.Success;

				oQuery.Close();
			}
			else if (lDeleted)
			{
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM report_saved WHERE id = ?", new __Array(new __Usual[] { nID }), false);

				lSuccess = oQuery.Success;
			}

			if (oQuery != null)
			{
				oQuery.Close();
			}

			return lSuccess;
		}

		public override bool Load(SQLQuery oQuery)
		{
			if (oQuery == null)
			{
				Lib.DebugOutput("ERROR: empty query!");

				return false;
			}

			cName = Lib.FromDBToString(oQuery.FieldGetByName("name"));
			cSavedReportType = Lib.FromDBToString(oQuery.FieldGetByName("type"));
			cFromPart = Lib.FromDBToString(oQuery.FieldGetByName("from_part"));
			cLeftFromPart = Lib.FromDBToString(oQuery.FieldGetByName("left_from_part"));
			cWherePart = Lib.FromDBToString(oQuery.FieldGetByName("where_part"));
			cWhereConditionDescription = Lib.FromDBToString(oQuery.FieldGetByName("query_text"));

			string cType = Lib.FromDBToString(oQuery.FieldGetByName("username"));

			// A search is editable when its stored username is the current user's or the user has
			// full admin rights. Admin-only searches have an empty username, so only admins can
			// edit them.
			if ((cType == oProject.User.UserName) || (oProject.User.AdmRights == global::Domain.PermissionLevel.Full))
			{
				lEditable = true;
			}
			else
			{
				lEditable = false;
			}

			// The parameters are already inlined in the stored texts, so the arrays start empty
			// and the "As Text" properties return the stored SQL unchanged.
			aFromParams = new __Array(new __Usual[0]);
			aLeftFromParams = new __Array(new __Usual[0]);
			aWhereParams = new __Array(new __Usual[0]);

			return true;
		}
	}
}
