/*
 * Turns user-typed filter text into a list of tokens, or into a quoted, comma-joined list for a
 * database filter. SplitCommaSeparatedValue does the tokenizing and throws ArgumentException on
 * malformed quoting. CreateDbFilterValue and SplitFilterValue wrap it and turn any exception into
 * an empty result; ParseValue does the same for plain quote stripping.
 */
using Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.Commands
{
    public static class CommandUtils
    {
        /// <summary>
        /// Each double quote becomes a space and the result is trimmed, so '"ab"' gives 'ab' while
        /// 'a"b' gives 'a b'. A null value throws inside the try and yields an empty string.
        /// </summary>
        public static string ParseValue(string value)
        {
            try
            {
                return value.Replace('"', ' ').Trim();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Each token is wrapped in single quotes, with inner single quotes doubled, and the tokens
        /// are joined with commas: 'a, "b,c" ,d'e' gives 'a','b,c','d''e'. Input with no tokens
        /// makes Aggregate throw, so it returns an empty string, as a parse error does.
        /// </summary>
        public static string CreateDbFilterValue(string commaSeparatedValue)
        {
            try
            {
                return SplitCommaSeparatedValue(commaSeparatedValue)
                    .Select(s => "'" + s.Replace("'", "''") + "'")
                    .Aggregate((a, b) => a + "," + b);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static IList<string> SplitFilterValue(string commaSeparatedValue)
        {
            try
            {
                return SplitCommaSeparatedValue(commaSeparatedValue);
            }
            catch (Exception)
            {
                return List.Empty<string>();
            }
        }

        /// <summary>
        /// Splits on commas outside double quotes and drops empty tokens. Only the space character
        /// counts as whitespace. Leading spaces are skipped, and trailing spaces are held back and
        /// kept only if another plain character follows, so ' x y ,' yields 'x y'. A token may hold
        /// one quoted section; a second one throws, as does a quote left open at the end.
        /// </summary>
        public static IList<string> SplitCommaSeparatedValue(string commaSeparatedValue)
        {
            IList<string> result = new List<string>();

            var insideQuote = false;
            var currentTokenQuoted = false;
            var currentToken = string.Empty;
            var whiteSpaceAfterToken = string.Empty;

            commaSeparatedValue.ToCharArray().ForEach(character =>
            {
                // Inside quotes every character goes straight into the token, commas and spaces
                // included. The return moves on to the next character.
                if (insideQuote)
                {
                    if (character == '"')
                    {
                        insideQuote = false;
                        currentTokenQuoted = true;
                    }
                    else
                    {
                        currentToken += character;
                    }

                    return;
                }
                switch (character)
                {
                    case ' ':
                        if (!currentToken.IsNullOrEmpty())
                            whiteSpaceAfterToken += character;
                        break;
                    case '"':
                        if (currentTokenQuoted)
                        {
                            throw new ArgumentException("More than one quote in token");
                        }
                        insideQuote = true;
                        break;
                    // A comma ends the token and clears the quoted flag and any pending spaces, so
                    // the next token may use quotes again.
                    case ',':
                        currentTokenQuoted = false;
                        whiteSpaceAfterToken = string.Empty;
                        if (!currentToken.IsNullOrEmpty())
                        {
                            result.Add(currentToken);
                            currentToken = string.Empty;
                        }
                        break;
                    default:
                        if (!whiteSpaceAfterToken.IsNullOrEmpty())
                        {
                            currentToken += whiteSpaceAfterToken;
                            whiteSpaceAfterToken = string.Empty;
                        }

                        currentToken += character;
                        break;
                }
            });

            if (insideQuote)
                throw new ArgumentException("Missing end of quote: '" + currentToken + "'");

            // The last token has no trailing comma, so it is flushed here.
            if (!currentToken.IsNullOrEmpty())
                result.Add(currentToken);

            return result;
        }
    }
}
