/*
 * Builds a parameterized SQL search condition from a search text, a criteria code and a list of
 * attribute names, then runs it on the project's connection. GetSearch makes sure a parameter
 * array exists and hands it to GetSearchQuery. GetSearchQuery appends an OR-joined group of ILIKE
 * tests to the given query text and adds one bound value to that same array per placeholder.
 * GetSearch then opens an SQLQuery with the text and array. The constructor's option table pairs
 * localized labels with the criteria codes 0 to 4 that GetSearchQuery handles.
 */
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Access
{
    public class SearchManager
    {
        /// <summary>
        /// Each entry is a two-element array holding a localized label and the code to pass as
        /// nCriteria.
        /// </summary>
        public __Array aSearcOptions;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public SearchManager(params __Usual[] args) 
        {
            this.aSearcOptions = new __Array(new __Usual[] {
                            new __Array(new __Usual[] { Language.Language.GetLang("LANG_PART_OF_WORD"), 0 }),
                            new __Array(new __Usual[] { Language.Language.GetLang("LANG_WHOLE_WORD"), 1 }),
                            new __Array(new __Usual[] { Language.Language.GetLang("LANG_WHOLE_NAME"), 2 }),
                            new __Array(new __Usual[] { Language.Language.GetLang("LANG_STARTING_WITH"), 3 }),
                            new __Array(new __Usual[] { Language.Language.GetLang("LANG_ENDING_WITH"), 4 }) });
        }
        
        public virtual SQLQuery GetSearch(string cQuery,
		                         int nCriteria,
								 __Array aSearchAttributes,
								 string cSearch,
								 string cOrder,
								 Classes.Project oProject,
								 Window oWin,
								 __Array aParams)
        {
			SQLQuery oQuery;

            // GetSearchQuery fills this array in place and SQLQuery then reads it, so it must
            // exist first; values already in a caller's array stay ahead of the new ones.
            if (aParams == null)
            {
                aParams = new __Array(new __Usual[0]);
            }
            
            cQuery = this.GetSearchQuery(cQuery,
                                            nCriteria,
                                            aSearchAttributes,
                                            cSearch,
                                            cOrder,
                                            oProject,
                                            oWin,
                                            aParams);
            
            // An empty result means the search text was empty and the user has already been shown
            // a message, so no query is opened.
            if (VulcanRTFuncs.Functions.Empty(cQuery))
            {
                return null;
            }
            
            oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, oProject.Debug, false);
            // A failed query is closed before null is returned, so callers receive either null or
            // a successful query.
            if (!oQuery.Success)
            {
                oQuery.Close();
                return null;
            }
		    return oQuery;

        }

        public virtual __Array SearchOptionsArray
        {
            get
            {
                return this.aSearcOptions;
            }
        }

        private string GetSearchQuery(string cQuery,
		                                  int nCriteria,
										  __Array aSearchAttributes,
										  string cSearch,
										  string cOrder,
										  Classes.Project oProject,
										  Window oWin,
										  __Array aParams)
        {
                    string cAttribute = "";

                    // An empty search text gets an information box owned by oWin and an empty
                    // result, which GetSearch treats as "no query".
                    if (VulcanRTFuncs.Functions.Empty(cSearch))
                    {
                        global::Library.Functions.InformationBox("", Language.Language.GetLang("LANG_MUST_HAVE_SEARCH_CONDITION"), oWin);
                        return "";
                    }

                    // Lets users type * as a wildcard, which becomes the LIKE wildcard %; for
                    // example "ab*" becomes "ab%".
                    cSearch = VulcanRTFuncs.Functions.StrTran(cSearch, "*", "%");

                    cQuery += "(";

                    // One group of tests per attribute, joined by OR and closed by the parenthesis
                    // opened above, so the whole group acts as one condition after whatever cQuery
                    // already holds.
                    for (uint x = 1; x <= VulcanRTFuncs.Functions.ALen(aSearchAttributes); x++)
                    {
                        
                        cAttribute = (string) aSearchAttributes.__GetElement((int) x - 1);
                        if (x > 1)
                        {
                            cQuery += " OR ";
                        }
                        cQuery += cAttribute + " ILIKE ? ";
                        
                        // Within each branch the values are added in the same order as the
                        // placeholders written for this attribute, since the bound values are
                        // matched to placeholders by position.
                        if (nCriteria == 0) // part of word (anywhere)
                        {
                            VulcanRTFuncs.Functions.AAdd(aParams, "%" + cSearch + "%");
                        }
                        else if (nCriteria == 1) // whole word (variations are enclosed by spaces)
                        {
                            // Whole word adds four tests per attribute; for "red" the values are
                            // "% red %" (inside), "% red" (at the end), "red %" (at the start) and
                            // "red" (the entire value).
                            cQuery += " OR " +
                                        cAttribute + " ILIKE ? OR " +
                                        cAttribute + " ILIKE ? OR " +
                                        cAttribute + " ILIKE ?";
                            VulcanRTFuncs.Functions.AAdd(aParams, "% " + cSearch + " %");
                            VulcanRTFuncs.Functions.AAdd(aParams, "% " + cSearch);
                            VulcanRTFuncs.Functions.AAdd(aParams, cSearch + " %");
                            VulcanRTFuncs.Functions.AAdd(aParams, cSearch);
                        }
                        else if (nCriteria == 2) // whole name
                        {
                            VulcanRTFuncs.Functions.AAdd(aParams, cSearch);
                        }
                        else if (nCriteria == 3) // starting with
                        {
                            VulcanRTFuncs.Functions.AAdd(aParams, cSearch + "%");
                        }
                        else if (nCriteria == 4) // ending with
                        {
                            VulcanRTFuncs.Functions.AAdd(aParams, "%" + cSearch);
                        }

                    }

                    cQuery += ")";


                // The order text is appended as is, after the closing parenthesis.
                if (!VulcanRTFuncs.Functions.Empty(cOrder))
                {
                    cQuery += " ORDER BY " + cOrder;
                }

            return cQuery;
        }
    }
}
