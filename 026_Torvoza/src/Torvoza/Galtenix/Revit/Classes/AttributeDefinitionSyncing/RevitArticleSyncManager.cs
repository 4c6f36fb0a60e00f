/*
 * Matches database articles with Revit element types wrapped as RevitArticle. Edited articles are
 * saved through DbItemPersister, and edits are refused for articles that are read-only for the
 * current user.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Domain;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    using ElementType = Autodesk.Revit.DB.ElementType;
    public class RevitArticleSyncManager : RevitSyncManager<RevitArticle, Domain.Article>
    {
        public RevitArticleSyncManager(IAttributeConfiguration config)
            : base(config)
        {
        }

        /// <summary>
        /// Declared with new, so it hides the base SyncMatch and runs only when called through this
        /// type. A null types argument is matched against an empty list.
        /// </summary>
        public new SyncMatchResult<RevitArticle, Domain.Article> SyncMatch(IEnumerable<Domain.Article> galtenixItems, IEnumerable<ElementType> types, IRevitCommandData data, bool oneToMany = false)
        {
            IEnumerable<RevitArticle> articles = new List<RevitArticle>();
            if (types != null)
            {
                articles = types.Select(sym => new RevitArticle(sym));
            }

            return Match(galtenixItems, articles, oneToMany);
        }

        protected override bool Save(Domain.Article item)
        {
            var persister = new DbItemPersister<Domain.Article>();
            return persister.Save(item);
        }

        /// <summary>
        /// A read-only article is signalled by throwing a GaltenixException that carries the
        /// caller's message.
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
