/*
 * Loads all tender groups with their child-group count and builds a searchable tree from them,
 * with one root per group without a parent and children nested by parent id and sorted by code.
 * ReloadItems replaces the whole Source on each call and returns the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.SYVARO.ViewModels.TenderGroup
{
    public class TenderGroupTreeWidgetViewModel : TreeViewWidgetViewModel
    {
        private readonly DbItemMapperBuilder<Domain.TenderGroup> builder;
        private readonly Domain.TenderGroupMapper mapper;

        public TenderGroupTreeWidgetViewModel() : base(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), Frontend.Controls.WPF.TreeView.UseVirtualization.No)
        {
            this.builder = DbItemMapperBuilder.Create<Domain.TenderGroup>();
            this.mapper = new Domain.TenderGroupMapper();
        }

        public TenderGroupTreeWidgetViewModel ReloadItems()
        {
            Func<Domain.TenderGroup, string> descriptionFunc = x => x.CodeAndName;

            Func<Domain.TenderGroup, string, bool?> searchFunc = (x, term) => x.CodeAndName.ToLower()
                .Contains(term.ToLower());

            Func<Domain.TenderGroup, BaseTreeItemViewModel<Domain.TenderGroup>> childrenFactory = ce =>
                new BaseTreeItemViewModel<Domain.TenderGroup>(ce, new BaseTreeViewItemView());

            var result = new List<ITreeItemViewModel>();
            var mapper = LegacyItemPropertyMapperFactory.Create<Domain.TenderGroup>();
            // Attaches the child count as a runtime attribute, which TenderGroupEntryDialog.CanOK
            // reads to allow only leaf groups.
            var itemBuilder = this.builder.WithRuntimeAttribute(this.mapper.GetChildTenderGroupCount());
            // The filter "true" matches every row, so every tender group is loaded once and the
            // hierarchy is built in memory from that list.
            IList<Domain.TenderGroup> items =
                itemBuilder.GetItems(
                    new[] {mapper.GetDbProperty((Domain.TenderGroup al) => al.Code)},
                    new Infrastructure.ORM.DbFilter("true"));
            // Groups whose ParentId points to an Id missing from the list are neither roots nor
            // reachable children, so they do not appear.
            var headItems = items.Where(x => x.ParentId == null);
            foreach (var graph in headItems)
            {
                // Example: A (no parent), B (parent A) and C (parent B) give one root A with B
                // below it and C below B; search matches CodeAndName case-insensitively as a
                // substring.
                var children = Extensions.WithLabel(
                        new List<ITreeItemViewModel<Domain.TenderGroup>>
                        {
                            new BaseTreeItemViewModel<Domain.TenderGroup>(
                                graph,
                                new BaseTreeViewItemView())
                        },
                        level => level.CodeAndName)
                    .RecursiveChildren(level => items.Where(item => item.ParentId == level.Id).OrderBy(x => x.Code)
                        .ToTreeView(childrenFactory)
                        .WithLabel(descriptionFunc)
                        .SearchBy(searchFunc));
                result.AddRange(children);
            }

            this.Source = result;
            return this;
        }
    }
}
