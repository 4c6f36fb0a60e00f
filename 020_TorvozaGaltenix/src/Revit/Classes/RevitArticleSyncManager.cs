/*
 * Syncs galteNix articles with Revit element types, saving through the database persister and
 * refusing edits to articles the current user may only read.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Frontend.Infrastructure;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Revit.Classes {
	public class RevitArticleSyncManager : RevitSyncManager<RevitArticle, Domain.Article> {
		public RevitArticleSyncManager(IAttributeConfiguration config) : base(config) {
		}

		public SyncMatchResult<RevitArticle, Domain.Article> SyncMatch(IEnumerable<Domain.Article> galtenixItems, IEnumerable<ElementType> types,
			IRevitCommandData data, bool oneToMany = false) {
			IEnumerable<RevitArticle> enumerable = new List<RevitArticle>();
			// A null types collection is treated as empty, so matching runs against no Revit
			// articles; otherwise each ElementType is wrapped lazily as a RevitArticle.
			if (types != null)
				enumerable = types.Select(sym => new RevitArticle(sym));
			return SyncMatch(galtenixItems, enumerable, oneToMany);
		}

		protected override bool Save(Domain.Article item) {
			// A new persister is built for every save.
			return new DbItemPersister<Domain.Article>(null).Save(item);
		}

		/// <summary>
		/// Read-only state is judged for the current project user and reported as a GaltenixException
		/// with the given message.
		/// </summary>
		protected override void CheckIfItemIsEditable(Domain.Article item, string errorMessageIfNot) {
			if (item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser))
				throw new GaltenixException(errorMessageIfNot);
		}
	}
}
