/*
 * Builds parenthesised SQL WHERE fragments from arrays of filter values, with one OR-joined
 * alternative per value and "?" placeholders. Each builder appends the matching values to the
 * caller's aParams in exactly the order its placeholders appear in the text. The caller must
 * therefore have added parameters for any earlier placeholders first, and must use the fragment
 * and the array together. The loops count from 1 and fetch each element with a 0-based index. When
 * a loop runs zero times, the builder returns "()".
 */
using System;
using Vulcan;

namespace ProjectLibrary
{
    public static class Functions
    {
        /// <summary>
        /// Each value becomes either an equality test or, when it holds exactly one hyphen, a
        /// range. Example for field f and values "A" and "5-9": the result is "( f=? OR (f&gt;=?
        /// AND f&lt;=?))" with parameters A, 5, 9.
        /// </summary>
        public static string BuildConditionFromArray(__Array aElems, string cField, __Array aParams)
        {
            string cResult = "";

            for (uint nLevel = 1; nLevel <= VulcanRTFuncs.Functions.ALen(aElems); nLevel++)
            {
                if (nLevel > 1)
                {
                    cResult += " OR";
                }

                string cValue = (string)aElems.__GetElement((int)nLevel - 1);
                uint nHyphenCount = 0;
                // For r.room_func_no the hyphen count is forced to zero, so values of that field
                // are always matched exactly, even when they contain a hyphen.
                if (cField == "r.room_func_no")
                {
                    nHyphenCount = 0;
                }
                else
                {
                    nHyphenCount = VulcanRTFuncs.Functions.Occurs("-", cValue);
                }
                // Two or more hyphens, or any double quote, also give an exact match. Quoting a
                // single-hyphen value keeps it out of range handling: for "1-2" in quotes, the
                // quotes become spaces and are trimmed, leaving 1-2.
                if (nHyphenCount == 0 || nHyphenCount >= 2 || VulcanRTFuncs.Functions.Occurs("\"", cValue) != 0)
                {
                    if (VulcanRTFuncs.Functions.Occurs("\"", cValue) != 0)
                    {
                        cValue = cValue.Replace('"', ' ').Trim();
                    }
                    cResult += " " + cField + "=?";
                    VulcanRTFuncs.Functions.AAdd(aParams, cValue);
                }
                else if (nHyphenCount == 1)
                {
                    __Array aSplitted = global::Library.Functions.SplitString(cValue, "-");
                    // A split with two or more pieces gives a closed range on the first two
                    // pieces; a single piece gives only a lower bound.
                    if (VulcanRTFuncs.Functions.ALen(aSplitted) > 1)
                    {
                        cResult += " (" + cField + ">=? AND " + cField + "<=?)";
                        VulcanRTFuncs.Functions.AAdd(aParams, aSplitted.__GetElement(0));
                        VulcanRTFuncs.Functions.AAdd(aParams, aSplitted.__GetElement(1));
                    }
                    else
                    {
                        cResult += " (" + cField + ">=?)";
                        VulcanRTFuncs.Functions.AAdd(aParams, aSplitted.__GetElement(0));
                    }
                }
            }

            return "(" + cResult + ")";
        }

        /// <summary>
        /// Each value is tested two ways: as the first argument of the SQL function cFunction with
        /// the field as its second argument, or by equality. It is therefore added to aParams
        /// twice, once for each placeholder.
        /// </summary>
        public static string BuildLevelConditionFromArray(__Array aElems, string cField, __Array aParams, string cFunction)
        {
            string cResult = "";

            for (uint nLevel = 1; nLevel <= VulcanRTFuncs.Functions.ALen(aElems); nLevel++)
            {
                if (nLevel > 1)
                {
                    cResult += " OR";
                }
                cResult += " " + cFunction + "(?," + cField + ") OR " + cField + "=?";

                VulcanRTFuncs.Functions.AAdd(aParams, aElems.__GetElement((int)nLevel - 1));
                VulcanRTFuncs.Functions.AAdd(aParams, aElems.__GetElement((int)nLevel - 1));
            }

            return "(" + cResult + ")";
        }

        public static string BuildConditionFromArrayNoRange(__Array aElems, string cField, __Array aParams)
        {
            string cResult = "";

            for (uint nLevel = 1; nLevel <= VulcanRTFuncs.Functions.ALen(aElems); nLevel++)
            {
                if (nLevel > 1)
                {
                    cResult += " OR";
                }
                cResult += " " + cField + "=?";
                VulcanRTFuncs.Functions.AAdd(aParams, aElems.__GetElement((int)nLevel - 1));
            }
            return "(" + cResult + ")";
        }

        /// <summary>
        /// A * in a value becomes the SQL wildcard %, so "ab*" is matched case-insensitively as
        /// ILIKE 'ab%'.
        /// </summary>
        public static string BuildILikeConditionFromArray(__Array aElems, string cField, __Array aParams)
        {
            string cResult = "";

            for (uint nLevel = 1; nLevel <= VulcanRTFuncs.Functions.ALen(aElems); nLevel++)
            {
                if (nLevel > 1)
                {
                    cResult += " OR ";
                }
                cResult += cField + " ILIKE ?";
                VulcanRTFuncs.Functions.AAdd(aParams, VulcanRTFuncs.Functions.StrTran(new __Usual[] { aElems.__GetElement((int)nLevel - 1), "*", "%" }));
            }
            return "(" + cResult + ")";
        }

        /// <summary>
        /// oValues[0] is the zone type and every later element is a zone. Each zone adds one
        /// rooms_in_zone subquery with three parameters: type, zone, cProjectId. Example:
        /// {"T","Z1","Z2"} gives two OR-joined subqueries and six parameters.
        /// </summary>
        public static string BuildRoomZonesConditionFromArray(string[] oValues, string cProjectId, __Array aParams)
        {
            string cResult = "";
            string cZoneType = "";

            cZoneType = oValues[0];

            for (int nLevel = 2; nLevel <= oValues.Length; nLevel++)
            {
                if (nLevel > 2)
                {
                    cResult += " OR ";
                }

                cResult += "r.id IN (SELECT * FROM rooms_in_zone(?, ?, ?))";

                VulcanRTFuncs.Functions.AAdd(aParams, cZoneType);
                VulcanRTFuncs.Functions.AAdd(aParams, oValues[nLevel - 1]);
                VulcanRTFuncs.Functions.AAdd(aParams, cProjectId);
            }

            return "(" + cResult + ")";
        }

        /// <summary>
        /// Same layout as BuildRoomZonesConditionFromArray, but rooms are looked up in
        /// zone_std_room_map and no project is passed, so each zone adds two parameters.
        /// </summary>
        public static string BuildRoomTemplateZonesConditionFromArray(string[] oValues, string cProjectId, __Array aParams)
        {
            string cResult = "";
            string cZoneType = "";

            cZoneType = oValues[0];

            for (int nLevel = 2; nLevel <= oValues.Length; nLevel++)
            {
                if (nLevel > 2)
                {
                    cResult += " OR ";
                }

                cResult += "r.id IN (SELECT room FROM zone_std_room_map zm WHERE zm.zone_type = ? AND zm.zone = ?)";

                VulcanRTFuncs.Functions.AAdd(aParams, cZoneType);
                VulcanRTFuncs.Functions.AAdd(aParams, oValues[nLevel - 1]);
            }

            return "(" + cResult + ")";
        }
    }
}
