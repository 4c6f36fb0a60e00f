/*
 * Builds the composite import command for a modelled system, carrying the modelled system's unique
 * id and a description formatted with the subject's description.
 */
using Infrastructure.Integration.Commands;

using Integration.Import.InitialState;

using Languages;

namespace Integration.Import.Providers
{
   public class ImportSystemRequestProvider : RequestsProvider<SystemToImport>
   {
      protected override CommandRequestComposite CreateCompositeRequest(SystemToImport subject)
      {
         return new ImportSystemCommand
                {
                   SystemUniqueId = subject.Content.Modelled.Id.Value,
                   Description = string.Format(Language.GetLang("LANG_IMPORTING_SYSTEM"), subject.Description)
                };
      }
   }
}
