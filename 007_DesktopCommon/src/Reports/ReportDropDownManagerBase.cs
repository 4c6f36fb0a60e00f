/*
 * Lazily builds the drop-down view models for the reports that a subclass selects by its flag
 * numbers. On the first read of Reports, the descriptor provider is resolved and its reports are
 * copied into a list. That list is sorted by ReportComparer. Each report is then wrapped with the
 * subclass's item limitation function and the shared report generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Reports;

namespace Desktop.Common.Reports
{
	public abstract class ReportDropDownManagerBase<T>
	{
		private readonly IReportGenerator reportGenerator;
		private readonly Lazy<IReportDescriptorProvider> reportDescriptorProvider;
		private readonly Lazy<IEnumerable<IReportDropDownViewModel>> lazyReportLoader;

		protected ReportDropDownManagerBase(IReportGenerator reportGenerator, Lazy<IReportDescriptorProvider> reportDescriptorProvider)
		{
			this.reportGenerator = reportGenerator;
			this.reportDescriptorProvider = reportDescriptorProvider;
			// Deferring the load means the abstract properties are first read when Reports is
			// used, after subclass construction has finished.
			this.lazyReportLoader = new Lazy<IEnumerable<IReportDropDownViewModel>>(LoadReportsViewModel);
		}

		public IEnumerable<IReportDropDownViewModel> Reports
		{
			get { return lazyReportLoader.Value; }
		}

		protected abstract string[] ReportFlagNumbers { get; }
		protected abstract Func<T, string> GetItemLimitationFunc { get; }

		private IEnumerable<IReportDropDownViewModel> LoadReportsViewModel()
		{
			var reports = reportDescriptorProvider.Value.GetReports(ReportFlagNumbers).ToList();

			reports.Sort(new ReportComparer());

			return reports.Select(report => new ReportDropDownViewModel<T>(report, GetItemLimitationFunc, reportGenerator));
		}
	}

	class ReportComparer : Comparer<ReportDescriptor>
	{
		public override int Compare(ReportDescriptor x, ReportDescriptor y)
		{
			// Built-in reports come first, then ascending ParentId, then name ignoring case.
			if (x.Report.BuiltIn != y.Report.BuiltIn)
			{
				return x.Report.BuiltIn ? -1 : 1;
			}

			if (x.Report.ParentId != y.Report.ParentId)
			{
				return x.Report.ParentId.CompareTo(y.Report.ParentId);
			}

			return string.Compare(x.Report.Name, y.Report.Name, StringComparison.OrdinalIgnoreCase);
		}
	}
}
