/*
 * Suggests system classification codes from component classification codes, using a fixed table
 * built once in the constructor. Each known component code maps to an array of candidate system
 * codes. GetSuggestionsFor counts how many of the given component codes point at each candidate
 * and returns the candidates with the most support first. Codes missing from the table add
 * nothing, and the counts themselves are not returned to the caller.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    public class SystemClassificationsFromComponentClassificationsServiceTfm : ISystemClassificationsFromComponentClassificationsService
    {
        /// <summary>
        /// The table is filled once per instance and only read after that. Keys are component
        /// codes, compared case-sensitively by the default string comparer. Values are arrays of
        /// candidate system codes.
        /// </summary>
        private readonly Dictionary<string, string[]> suggestionMap;

        public SystemClassificationsFromComponentClassificationsServiceTfm()
        {
            // Because the table is built here, a duplicate key in buildMap makes Dictionary.Add
            // throw when the service is constructed, not at lookup time.
            suggestionMap = buildMap();
        }

        /// <summary>
        /// A null argument makes the foreach throw, and a null element makes ContainsKey throw
        /// ArgumentNullException. An empty input, or one made only of unknown codes, returns an
        /// empty list.
        /// </summary>
        public IEnumerable<string> GetSuggestionsFor(IEnumerable<string> componentClassificationCodes)
        {
            // Holds the number of supporting component codes for each candidate system code.
            // Repeated input codes count again, so ["DF","DF"] gives 244 a count of 2.
            var result = new Dictionary<string, int>();
            foreach (var componentClassificationCode in componentClassificationCodes)
            {
                // Unknown codes are skipped without error. A lower-case "db" also counts as
                // unknown, because key matching is case-sensitive.
                if (suggestionMap.ContainsKey(componentClassificationCode))
                {
                    foreach (var systemClassificationCode in suggestionMap[componentClassificationCode])
                    {
                        // The first sighting of a system code adds it with count 1, and each later
                        // sighting from another component code increments it.
                        if (result.ContainsKey(systemClassificationCode))
                        {
                            result[systemClassificationCode] = result[systemClassificationCode] + 1;
                        }
                        else
                        {
                            result.Add(systemClassificationCode, 1);
                        }
                    }
                }
            }
            // Sorts by count descending, then by code ascending, so ties come out in a fixed
            // order. For example, ["DB","DP","DU"] counts 234 three times and 244 twice, giving
            // ["234","244"]. ["CQ","CT"] leaves all four codes at 1, giving
            // ["281","282","310","311"]. ToList hands back a materialised list rather than a
            // deferred query.
            return result.OrderByDescending(kp => kp.Value).ThenBy(kp => kp.Key).Select(kp => kp.Key).ToList();
        }

        /// <summary>
        /// Returns a new table on each call. Every key must be unique because Dictionary.Add throws
        /// on a duplicate. A code repeated inside one array would be counted twice for that
        /// component code. The order of codes within an array does not affect ranking, which
        /// depends only on counts and code text.
        /// </summary>
        private Dictionary<string, string[]> buildMap()
        {
            var result = new Dictionary<string, string[]>();
            // Each line registers one component code with its candidate system codes. A system
            // code that appears under many keys, such as 310 or 360, collects higher counts
            // whenever several of those keys appear together in one input.
            result.Add("AB", new[] {"223", "227", "233", "251", "252", "267" });
            result.Add("AE", new[] { "233", "251", "252", "267" });
            result.Add("AF", new[] { "227", "231", "241", "256" });
            result.Add("AG", new[] { "233", "264" });
            result.Add("AK", new[] { "215", "216", "227", "246", "251", "252", "264", "267", "281", "721", "773" });
            result.Add("AL", new[] { "227", "235", "241", "262" });
            result.Add("AO", new[] { "215", "216", "227", "231", "233", "234", "241", "242", "244", "246", "252", "256", "281", "721" });
            result.Add("AP", new[] { "227", "235", "236", "241", "256", "264" });
            result.Add("AR", new[] { "221", "233", "264", "721" });
            result.Add("AS", new[] { "215", "222", "264" });
            result.Add("AV", new[] { "227", "241", "243" });
            result.Add("BA", new[] { "215", "216", "227", "231", "233", "241", "242", "251", "252", "281", "721" });
            result.Add("BB", new[] { "217", "227", "236", "246", "251", "252", "254", "261", "262", "264", "762", "772" });
            result.Add("BC", new[] { "227", "241" });
            result.Add("BF", new[] { "233", "236", "241", "246", "762" });
            result.Add("BI", new[] { "227", "231", "232", "233", "241", "251", "252", "256", "320", "370" });
            result.Add("BP", new[] { "227", "235", "236", "241", "242", "246", "251", "252", "253", "721" });
            result.Add("BS", new[] { "241" });
            result.Add("CG", new[] { "233", "714" });
            result.Add("CK", new[] { "251", "723" });
            result.Add("CM", new[] { "214", "222", "227", "229", "233", "236", "241", "246", "251", "252", "724", "732", "762", "772" });
            result.Add("CO", new[] {   "413", "724" });
            result.Add("CQ", new[] { "310", "311" });
            result.Add("CR", new[] {  "233", "237", "256", "411", "511", "542", "553", "724" });
            result.Add("CT", new[] { "281", "282" });
            result.Add("DB", new[] { "234", "244" });
            result.Add("DF", new[] { "244" });
            result.Add("DI", new[] { "244" });
            result.Add("DL", new[] { "256", "263", "310", "360", "724", "783" });
            result.Add("DP", new[] { "234", "244" });
            result.Add("DU", new[] { "234" });
            result.Add("DV", new[] { "227", "234", "244", "542" });
            result.Add("EB", new[] { "236", "241", "246", "251", "262", "264", "265", "310", "320", "370", "721", "762" });
            result.Add("EC", new[] { "227", "229", "234", "236", "246", "251", "320", "370" });
            result.Add("EH", new[] { "256", "264" });
            result.Add("FA", new[] { "273", "360" });
            result.Add("FB", new[] { "273", "275", "276", "277" });
            result.Add("FD", new[] { "276" });
            result.Add("FF", new[] { "351", "352" });
            result.Add("FH", new[] { "275" });
            result.Add("FK", new[] { "351", "352" });
            result.Add("FO", new[] { "274", "276", "773" });
            result.Add("FS", new[] { "273", "274", "275", "310", "320", "332", "433", "543" });
            result.Add("FT", new[] { "274" });
            result.Add("FV", new[] { "274" });
            result.Add("FX", new[] { "234", "244", "274", "287", "543" });
            result.Add("GA", new[] {   "273" });
            result.Add("GB", new[] { "276", "277" });
            result.Add("GD", new[] { "279" });
            result.Add("GE", new[] { "279" });            
            result.Add("GF", new[] { "273" });
            result.Add("GK", new[] { "273" });
            result.Add("GL", new[] { "543" });
            result.Add("GM", new[] { "273" });
            result.Add("GO", new[] { "276" });
            result.Add("GP", new[] { "276" });
            result.Add("GQ", new[] { "276" });
            result.Add("GS", new[] { "275", "542" });
            result.Add("GT", new[] { "274" });
            result.Add("GV", new[] { "273", "274" });
            result.Add("GW", new[] { "273" });
            result.Add("GX", new[] { "274", "287" });
            result.Add("IB", new[] { "320" });
            result.Add("IE", new[] { "320" });
            result.Add("IF", new[] { "320" });
            result.Add("IK", new[] { "360", "370" });
            result.Add("IO", new[] { "320" });
            result.Add("IP", new[] { "320" });
            result.Add("IV", new[] { "461" });
            result.Add("JF", new[] { "552", "555" });
            result.Add("JP", new[] { "310", "320", "360", "370", "732", "724" });
            result.Add("JV", new[] { "360" });
            result.Add("KA", new[] { "234", "360", "469", "543" });
            result.Add("KG", new[] { "320", "411" });
            result.Add("KK", new[] { "360", "411", "511" });
            result.Add("KM", new[] { "413", "773" });
            result.Add("KN", new[] { "265", "310", "413" });
            result.Add("KO", new[] { "310", "543" });
            result.Add("KQ", new[] { "214", "264", "265" });
            result.Add("KR", new[] { "310", "320", "332", "341", "370", "411", "511", "543", "731", "724", "732" });
            result.Add("KS", new[] { "412" });
            result.Add("KV", new[] { "360", "431" });
            result.Add("KW", new[] { "411", "412", "413", "431", "432", "462" });
            result.Add("KX", new[] { "511", "542", "543", "552", "553", "564" });
            result.Add("KZ", new[] { "370" });
            result.Add("LB", new[] { "320", "360" });
            result.Add("LC", new[] { "370" });
            result.Add("LD", new[] { "370" });
            result.Add("LE", new[] { "360", "370" });
            result.Add("LF", new[] { "370" });
            result.Add("LH", new[] { "320", "450" });
            result.Add("LK", new[] { "360", "370" });
            result.Add("LR", new[] { "310", "320", "360", "370", "732" });
            result.Add("LS", new[] { "450" });
            result.Add("LU", new[] { "360" });
            result.Add("LV", new[] { "310", "320", "360" });
            result.Add("LX", new[] { "360" });
            result.Add("LZ", new[] { "265", "320", "450", "745" });
            result.Add("MF", new[] { "360" });
            result.Add("ML", new[] { "320", "370", "732" });
            result.Add("MO", new[] { "310" });
            result.Add("MR", new[] { "262", "360", "722", "736" });
            result.Add("MV", new[] { "310", "320", "370", "724" });
            result.Add("NK", new[] { "274", "310", "724" });
            result.Add("NM", new[] { "274" });
            result.Add("NO", new[] { "773" });
            result.Add("NT", new[] { "320", "341", "370", "732" });
            result.Add("NU", new[] { "310", "732" });
            result.Add("NW", new[] { "310" });
            result.Add("NZ", new[] { "334" });
            result.Add("OA", new[] { "555" });
            result.Add("OM", new[] { "532", "542", "543", "555" });
            result.Add("OR", new[] { "310" });
            result.Add("OS", new[] { "237", "515", "532", "534", "542", "543", "544", "745" });
            result.Add("OT", new[] { "532", "534", "544" });
            result.Add("QD", new[] { "360" });
            result.Add("QE", new[] { "412" });
            result.Add("QM", new[] { "229", "233", "234", "241", "246", "281", "332", "543" });
            result.Add("QP", new[] { "332" });
            result.Add("QS", new[] { "412" });
            result.Add("QT", new[] { "450", "745" });
            result.Add("QV", new[] { "310", "320", "370", "732" });
            result.Add("QX", new[] { "237" });
            result.Add("QZ", new[] { "223", "225", "241", "267", "320", "360", "370" });
            result.Add("RA", new[] { "553", "555" });
            result.Add("RB", new[] { "543" });
            result.Add("RD", new[] { "310", "320", "360", "370", "732" });
            result.Add("RF", new[] { "310", "320", "360", "370", "732" });
            result.Add("RG", new[] { "543" });
            result.Add("RH", new[] { "360" });
            result.Add("RI", new[] { "310", "320", "360", "370", "732" });
            result.Add("RJ", new[] { "543", "744" });
            result.Add("RK", new[] { "543" });
            result.Add("RM", new[] { "564" });
            result.Add("RN", new[] { "310", "341", "724" });
            result.Add("RP", new[] { "310", "320", "341", "343", "360", "370", "732" });
            result.Add("RQ", new[] { "310", "320", "370", "732" });
            result.Add("RT", new[] { "310", "320", "360", "370", "732" });
            result.Add("RY", new[] { "341", "542" });
            result.Add("SB", new[] { "310", "320", "360", "370", "732" });
            result.Add("SC", new[] { "724" });
            result.Add("SF", new[] { "360" });
            result.Add("SG", new[] { "310", "320", "724" });
            result.Add("SJ", new[] { "310", "332" });
            result.Add("SK", new[] { "360" });
            result.Add("SM", new[] { "310", "320", "332", "370", "731", "724", "732" });
            result.Add("SP", new[] { "320", "360" });
            result.Add("SQ", new[] { "360" });
            result.Add("SR", new[] { "360" });
            result.Add("SS", new[] { "360" });
            result.Add("ST", new[] { "360" });
            result.Add("SU", new[] { "310" });
            result.Add("SV", new[] { "310", "320", "370", "732" });
            result.Add("SW", new[] { "360" });
            result.Add("SZ", new[] { "360" });
            result.Add("UB", new[] { "310" });
            result.Add("UD", new[] { "411" });
            result.Add("UE", new[] { "411" });
            result.Add("UH", new[] { "555" });
            result.Add("UK", new[] { "433", "534", "542", "544", "724" });
            result.Add("UN", new[] { "443", "542" });
            result.Add("UO", new[] { "331" });
            result.Add("UP", new[] { "442", "744" });
            result.Add("UV", new[] { "310" });
            result.Add("UX", new[] { "515" });
            result.Add("UZ", new[] { "332" });
            result.Add("VB", new[] { "721", "762" });
            result.Add("VD", new[] { "721", "762", "771", "772" });
            result.Add("VG", new[] { "771" });
            result.Add("VK", new[] { "721", "762" });
            result.Add("VL", new[] { "721", "762", "772" });
            result.Add("VM", new[] { "213", "215", "235", "264", "721", "725", "762", "773" });
            result.Add("VP", new[] { "772" });
            result.Add("VS", new[] { "244", "277", "310", "320", "370", "542", "543", "762", "763" });
            result.Add("XG", new[] { "532", "534", "555", "564" });
            result.Add("XH", new[] { "542" });
            result.Add("XK", new[] { "534", "555", "564" });
            result.Add("XM", new[] { "237", "360" });
            result.Add("XN", new[] { "542" });
            result.Add("XO", new[] { "421" });
            result.Add("XR", new[] { "552" });
            result.Add("XS", new[] { "442", "534", "542", "543", "544" });
            result.Add("XT", new[] { "442", "462" });
            result.Add("XX", new[] { "412" });
            result.Add("XZ", new[] { "534", "543", "552" });

            // The caller stores this table in suggestionMap, and it is never modified after that.
            return result;
        }
    }
}
