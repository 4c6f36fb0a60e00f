/*
 * Holds what a report entry shows: a header, an icon looked up by group and name, and the child
 * view models nested under it. It always reports itself as enabled and never as a separator.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Frontend.WPF.Icons;
using Domain;

namespace Desktop.Common.Reports
{
    public class ReportViewModel
    {
        private readonly string iconGroup;
        private readonly string icon;

        public ReportViewModel(
            string header,
            string iconGroup,
            string icon,
            IEnumerable<object> reportGeneratorViewModels)
        {
            Header = header;
            this.iconGroup = iconGroup;
            this.icon = icon;
            SubViewModels = reportGeneratorViewModels;
        }

        public bool Enabled => true;

        public bool IsSeparator => false;

        public string Header { get; }

        /// <summary>
        /// Looked up through IconManager on every read rather than once in the constructor.
        /// </summary>
        public ImageSource Icon => IconManager.GetImage(iconGroup, icon);

        public IEnumerable<object> SubViewModels { get; }
    }
}
