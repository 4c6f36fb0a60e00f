/*
 * Checks an occurrence just before saving. A new one needs an article, given either as an Article
 * object or as an ArticleId above zero; without one, an error is logged and false returned.
 * Existing occurrences always pass.
 */
using Domain;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.Validators;
using Languages;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class OccurrenceToSaveValidator : IItemToSaveValidator<Occurrence>
    {
        public virtual bool ValidateItemToSave(Occurrence itemToSave, IImportDataContext dataContext, ImportLogger logger)
        {
            if (itemToSave.IsNew && (itemToSave.Article == null && itemToSave.ArticleId <= 0))
            {
                var message = Language.GetLang("LANG_ERROR_NEW_OCCURRENCE_DOES_NOT_HAVE_AN_ITEM");
                logger.LogError(new ValueNotSetError(message), dataContext);
                return false;
            }

            return true;
        }
    }
}
