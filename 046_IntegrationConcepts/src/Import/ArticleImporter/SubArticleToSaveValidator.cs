/*
 * Rejects new sub-articles that lack a parent, lack a sub item or have no positive quantity. For
 * the first failing check it logs one ValueNotSetError with a localized message and returns false;
 * later checks are not reached.
 */
using Domain;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.ArticleImporter
{
    public class SubArticleToSaveValidator : Integration.Concepts.Import.Validators.IItemToSaveValidator<SubArticle>
    {
        public virtual bool ValidateItemToSave(SubArticle itemToSave, IImportDataContext dataContext, ImportLogger logger)
        {
            // Existing sub-articles skip every check below, including the quantity check.
            if (!itemToSave.IsNew)
            {
                return true;
            }

            if (itemToSave.Parent == null)
            {
                var errorMessage = Language.GetLang("LANG_NEW_SUB_ITEM_DOES_NOT_HAVE_A_PARENT_ITEM");
                logger.LogError(new ValueNotSetError(errorMessage), dataContext);
                return false;
            }

            if (itemToSave.Sub == null)
            {
                var errorMessage = Language.GetLang("LANG_NEW_SUB_ITEM_DOES_NOT_HAVE_A_SUB_ITEM");
                logger.LogError(new ValueNotSetError(errorMessage), dataContext);
                return false;
            }

            // Zero fails as well as negatives, so a quantity of 0 is rejected here.
            if (itemToSave.Quantity <= 0)
            {
                var errorMessage = Language.GetLang("LANG_NEW_SUB_ITEM_MUST_HAVE_POSITIVE_QUANTITY");
                logger.LogError(new ValueNotSetError(errorMessage), dataContext);
                return false;
            }

            return true;
        }

    }
}
