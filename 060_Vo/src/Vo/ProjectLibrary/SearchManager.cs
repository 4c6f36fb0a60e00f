/*
 * Builds and runs a text search over a list of columns. The constructor fills the option list,
 * whose codes 0 to 4 are the nCriteria values that GetSearchQuery handles. GetSearch has
 * GetSearchQuery append "?" placeholders to cQuery and the matching values to aParams in step,
 * then opens an SQLQuery. It returns the query only if it succeeded; otherwise it closes it and
 * returns null. An empty search text shows a message box and also returns null.
 */
using Languages;
using Library;
using Torvoza.Galtenix.Classes;
using System.Runtime.CompilerServices;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class SearchManager
	{
		/// <summary>
		/// Each entry is a pair of a translated label and its criterion code.
		/// </summary>
		public __Array aSearcOptions;

		public virtual __Array SearchOptionsArray
		{
			get
			{
				return this.aSearcOptions;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public SearchManager(params __Usual[] a)
		{
			this.aSearcOptions = new __Array(new __Usual[] { new __Array(new __Usual[] { Language.GetLang("LANG_PART_OF_WORD"), 0 }), new __Array(new __Usual[] { Language.GetLang("LANG_WHOLE_WORD"), 1 }), new __Array(new __Usual[] { Language.GetLang("LANG_WHOLE_NAME"), 2 }), new __Array(new __Usual[] { Language.GetLang("LANG_STARTING_WITH"), 3 }), new __Array(new __Usual[] { Language.GetLang("LANG_ENDING_WITH"), 4 }) });
		}

		public virtual SQLQuery GetSearch(string cQuery, int nCriteria, __Array aSearchAttributes, string cSearch, string cOrder, Project oProject, Window oWin, __Array aParams)
		{
			// A missing array is replaced so that AAdd has a target; an array the caller passes is
			// filled in place.
			if (aParams == null)
			{
				aParams = new __Array(new __Usual[0]);
			}
			cQuery = this.GetSearchQuery(cQuery, nCriteria, aSearchAttributes, cSearch, cOrder, oProject, oWin, aParams);
			if (!Functions.Empty(cQuery))
			{
				SQLQuery sQLQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);
				// A failed query is closed here, so the caller only ever gets either a working
				// query or null.
				if (!sQLQuery.Success)
				{
					sQLQuery.Close();
				}
				else
				{
					return sQLQuery;
				}
			}
			return null;
		}

		private string GetSearchQuery(string cQuery, int nCriteria, __Array aSearchAttributes, string cSearch, string cOrder, Project oProject, Window oWin, __Array aParams)
		{
			string item = "";
			string cResult;
			if (!Functions.Empty(cSearch))
			{
				cSearch = Functions.StrTran(cSearch, "*", "%");
				// cQuery is expected to end where a condition can follow, since the attribute
				// tests are appended in one parenthesised OR group.
				cQuery = string.Concat(cQuery, "(");
				for (uint i = 1; i <= Functions.ALen(aSearchAttributes); i++)
				{
					item = (string)aSearchAttributes.__GetElement((int)i - 1);
					// The first attribute gets no leading OR.
					if (i <= 1)
					{
						cQuery = string.Concat(cQuery, item, " ILIKE ? ");
					}
					else
					{
						cQuery = string.Concat(cQuery, " OR ", item, " ILIKE ? ");
					}
					// The number of values added for each attribute must equal the "?" count for
					// it. For example, with attributes [name, code], criterion 3 and search "ab*",
					// the text is "(name ILIKE ?  OR code ILIKE ? )" and the parameters are "ab%%"
					// and "ab%%".
					if (nCriteria == 0)
					{
						Functions.AAdd(aParams, string.Concat("%", cSearch, "%"));
					}
					else if (nCriteria == 1)
					{
						// A whole word adds three more placeholders. For "cat" the four values are
						// "% cat %", "% cat", "cat %" and "cat": the word is in the middle, at the
						// end, at the start, or is the whole value.
						cQuery = string.Concat(cQuery, " OR ", item, " ILIKE ? OR ", item, " ILIKE ? OR ", item, " ILIKE ?");
						Functions.AAdd(aParams, string.Concat("% ", cSearch, " %"));
						Functions.AAdd(aParams, string.Concat("% ", cSearch));
						Functions.AAdd(aParams, string.Concat(cSearch, " %"));
						Functions.AAdd(aParams, cSearch);
					}
					else if (nCriteria == 2)
					{
						Functions.AAdd(aParams, cSearch);
					}
					else if (nCriteria == 3)
					{
						Functions.AAdd(aParams, string.Concat(cSearch, "%"));
					}
					else if (nCriteria == 4)
					{
						Functions.AAdd(aParams, string.Concat("%", cSearch));
					}
				}
				cQuery = string.Concat(cQuery, ")");
				if (!Functions.Empty(cOrder))
				{
					cQuery = string.Concat(cQuery, " ORDER BY ", cOrder);
				}
				cResult = cQuery;
			}
			else
			{
				global::Library.Functions.InformationBox("", Language.GetLang("LANG_MUST_HAVE_SEARCH_CONDITION"), oWin);
				cResult = "";
			}
			return cResult;
		}
	}
}
