/*
 * Reports on the shared external selection and uses a document category cache to tell whether the
 * first selected item still needs a category configuration before it can be linked. While the
 * cache is not ready, refreshes run as one-time plugin tasks. The constructor queues one that
 * raises no event. A status query that finds the cache unready queues one that raises RefreshWhen
 * afterwards, so listeners can ask again once the cache is filled.
 */
using System;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class RevitSelectionProvider : IExternalSelectionProvider
    {
        private readonly Mediator scope;
        private readonly IDocumentCategoryCache categoryCache;

        public RevitSelectionProvider(
            Mediator scope,
            IDocumentCategoryCache categoryCache
        )
        {
            this.scope = scope;
            this.categoryCache = categoryCache;
            RefreshCategoryCache(false);
        }

        public event EventHandler RefreshWhen;

        public bool GetHasValidSelection()
        {
            return scope.For<ExternalSelection>().Selection.Get().Any();
        }

        public bool GetNeedConfigurationToBeLinkedStatus()
        {
            // First throws when the selection is empty; GetHasValidSelection reports that case.
            var externalSelection = scope.For<ExternalSelection>().Selection.Get().First();
            switch (externalSelection.Item.ExternalElement)
            {
                case IHaveCategory category:
                {
                    if (!categoryCache.Ready)
                    {
                        RefreshCategoryCache(true);
                        // The answer is false until the cache is filled; the queued refresh then
                        // raises RefreshWhen.
                        return false;
                    }

                    var hasCategoryWithId = categoryCache.HasCategoryWithId(category.CategoryId);
                    // True means the item's category id is absent from the cache. Items without a
                    // category always give false.
                    return !hasCategoryWithId;
                }
                default:
                    return false;
            }
        }

        private void RefreshCategoryCache(bool notify)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    // Ready is checked again inside the task, because an earlier queued refresh
                    // may already have filled the cache.
                    if (!categoryCache.Ready)
                    {
                        var commandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                        categoryCache.Refresh(commandData);
                    }
                    if (notify)
                    {
                        RefreshWhen?.Invoke(this, EventArgs.Empty);
                    }
                },
                EmptyTaskOwner.Instance
            );
        }
    }
}
