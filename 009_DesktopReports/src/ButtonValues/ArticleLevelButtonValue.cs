/*
 * Represents article levels chosen for the "ChooseArticleLevel" command, either as objects from a
 * dialog or as a restored string. Each factory fills one source and leaves the other null. The
 * string takes precedence in both Label and ReportOptionValue, and SetTextValue moves the value
 * over to the string source.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
    public class ArticleLevelButtonValue : ButtonValue
    {
        private ArticleLevelButtonValue(IEnumerable<ArticleLevel> articleLevels, string articleLevelsAsString) : base("ChooseArticleLevel")
        {
            ArticleLevels = articleLevels;
            ArticleLevelsAsString = articleLevelsAsString;
        }

        public IEnumerable<ArticleLevel> ArticleLevels { get; private set; }

        public string ArticleLevelsAsString { get; private set; }

        public override string Key => "article-level-id";

        /// <summary>
        /// Text input shows only the localized "selected" marker; a list joins each level's
        /// NumberAndName with ", ".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!ArticleLevelsAsString.IsNullOrEmpty())
                {
                    return Language.GetLang("LANG_SELECTED");
                }

                if (!ArticleLevels.IsNullOrEmpty())
                {
                    return string.Join(", ", ArticleLevels.Select(al => al.NumberAndName));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Levels become Ids joined by a bare comma, e.g. Ids 4 and 9 give "4,9"; a stored string
        /// is passed on as is, with no parsing or check.
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (!ArticleLevelsAsString.IsNullOrEmpty())
                {
                    return ArticleLevelsAsString;
                }

                if (!ArticleLevels.IsNullOrEmpty())
                {
                    return string.Join(",", ArticleLevels.Select(r => r.Id.ToString()));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Empty only when both the string and the level list are empty.
        /// </summary>
        public override bool IsEmpty => ArticleLevelsAsString.IsNullOrEmpty() && ArticleLevels.IsNullOrEmpty();

        public static ArticleLevelButtonValue FromDialogSelection(IEnumerable<ArticleLevel> articleLevels)
        {
            return new ArticleLevelButtonValue(articleLevels, null);
        }

        public static ArticleLevelButtonValue FromStringValue(string articleLevelsAsString)
        {
            return new ArticleLevelButtonValue(null, articleLevelsAsString);
        }

        /// <summary>
        /// Clearing the level list keeps the string as the sole source, so later reads of Label and
        /// ReportOptionValue use only the new text.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            ArticleLevels = null;
            ArticleLevelsAsString = textValue;
        }
    }
}
