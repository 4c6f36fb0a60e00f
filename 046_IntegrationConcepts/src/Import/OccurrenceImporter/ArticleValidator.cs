/*
 * Checks the article value that an import row assigns to an occurrence. A missing article is
 * always rejected, and existing occurrences get an extra message. An existing occurrence may also
 * not switch to a different article, while a new occurrence accepts any non-null article.
 */
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.Validators;
using Domain;
using Languages;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class ArticleValidator : IImportValidator
    {
        public ValidationResult Validate(object valueToSet, object onItem)
        {
            Occurrence occurrence = onItem as Occurrence;

            if (occurrence == null)
                return new ValidationResult(onItem, new ValueValidationError(onItem, "Entity is not an occurrence"));

            Article article = valueToSet as Article;
            if (article == null)
            {
                // New occurrences get only the base message, and existing ones also state that
                // removing the article is not allowed.
                if (occurrence.IsNew)
                {
                    return new ValidationResult(valueToSet,
                       new ValueValidationError(valueToSet,
                           Language.GetLang("LANG_ALL_OCCURRENCES_MUST_HAVE_AN_ARTICLE")));
                }
                else
                {
                    string validationError =
                        Language.GetLang("LANG_ALL_OCCURRENCES_MUST_HAVE_AN_ARTICLE") + " " +
                        Language.GetLang("LANG_NOT_ALLOWED_TO_REMOVE_AN_ARTICLE_FROM_AN_OCCURRENCE");

                    return new ValidationResult(valueToSet, new ValueValidationError(valueToSet, validationError));
                }
            }

            // The check compares by Id, so a different Article object with the same Id passes as
            // unchanged.
            if (!occurrence.IsNew && occurrence.Article.Id != article.Id) // a change has occured
            {
                string oldVSNew = Language.GetLang("LANG_OLD") + ": " + occurrence.Article.Number + " " +
                                  Language.GetLang("LANG_NEW") + ": " + article.Number;

                // The result carries the article number rather than the raw value, and the error
                // shows both numbers, for example old 100 and new 200.
                return new ValidationResult(article.Number,
                    new ValueValidationError(oldVSNew,
                        Language.GetLang("LANG_NOT_ALLOWED_TO_SWAP_ARTICLE_IN_OCCURRENCE")));
            }

            return new ValidationResult(valueToSet);
        }
    }
}
