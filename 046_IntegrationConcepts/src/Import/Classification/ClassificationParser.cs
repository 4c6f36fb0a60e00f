/*
 * Splits a classification string into location, system code, system run number and optional
 * component code and run number. Parse first picks the type with the two regexes, then runs the
 * matching extractor, which relies on that regex having already matched. For "+AB=320.001" it
 * yields a System result with Location "AB", code "320" and run number "001"; "+AB=320.001-RT05"
 * adds component code "RT" and run number "05". Input matching neither pattern is Unknown and
 * leaves every other field unset.
 */
using System.Text.RegularExpressions;

namespace Integration.Concepts.Import.Classification
{
    public class ClassificationParser
    {
        /// <summary>
        /// Anchored at both ends, so a string with a component suffix never matches here and falls
        /// through to the component pattern; the prefix may be '+' or '-', and \w also accepts
        /// digits and underscores.
        /// </summary>
        private readonly Regex systemRegex =
            new Regex(
                @"(?<systempart>^[+-](?<classification>\w+)=(?<systempre>\d+)\.(?<systempost>\d+))$");

        /// <summary>
        /// Not anchored at the end, so characters after the component run digits are ignored; the
        /// component code must be exactly two uppercase ASCII letters.
        /// </summary>
        private readonly Regex componentRegex =
            new Regex(
                @"(?<systempart>^[+-](?<classification>\w+)=(?<systempre>\d+)\.(?<systempost>\d+))-(?<componentNumber>[A-Z]{2})(?<componentRunNumber>\d+)");

        /// <summary>
        /// A location equal to this marker sets NoLocation, which lets the lookup accept a missing
        /// location entry.
        /// </summary>
        private readonly string noLocation = "XX";

        public ClassificationParserResult Parse(string classificationNumber)
        {
            var result = new ClassificationParserResult
            {
                Type = GetClassificationType(classificationNumber)
            };

            if (result.Type == ClassificationType.System)
            {
                ParseSystemResult(result, classificationNumber);
            }

            if (result.Type == ClassificationType.Component)
            {
                ParseComponentResult(result, classificationNumber);
            }

            return result;
        }

        private void ParseSystemResult(ClassificationParserResult result, string classificationNumber)
        {
            // Indexing [0] is safe only because Parse calls this after the same regex reported a
            // match.
            var match = systemRegex.Matches(classificationNumber)[0];
            result.Location = match.Groups["classification"].Value;
            if (result.Location == noLocation)
            {
                result.NoLocation = true;
            }

            result.SystemClassificationCode = match.Groups["systempre"].Value;
            result.SystemRunNumber = match.Groups["systempost"].Value;
            // For a system string this group spans the whole input.
            result.SystemPart = match.Groups["systempart"].Value;
        }

        private void ParseComponentResult(ClassificationParserResult result, string classificationNumber)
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
            // Holds only the text before "-RT05" in the example, which the lookup uses to find the
            // owning system.
            result.SystemPart = match.Groups["systempart"].Value;
            result.HasComponent = true;
        }

        private ClassificationType GetClassificationType(string classificationNumber)
        {
            // Checked first because IsMatch throws on a null input.
            if (string.IsNullOrEmpty(classificationNumber))
            {
                return ClassificationType.Unknown;
            }

            if (this.systemRegex.IsMatch(classificationNumber))
            {
                return ClassificationType.System;
            }

            if (this.componentRegex.IsMatch(classificationNumber))
            {
                return ClassificationType.Component;
            }

            return ClassificationType.Unknown;
        }
    }

    public enum ClassificationType
    {
        Unknown,
        System,
        Component
    }
}
