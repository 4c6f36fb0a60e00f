/*
 * Tells the panel whether an external selection exists and whether the first selected item's
 * category lacks a configuration. Category lookups use a cache that is filled on the plugin's
 * one-time task queue. The constructor queues a refresh without notification. A lookup against a
 * cache that is not ready queues another refresh that raises RefreshWhen when done, so listeners
 * can ask again.
 */
using System;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class RevitSelectionProvider : IExternalSelectionProvider
    {
        private readonly Mediator scope;
        private readonly IDocumentCategoryCache categoryCache;

        public RevitSelectionProvider(Mediator scope, IDocumentCategoryCache categoryCache)
        {
            this.scope = scope;
            this.categoryCache = categoryCache;

            RefreshCategoryCache(false);
        }
        
        public bool GetHasValidSelection()
        {
            return scope.For<ExternalSelection>().Selection.Get().Any();
        }

        public bool GetNeedConfigurationToBeLinkedStatus()
        {
            // First throws when the selection is empty, so this relies on a selection being
            // present.
            var selection = scope.For<ExternalSelection>().Selection.Get().First();

            if (selection.Item.ExternalElement is IHaveCategory item)
            {
                if (!categoryCache.Ready)
                {
                    // Answers false while the cache fills; RefreshWhen fires afterwards so the
                    // status can be asked again.
                    RefreshCategoryCache(true);
                    return false;
                }
                var gotConfiguration = categoryCache.HasCategoryWithId(item.CategoryId);
                // True means the category has no entry in the cache.
                return !gotConfiguration;
            }
            
            return false;
        }

        public event EventHandler RefreshWhen;

        private void RefreshCategoryCache(bool notify)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Checked again inside the task, since an earlier queued refresh may already have
                // filled the cache.
                if (!categoryCache.Ready)
                {
                    var revitCommandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                    categoryCache.Refresh(revitCommandData);
                }

                if (notify)
                    RefreshWhen?.Invoke(this, EventArgs.Empty);
            }, EmptyTaskOwner.Instance, null, false);
        }
    }
}
