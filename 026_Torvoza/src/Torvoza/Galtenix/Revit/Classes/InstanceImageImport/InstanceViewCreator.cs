/*
 * Gathers the five direction views (top, front, right, back, left) for one family instance,
 * reusing views that already exist by name and creating the rest. Placeholders are built first. A
 * single transaction is opened and committed only if at least one view is missing, and the results
 * pair each view with its generated name in direction order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public class InstanceViewCreator
    {
        private readonly IRevitCommandData data;
        private readonly IRoomsProvider roomInfoReader;

        public class ResultContainer
        {
            public string UniqueName { get; set; }
            public View View { get; set; }
        }

        public InstanceViewCreator(IRevitCommandData data, IRoomsProvider roomInfoReader)
        {
            this.data = data;
            this.roomInfoReader = roomInfoReader;
        }

        public IEnumerable<ResultContainer> GetOrCreateViews(FamilyInstance instance, string galtenixOccurrenceId)
        {
            var createViewFactory = CreateViewService.CreateFactory(roomInfoReader, data.Document);
            var viewTypes = new[]
            {
                createViewFactory.Create(ViewerPosition.Top),
                createViewFactory.Create(ViewerPosition.Front),
                createViewFactory.Create(ViewerPosition.Right),
                createViewFactory.Create(ViewerPosition.Back),
                createViewFactory.Create(ViewerPosition.Left)
            };

            // ToList fixes the placeholders, so the same instances are read in the check, the
            // creation pass and the Zip.
            var viewPlaceholders = viewTypes.Select(viewType => viewType.GetViewPlaceholder(instance, galtenixOccurrenceId)).ToList();

            ExecuteInTransaction<IEnumerable<View>> executionMethod;
            // A single missing view is enough to wrap the whole creation pass in a committed
            // transaction.
            if (viewPlaceholders.Any(x => !x.ExistingView.HasValue))
            {
                executionMethod = body =>
                {
                    IEnumerable<View> views;
                    using (var tx = new Transaction(data.Document))
                    {
                        tx.Start("Create views.");
                        views = body(tx);
                        tx.Commit();
                    }
                    return views;
                };   
            }
            else
            {
                // With every view present, CreateMethod is never called, so the null transaction
                // is never used.
                executionMethod = body => body(null);
            }

            // Views come back in placeholder order, so Zip pairs each view with the name it was
            // found or created under; for example, the third entry is the right view.
            return executionMethod.Invoke(tx => viewPlaceholders.Select(
                                                view => !view.ExistingView.HasValue
                                                ? view.CreateMethod(tx)
                                                : view.ExistingView.Value
                                                ).ToList()).Zip(viewPlaceholders, (view, placeholder) => new ResultContainer()
                                                {
                                                    UniqueName = placeholder.Name,
                                                    View = view
                                                });
        }
    }
}
