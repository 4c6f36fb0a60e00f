/*
 * Marks a separator entry in a report menu list: IsSeparator is always true, while Header, Icon
 * and ReportGeneratorViewModels stay null.
 */
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Collections.Generic;

namespace Desktop.Common.Reports
{
	public class SeperatorViewModel
	{
		public SeperatorViewModel()
		{
			this.Header = null;
			this.Icon = null;
			this.ReportGeneratorViewModels = null;
		}

		public string Header { get; }

		public bool IsSeparator
		{
			get { return true; }
		}

		public ImageSource Icon { get; }

		public IEnumerable<object> ReportGeneratorViewModels { get; }
	}
}
