/*
 * Parses classification numbers that carry a location prefix. The accepted form is a plus or minus
 * sign, a location code, an equals sign, then the system code and a numeric run number, optionally
 * followed by a dash, exactly two capital letters and a component run number. Parse classifies the
 * string first, then copies the named groups of the matching regex into the result.
 */
using System.Text.RegularExpressions;

namespace Integration.Concepts.Import.Classifications
{
    public class ClassificationNumberParser : IClassificationNumberParser
    {
        public ClassificationNumberParserResult Parse(string classificationNumber)
        {
            var result = new ClassificationNumberParserResult();
            result.Type = GetClassificationType(classificationNumber);
            if (result.Type == ObjectType.System)
            {
                ParseSystemResult(result, classificationNumber);
            }
            if (result.Type == ObjectType.Component)
            {
                ParseComponentResult(result, classificationNumber);
            }
            return result;
        }

        /// <summary>
        /// Anchored at both ends. "+B01=432.001" yields classification B01, systempre 432 and
        /// systempost 001, and systempart covers the whole string, including the sign and location.
        /// Unlike the no-location parser, the run number must be digits only.
        /// </summary>
        private readonly Regex systemRegex = new Regex("(?<systempart>^[+-](?<classification>\\w+)=(?<systempre>\\d|\\w+)\\.(?<systempost>\\d+))$");
        /// <summary>
        /// Anchored at the start but open at the end, and the component letters must be exactly
        /// two. "-XX=432.001-RB12" gives location XX, component RB and run number 12, while
        /// "-XX=432.001-R12" does not match.
        /// </summary>
        private readonly Regex componentRegex = new Regex("(?<systempart>^[+-](?<classification>\\w+)=(?<systempre>\\d|\\w+)\\.(?<systempost>\\d+))-(?<componentNumber>[A-Z]{2})(?<componentRunNumber>\\d+)");
        /// <summary>
        /// A location of exactly XX, compared by ordinal string equality, marks the number as
        /// having no location; the code is still stored in Location.
        /// </summary>
        private readonly string noLocation = "XX";

        private void ParseSystemResult(ClassificationNumberParserResult result, string classificationNumber)
        {
            // A match exists here because GetClassificationType returned System only after IsMatch
            // succeeded.
            var match = systemRegex.Matches(classificationNumber)[0];
            result.Location = match.Groups["classification"].Value;
            if (result.Location == noLocation)
            {
                result.NoLocation = true;
            }
            result.SystemClassificationCode = match.Groups["systempre"].Value;
            result.SystemRunNumber = match.Groups["systempost"].Value;
            result.SystemPart = match.Groups["systempart"].Value;
        }

        private void ParseComponentResult(ClassificationNumberParserResult result, string classificationNumber)
        {
            var match = componentRegex.Matches(classificationNumber)[0];
            result.Location = match.Groups["classification"].Value;
            if (result.Location == noLocation)
            {
                result.NoLocation = true;
            }
            result.SystemClassificationCode = match.Groups["systempre"].Value;
            result.SystemRunNumber = match.Groups["systempost"].Value;
            result.ComponentClassificationCode = match.Groups["componentNumber"].Value;
            result.ComponentRunNumber = match.Groups["componentRunNumber"].Value;
            result.SystemPart = match.Groups["systempart"].Value;
            result.HasComponent = true;
        }

        private ObjectType GetClassificationType(string classificationNumber)
        {
            if (string.IsNullOrEmpty(classificationNumber))
            {
                return ObjectType.Unknown;
            }
            if (systemRegex.IsMatch(classificationNumber))
            {
                return ObjectType.System;
            }
            if (componentRegex.IsMatch(classificationNumber))
            {
                return ObjectType.Component;
            }
            return ObjectType.Unknown;
        }
    }
}
