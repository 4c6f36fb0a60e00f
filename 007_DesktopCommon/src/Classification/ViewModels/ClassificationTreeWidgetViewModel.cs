/*
 * Tree widget that lists classification types as root nodes, each opening into its top-level
 * entries and then each entry's child entries, read from the database level by level. The
 * constructor fixes the type list, taken as given or from the item cache, creates the entry
 * builder and lets the bold manager add runtime attributes to it. Reload then replaces Source with
 * new nodes built from that list. An optional restriction filter narrows every level, and an
 * optional drag-and-drop manager is attached to entry nodes.
 */
using Desktop.Common.Classification.Views;
using Desktop.Common.MainViews;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.View;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Classification.ViewModels
{
	public class ClassificationTreeWidgetViewModel : TreeViewWidgetViewModel
	{
		private readonly DbFilter entryRestrictionFilter;
		private readonly DbItemBuilder<ClassificationEntry> builder;
		private readonly IList<ClassificationType> classificationTypes;
		private readonly IClassificationTreeWidgetBoldManager boldManager;
		private readonly IDragAndDropManager entryDragAndDropManager;

		public ClassificationTreeWidgetViewModel(ISqlExecuter sqlExecuter, IItemCache itemCache,
            IClassificationTreeWidgetBoldManager boldManager, IEnumerable<ClassificationType> classificationTypes = null, 
			bool hasSearch = true, IClassificationTreeContextMenuItemsProvider contextMenuItemsProvider = null, DbFilter entryRestrictionFilter = null,
			IDragAndDropManager entryDragAndDropManager = null) 
			: base(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), Frontend.Controls.WPF.TreeView.UseVirtualization.Yes, hasSearch, contextMenuItemsProvider)
		{
			this.entryRestrictionFilter = entryRestrictionFilter;
			this.entryDragAndDropManager = entryDragAndDropManager;

			ItemCache = itemCache;
			// Reload iterates this list and never reads the item cache again.
			this.classificationTypes = classificationTypes != null ? classificationTypes.AsList() : itemCache.Items<ClassificationType>().ToList();
			this.boldManager = boldManager;

			builder = DbItemBuilder<ClassificationEntry>.CreateInternal(new ClassificationEntryMapper(), sqlExecuter);
            // Done in the constructor, before any Reload, so every query made by GetLevels goes
            // through the builder with these attributes added.
            this.boldManager.AddRuntimeAttributes(builder);
        }

	    public IItemCache ItemCache { get; }

	    public void Reload()
		{
			// Matches a substring of the name or the code; string.Contains is ordinal and
			// case-sensitive.
			Func<ClassificationEntry, string, bool?> searchFunc = (x, term) => x.Name.Contains(term) || x.Code.Contains(term);
            Func<ClassificationEntry, bool> boldFunction = ce => this.boldManager.ShouldBold(ce);
			Func<ClassificationEntry, ClassificationTreeItemViewModel> childrenFactory = ce => new ClassificationTreeItemViewModel(ce, new ClassificationTreeItemView(), boldFunction);
			var treeItemViewModels = new List<ITreeItemViewModel>();

			foreach (var ct in classificationTypes)
			{
				// Each type's first level comes from GetLevels(ct, null) and deeper levels from
				// GetLevels(ct, level) per node, all ordered by CodeAndName and showing
				// SubclassificationCount. Because the children lambdas query per node, the
				// hierarchy is not loaded in one pass.
				var treeItemViewModel =
					new[] { new BaseTreeItemViewModel<ClassificationType>(ct, new BaseTreeViewItemView()) }.WithLabel(classification => classification.Name).Children(classification =>
						WithDragAndDrop(GetLevels(ct, null).OrderBy(GetClassificationSortField).ToTreeView(childrenFactory))
							.WithLabel(GetClassificationDisplayName).SearchBy(searchFunc).LazyRecursiveChildren(level => WithDragAndDrop(GetLevels(ct, level).OrderBy(GetClassificationSortField).ToTreeView(childrenFactory)).WithLabel(GetClassificationDisplayName).WithCount(x => x.SubclassificationCount).SearchBy(searchFunc).Lazy()).WithCount(x => x.SubclassificationCount).Lazy()).Lazy();
				
				treeItemViewModels.AddRange(treeItemViewModel);
			}

			// Roots start expanded so their first-level entries show.
			treeItemViewModels.ForEach(c => c.IsExpanded = true);

			Source = treeItemViewModels;
		}

		/// <summary>
		/// Entries accept drops through the given manager (none: no drag and drop).
		/// </summary>
		private IEnumerable<ITreeItemViewModel<ClassificationEntry>> WithDragAndDrop(IEnumerable<ITreeItemViewModel<ClassificationEntry>> entries)
		{
			return entryDragAndDropManager == null ? entries : entries.DragAndDrop(entryDragAndDropManager);
		}

		private string GetClassificationDisplayName(ClassificationEntry entry)
		{
			// DisplayValue is used only when the type has due dates and the entry has one;
			// otherwise CodeAndName.
			if ((entry.ClassificationType != null) && entry.ClassificationType.HasDueDate)
			{
				if (entry.DueDate.HasValue)
				{
					return entry.DisplayValue;
				}
			}
			return entry.CodeAndName;
		}

		private string GetClassificationSortField(ClassificationEntry entry)
		{
			// Sorting always uses CodeAndName, so entries labelled with DisplayValue may appear
			// out of label order.
			return entry.CodeAndName;
		}

		private IEnumerable<ClassificationEntry> GetLevels(ClassificationType classificationType, ClassificationEntry level)
		{
			// Selects entries of this type whose Parent equals level; GetLevels(ct, null) supplies
			// the first level.
			var filter =
				DbFilter.For<ClassificationEntry>(
					f =>
						f.Where(e => e.ClassificationType).IsEqualTo(classificationType).And(e => e.Parent).IsEqualTo(
							level));

			if (entryRestrictionFilter != null)
			{
				filter = filter.And(entryRestrictionFilter);
			}

			// Each loaded item gets the passed type object, so GetClassificationDisplayName can
			// read its HasDueDate.
			var items = builder.Filter(filter).Including(e => e.Parent).Get().ToList();
			items.ForEach(x => x.ClassificationType = classificationType);
			return items;
		}
	}
}
