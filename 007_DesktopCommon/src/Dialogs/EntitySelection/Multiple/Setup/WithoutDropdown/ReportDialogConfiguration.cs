/*
 * Base for dialog configurations; it holds only the title set at construction, which both dialog
 * configurations pass through it.
 */
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Search;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public abstract class ReportDialogConfiguration
    {
        protected ReportDialogConfiguration(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
