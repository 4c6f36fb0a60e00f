/*
 * Builds the composite import command for a system, keyed by the modelled system's unique id and
 * described by inserting the system's own description into a localized message.
 */
using Infrastructure.Integration.Commands;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Language;
using static Torvoza.Galtenix.Language.Language;

namespace Integration.Import.Providers
{
    public class ImportSystemRequestProvider : RequestsProvider<SystemToImport>
    {
        protected override CommandRequestComposite CreateCompositeRequest(SystemToImport subject)
        {
            return new ImportSystemCommand
            {
                SystemUniqueId = subject.Content.Modelled.Id.Value,
                Description = string.Format(GetLang("LANG_IMPORTING_SYSTEM"), subject.Description)
            };
        }
    }
}
