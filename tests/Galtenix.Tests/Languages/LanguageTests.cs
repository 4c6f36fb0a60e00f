/*
 * Checks Language.GetLang on keys with no translation: the key itself becomes the text and is
 * formatted with the given arguments.
 */
using Languages;
using Xunit;

namespace Galtenix.Tests.Languages
{
    // Localisation through Language.GetLang.
    public class LanguageTests
    {
        [Fact]
        public void GetLang_without_translation_gives_the_key_formatted_with_its_arguments()
        {
            Assert.Equal("Room {0}", Language.GetLang("Room {0}"));
            Assert.Equal("Room 101", Language.GetLang("Room {0}", 101));
        }

        [Fact]
        public void GetLang_with_a_bad_placeholder_returns_the_text_and_the_error()
        {
            var text = Language.GetLang("Room {1}", 101);

            // Placeholder {1} has no matching second argument, so the result is the key followed
            // by a parenthesised error.
            Assert.StartsWith("Room {1} (", text);
        }
    }
}
