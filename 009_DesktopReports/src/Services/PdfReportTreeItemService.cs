/*
 * Builds the PDF part of the report tree from the report repository. Levels become
 * BuiltInReportLevelViewModel or PdfProjectReportLevelViewModel nodes according to their BuiltIn
 * flag, and reports become PdfReportViewModel nodes. The custom root is a
 * PdfRootCustomReportLevelViewModel that directly holds the reports with ParentId 0. The
 * overridden hooks feed a base class, and BuildTree puts the custom root ahead of the built-in
 * roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Controls.WPF.BasicTreeView;
using Infrastructure;

namespace Desktop.Reports.Services
{
    internal class PdfReportTreeItemService : CustomReportTreeItemService<Report>, IPdfReportTreeItemService
    {
        private readonly IReportRepository reportRepository;
        private readonly IReportContextMenuCommandFactory contextMenuFactory;

        public PdfReportTreeItemService(
            IReportRepository reportRepository,
            IReportContextMenuCommandFactory contextMenuFactory)
        {
            this.reportRepository = reportRepository;
            this.contextMenuFactory = contextMenuFactory;
        }

        public override ReportTreeItemViewModel Map<TItem>(TItem dbParametricItem)
        {
            switch (dbParametricItem)
            {
                case Report report: return new PdfReportViewModel(report, contextMenuFactory);
                // Overload resolution picks the private non-generic Map here, so this call does
                // not recurse into the generic method.
                case ReportLevel reportLevel: return Map(reportLevel);
                default: throw new ArgumentException(dbParametricItem.GetType().Name + " is not supported");
            }
        }
        
        protected override IReadOnlyCollection<ReportLevelViewModel> GetLevels(bool includeBuiltIn)
        {
            var pdfReportLevels = reportRepository.GetReportLevels();

            // A null result from the repository yields an empty list instead of an exception.
            if (pdfReportLevels == null)
                return ReadOnlyList<ReportLevelViewModel>.Empty;

            // Without built-ins, levels whose BuiltIn flag is set are dropped before mapping.
            if (!includeBuiltIn)
                return pdfReportLevels.Where(l => !l.BuiltIn).Select(l => Map(l)).ToList();

            return pdfReportLevels.Select(l => Map(l)).ToList();
        }

        protected override RootCustomReportLevelViewModelBase GetRootCustomReportLevel() =>
            new PdfRootCustomReportLevelViewModel(contextMenuFactory);

        protected override IReadOnlyCollection<Report> GetReports() => 
            reportRepository.GetAllPdfReports().ToList();

        protected override void BuildCustomLevelChildren(
            RootCustomReportLevelViewModelBase rootCustomReportLevelViewModel,
            IReadOnlyCollection<Report> allPdfReports)
        {
            if (allPdfReports == null)
                return;

            // Map(e) with a Report goes through the generic Map, which returns a
            // PdfReportViewModel.
            var pdfReports = allPdfReports
                .Where(e => e.ParentId == 0)
                .Select(e => Map(e));

            rootCustomReportLevelViewModel.AddChildren(pdfReports);
        }
        
        /// <summary>
        /// Returns the reports whose ParentId equals parentId; for example, parentId 7 picks every
        /// report with ParentId 7, and the result is an empty list when none match.
        /// </summary>
        protected override IReadOnlyCollection<Report> FindChildrenReports(int parentId, IReadOnlyCollection<Report> pdfReports) => 
            pdfReports.Where(e => e.ParentId == parentId).ToList();
        
        protected override IReadOnlyCollection<ReportTreeItemViewModel> BuildTree(
            RootCustomReportLevelViewModelBase customLevel,
            IReadOnlyCollection<ReportTreeItemViewModel> builtInRootLevels)
        {
            // Union keeps the custom level first and drops any built-in root equal to one already
            // added.
            return new List<ReportTreeItemViewModel> {customLevel}.Union(builtInRootLevels).ToList();
        }

        private ReportLevelViewModel Map(ReportLevel reportLevel)
        {
            if (reportLevel.BuiltIn)
                return new BuiltInReportLevelViewModel(contextMenuFactory, reportLevel);

            return new PdfProjectReportLevelViewModel(contextMenuFactory, reportLevel);
        }
    }
}
