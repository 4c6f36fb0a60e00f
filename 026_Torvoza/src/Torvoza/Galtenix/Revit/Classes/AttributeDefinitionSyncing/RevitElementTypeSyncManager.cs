/*
 * Matches database articles with Revit element types wrapped as RevitElementType, persists edited
 * articles and rejects edits to read-only ones. It also forbids clearing the key value when the
 * configuration uses the family symbol name as its key. The short constructor supplies no
 * preserved attributes and a new MessageBoxService to the base class.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Languages;
using Domain;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Classes;
using Frontend.WPF.Services;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    using ElementType = Autodesk.Revit.DB.ElementType;
    using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
    using Language = Languages.Language;
    public class RevitElementTypeSyncManager : RevitSyncManager<RevitElementType, Domain.Article>
    {
        /// <summary>
        /// Preserved attribute names and external attributes, together with the message box
        /// service, are handed to the base class unchanged.
        /// </summary>
        public RevitElementTypeSyncManager(IAttributeConfiguration config, IEnumerable<string> preservedAttributes, IMessageBoxService messageBoxService, IEnumerable<IExternalAttributeDefinition> preservedExternalAttributes)
            : base(config, preservedAttributes, messageBoxService, preservedExternalAttributes)
        {

        }

        /// <summary>
        /// Uses empty preserved lists, so the base class receives nothing to preserve.
        /// </summary>
        public RevitElementTypeSyncManager(IAttributeConfiguration config)
            : this(config, Enumerable.Empty<string>(), new MessageBoxService(), Enumerable.Empty<IExternalAttributeDefinition>())
        {
        }

        /// <summary>
        /// Hides the base SyncMatch. Null symbols give an empty candidate list, and wrapping into
        /// RevitElementType is deferred until Match enumerates the sequence.
        /// </summary>
        public new SyncMatchResult<RevitElementType, Domain.Article> SyncMatch(IEnumerable<Domain.Article> galtenixItems, IEnumerable<ElementType> symbols, IRevitCommandData data, bool oneToMany = false)

        {
            IEnumerable<RevitElementType> revitSymbols = new List<RevitElementType>();
            if (symbols != null)
            {
                revitSymbols = symbols.Select(sym => new RevitElementType(sym));
            }
            return Match(galtenixItems, revitSymbols, oneToMany);
        }

        /// <summary>
        /// Handles if it is a element type name or just a family type name
        /// </summary>
        public override void ClearKeyValue(IExternalItem externalElement)
        {
            // When the key is the family symbol name, clearing is refused with a localized message
            // naming the type name and the family symbol, and the base method is not called.
            if (Configuration.ExternalAttributeKeyDefinition is FamilySymbolNameAttributeDefinition)
            {
                throw new GaltenixException(
                    Language.GetLang("LANG_NOT_ALLOWED_TYPE_NAME_AS_A_KEY", new object[]
                    {
                        Language.GetLang("LANG_TYPE_NAME"),
                        Language.GetLang("LANG_FAMILY_SYMBOL")
                    }
                ));
            }

            base.ClearKeyValue(externalElement);
            
        }

        /// <summary>
        /// Each save creates its own DbItemPersister and returns that persister's result.
        /// </summary>
        protected override bool Save(Domain.Article item)
        {
            var persister = new DbItemPersister<Domain.Article>();
            return persister.Save(item);
        }

        /// <summary>
        /// Read-only status is judged against the current user of the current ProjectBase instance.
        /// </summary>
        protected override void CheckIfItemIsEditable(Domain.Article item, string errorMessageIfNot)
        {
            if (item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser))
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }
    }
}
