/*
 * Parses classification numbers that carry no location prefix. The accepted form is a system code,
 * a dot and a run number, optionally followed by a dash, one or two capital letters and a
 * component run number. Parse first classifies the string with the two regexes, then fills the
 * result from the matching one. Every recognised result has NoLocation set to true, and Location
 * is left unset.
 */
using System.Text.RegularExpressions;

namespace Integration.Concepts.Import.Classifications
{
    public class ClassificationNumberNoLocationParser : IClassificationNumberParser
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
        /// Anchored only at the end, so leading text is skipped. For "X-432.001" the match starts
        /// at 432, giving systempre 432, systempost 001 and systempart 432.001.
        /// </summary>
        private readonly Regex systemRegex = new Regex("(?<systempart>(?<systempre>\\d|\\w+)\\.(?<systempost>\\d|\\w+))$");
        /// <summary>
        /// Not anchored at either end. For "432.001-RB12" systempre is 432, systempost 001,
        /// componentNumber RB and componentRunNumber 12; any text after those digits is ignored.
        /// </summary>
        private readonly Regex componentRegex = new Regex("(?<systempart>(?<systempre>\\d|\\w+)\\.(?<systempost>\\d|\\w+))-(?<componentNumber>[A-Z]{1,2})(?<componentRunNumber>\\d+)");

        private void ParseSystemResult(ClassificationNumberParserResult result, string classificationNumber)
        {
            // Index 0 exists because GetClassificationType returned System only after IsMatch
            // succeeded on this same regex.
            var match = systemRegex.Matches(classificationNumber)[0];
            result.NoLocation = true;
            result.SystemClassificationCode = match.Groups["systempre"].Value;
            result.SystemRunNumber = match.Groups["systempost"].Value;
            result.SystemPart = match.Groups["systempart"].Value;
        }

        private void ParseComponentResult(ClassificationNumberParserResult result, string classificationNumber)
        {
            var match = componentRegex.Matches(classificationNumber)[0];
            result.NoLocation = true;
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
                // Null or empty input is Unknown, and Parse then leaves every other field at its
                // default.
                return ObjectType.Unknown;
            }
            // The system pattern is tried first, so a string that both patterns match is treated
            // as a system.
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
