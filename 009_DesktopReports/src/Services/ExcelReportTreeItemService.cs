/*
 * Supplies Excel export data to the generic report tree builder. Levels come from the export level
 * service and exports from the repository, and each is wrapped in an Excel-specific view model.
 * Exports with level id 0 hang directly under the custom root and the rest under their own level.
 * The root list ends with a built-in node that holds the predefined and empty exports from
 * DefaultExportsService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Desktop.Reports.ExcelExport;
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.Reports;
using Infrastructure;
using Infrastructure.ORM;

namespace Desktop.Reports.Services
{
	internal class ExcelReportTreeItemService : CustomReportTreeItemService<Domain.ExcelExport>, IExcelReportTreeItemService
	{
		private readonly IReportRepository reportRepository;
		private readonly IExcelExportLevelService excelExportLevelService;
		private readonly DefaultExportsService exportsFactory;
		private readonly IReportContextMenuCommandFactory contextMenuFactory;

		public ExcelReportTreeItemService(
			IReportRepository reportRepository,
			IReportContextMenuCommandFactory contextMenuFactory,
			DefaultExportsService exportsFactory,
			IExcelExportLevelService excelExportLevelService)
		{
			this.reportRepository = reportRepository;
			this.contextMenuFactory = contextMenuFactory;
			this.exportsFactory = exportsFactory;
			this.excelExportLevelService = excelExportLevelService;
		}

		public override ReportTreeItemViewModel Map<TItem>(TItem dbParametricItem)
		{
			switch (dbParametricItem)
			{
				case Domain.ExcelExport excelExport:
					return new ExcelExportViewModel(excelExport, contextMenuFactory);
				case ExcelExportLevel excelExportLevel:
					// Overload resolution picks the private non-generic Map(ExcelExportLevel),
					// since it matches exactly, so this line does not recurse into the generic
					// method.
					return Map(excelExportLevel);
			}

			throw new ArgumentException($"{dbParametricItem.GetType().Name} is not supported");
		}

		protected override IReadOnlyCollection<ReportLevelViewModel> GetLevels(bool includeBuiltIn)
		{
			// includeBuiltIn is not read: every level from the service is mapped as a project
			// level, and a null result becomes an empty list.
			var allLevels = excelExportLevelService.GetAll();
			if (allLevels == null)
			{
				return ReadOnlyList<ReportLevelViewModel>.Empty;
			}

			return allLevels
				.Select(l => Map(l))
				.ToList();
		}

		protected override RootCustomReportLevelViewModelBase GetRootCustomReportLevel()
		{
			return new ExcelExportRootCustomLevelViewModel(contextMenuFactory);
		}

		protected override IReadOnlyCollection<Domain.ExcelExport> GetReports()
		{
			// Materialized once, so the base class can filter the same list for every level.
			return reportRepository.GetAllExcelExports().ToList();
		}

		protected override void BuildCustomLevelChildren(RootCustomReportLevelViewModelBase rootCustomReportLevelViewModel,
			IReadOnlyCollection<Domain.ExcelExport> allExcelExports)
		{
			if (allExcelExports == null)
			{
				return;
			}

			// Only exports whose level id equals 0 are placed here. Exports under real levels are
			// attached by the base BuildTree through FindChildrenReports.
			var rootLevelChildren = allExcelExports.Where(e => e.ExcelExportLevelId == CustomTreeRootLevelId)
				.Select(e => Map(e));
			rootCustomReportLevelViewModel.AddChildren(rootLevelChildren);
		}

		protected override IReadOnlyCollection<Domain.ExcelExport> FindChildrenReports(int parentId, IReadOnlyCollection<Domain.ExcelExport> excelExports)
		{
			return excelExports
				.Where(e => e.ExcelExportLevelId == parentId)
				.ToList();
		}

		protected override IReadOnlyCollection<ReportTreeItemViewModel> BuildTree(RootCustomReportLevelViewModelBase customLevel,
			IReadOnlyCollection<ReportTreeItemViewModel> builtInRootLevels)
		{
			// The custom root comes first, then the built-in roots, then the built-in Excel node.
			// Union keeps this order and drops any item already yielded.
			var rootItems = new[] { (ReportTreeItemViewModel)customLevel }
				.Union(builtInRootLevels);

			return rootItems.Union(new[] { GetBuiltInExcelLevel() })
				.ToList();
		}

		private ReportTreeItemViewModel GetBuiltInExcelLevel()
		{
			// A new built-in node is built on each call: predefined exports first, then a nested
			// node with the available empty exports.
			var predefinedLevels = new BuiltInExcelLevelViewModel(contextMenuFactory);
			predefinedLevels.AddChildren(exportsFactory.GetDefaultPredefinedExports().Select(excelExport => Map(excelExport)));
			var moreLevels = new BuiltInExcelMoreLevelViewModel(contextMenuFactory);
			moreLevels.AddChildren(exportsFactory.GetAllAvailableEmptyExports().Select(excelExport => Map(excelExport)));
			predefinedLevels.AddChild(moreLevels);
			return predefinedLevels;
		}

		private ReportLevelViewModel Map(ExcelExportLevel excelExportLevel)
		{
			return new ExcelExportProjectReportLevelViewModel(contextMenuFactory, excelExportLevel);
		}

		private ExcelExportViewModel Map(Domain.ExcelExport excelExport)
		{
			return new ExcelExportViewModel(excelExport, contextMenuFactory);
		}
	}
}
