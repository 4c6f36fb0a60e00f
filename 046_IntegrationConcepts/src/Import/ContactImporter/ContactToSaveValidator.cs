/*
 * Rejects a contact that is about to be saved when it has no firm. It passes if either a Firm
 * object is set or FirmId is positive. For example, Firm null with FirmId 0 logs ValueNotSetError
 * and returns false, while FirmId 7 passes.
 */
using Domain;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.Validators;
using Languages;
namespace Integration.Concepts.Import.ContactImporter
{
    public class ContactToSaveValidator : IItemToSaveValidator<FirmContact>
    {
        public bool ValidateItemToSave(FirmContact itemToSave, IImportDataContext dataContext, ImportLogger logger)
        {
            if (itemToSave.Firm == null && itemToSave.FirmId <= 0)
            {
                var langKey = Language.GetLang("LANG_ERROR_COMPANY_CONTACT_MUST_BELONG_TO_A_COMPANY");
                logger.LogError(new ValueNotSetError(langKey), dataContext);
                return false;
            }
            return true;
        }
    }
}
