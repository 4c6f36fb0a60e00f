/*
 * Builds a tree of report view models from flat lists of levels and reports, and leaves the data
 * source and the final root list to subclasses. Both public entry points start the same way: they
 * get a new custom root and the levels, then link each level to its parents through a lookup keyed
 * by parent id and built-in flag. BuildTree then places reports under the custom root and under
 * each level, and hands the top-level nodes to the subclass's BuildTree overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Controls.WPF.BasicTreeView;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Reports.Services
{
	public abstract class CustomReportTreeItemService<T> where T : DbParametricItem
	{
		/// <summary>
		/// Parent id meaning "directly under the custom root", for both levels and reports.
		/// </summary>
		protected const int CustomTreeRootLevelId = 0;

		/// <summary>
		/// Returns a one-element collection with the custom root and the hierarchy from
		/// GetLevels(false); no reports are attached.
		/// </summary>
		public IReadOnlyCollection<ReportTreeItemViewModel> GetProjectReportLevels()
		{
			var rootCustomLevel = GetRootCustomReportLevel();
			var levels = GetLevels(false);

			BuildLevelsTree(rootCustomLevel, levels);

			return new[] { rootCustomLevel };
		}

		public IReadOnlyCollection<ReportTreeItemViewModel> BuildTree()
		{
			var levels = GetLevels(true);
			var rootCustomLevel = GetRootCustomReportLevel();

			BuildLevelsTree(rootCustomLevel, levels);

			var reports = GetReports();
			BuildCustomLevelChildren(rootCustomLevel, reports);

			var builtInRootLevels = new List<ReportTreeItemViewModel>();
			// Attaches each level's reports, then sorts top-level levels. A root built-in level is
			// returned only if it received reports, and a root project level goes under the custom
			// root.
			foreach (var level in levels)
			{
				var children = FindChildrenReports(level.ReportLevel.Id, reports)
					.Select(report => Map(report))
					.ToList();

				level.AddChildren(children);

				switch (level)
				{
					case BuiltInReportLevelViewModel _ when !children.IsNullOrEmpty() && level.IsRoot:
						builtInRootLevels.Add(level);
						break;
					case ProjectReportLevelViewModelBase _ when level.IsRoot:
						rootCustomLevel.AddChild(level);
						break;
				}
			}

			return BuildTree(rootCustomLevel, builtInRootLevels);
		}

		public abstract ReportTreeItemViewModel Map<TItem>(TItem dbParametricItem) where TItem : DbParametricItem;

		protected abstract IReadOnlyCollection<ReportLevelViewModel> GetLevels(bool includeBuiltIn);
		protected abstract RootCustomReportLevelViewModelBase GetRootCustomReportLevel();
		protected abstract IReadOnlyCollection<T> GetReports();
		protected abstract void BuildCustomLevelChildren(RootCustomReportLevelViewModelBase rootCustomReportLevelViewModel, IReadOnlyCollection<T> allExcelExports);
		protected abstract IReadOnlyCollection<T> FindChildrenReports(int parentId, IReadOnlyCollection<T> reports);
		protected abstract IReadOnlyCollection<ReportTreeItemViewModel> BuildTree(RootCustomReportLevelViewModelBase customLevel, IReadOnlyCollection<ReportTreeItemViewModel> builtInRootLevels);

		private void BuildLevelsTree(RootCustomReportLevelViewModelBase rootCustomLevel, IReadOnlyCollection<ReportLevelViewModel> levels)
		{
			var reportLevelsByParentId = new ReportLevelsByParentIdCollection(levels);

			// Only non-built-in levels with parent id 0 go under the custom root here; built-in
			// root levels are left for BuildTree.
			rootCustomLevel.AddChildren(reportLevelsByParentId.Get(CustomTreeRootLevelId, false));

			// Every level gets its child levels here, so the whole hierarchy is linked before any
			// report is added.
			foreach (var level in levels)
			{
				var children = reportLevelsByParentId.Get(level.ReportLevel);
				level.AddChildren(children);
			}
		}

		/// <summary>
		/// Example: A (id 5, parent 0), B (id 7, parent 5) and built-in C (id 9, parent 5) give the
		/// keys (0,false)-&gt;[A], (5,false)-&gt;[B] and (5,true)-&gt;[C]. Asking for the children
		/// of a non-built-in A yields only B.
		/// </summary>
		private sealed class ReportLevelsByParentIdCollection : IReadOnlyCollection<ReportLevelViewModel>
		{
			private readonly IReadOnlyCollection<ReportLevelViewModel> reportLevels;
			private readonly IReadOnlyDictionary<(int parentId, bool isBuiltIn), List<ReportLevelViewModel>> reportLevelsByParentIdAndBuiltIn;

			public ReportLevelsByParentIdCollection(IReadOnlyCollection<ReportLevelViewModel> reportLevels)
			{
				this.reportLevels = reportLevels;
				// The flag is true only for a ReportLevel whose BuiltIn is set; every other level
				// kind counts as not built-in.
				reportLevelsByParentIdAndBuiltIn = reportLevels
					.GroupBy(l => (l.ReportLevel.ParentId, builtIn: l.ReportLevel is ReportLevel reportLevel && reportLevel.BuiltIn))
					.ToDictionary(k => k.Key, v => v.ToList());

			}

			public int Count => reportLevels.Count;

			public IEnumerator<ReportLevelViewModel> GetEnumerator() => reportLevels.GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator() => reportLevels.GetEnumerator();

			/// <summary>
			/// Any parent type other than ReportLevel or ExcelExportLevel throws
			/// InvalidOperationException.
			/// </summary>
			public IReadOnlyCollection<ReportLevelViewModel> Get(ReportLevelBase parent)
			{
				switch (parent)
				{
					case ReportLevel reportLevel:
						return Get(reportLevel);
					case ExcelExportLevel excelExportLevel:
						return Get(excelExportLevel);
				}

				throw new InvalidOperationException($"{parent.GetType().FullName} type is not supported");
			}

			public IReadOnlyCollection<ReportLevelViewModel> Get(ReportLevel parent)
			{
				// Because the parent's own flag is used, built-in levels are found only under
				// built-in parents. On a match, the grouped list itself is returned.
				if (reportLevelsByParentIdAndBuiltIn.TryGetValue((parent.Id, parent.BuiltIn), out var matchingLevels))
					return matchingLevels;

				// A missing key gives a new empty list, never null.
				return Enumerable.Empty<ReportLevelViewModel>().ToList();
			}

			public IReadOnlyCollection<ReportLevelViewModel> Get(ExcelExportLevel parent)
			{
				if (reportLevelsByParentIdAndBuiltIn.TryGetValue((parent.Id, false), out var matchingLevels))
					return matchingLevels;

				return Enumerable.Empty<ReportLevelViewModel>().ToList();
			}

			public IReadOnlyCollection<ReportLevelViewModel> Get(int parentId, bool builtIn)
			{
				if (reportLevelsByParentIdAndBuiltIn.TryGetValue((parentId, builtIn), out var matchingLevels))
					return matchingLevels;

				return Enumerable.Empty<ReportLevelViewModel>().ToList();
			}
		}
	}
}
