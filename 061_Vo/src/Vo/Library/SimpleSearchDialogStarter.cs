/*
 * Opens the search dialog through VulcanDialogService. Start stores the earlier search text and
 * hands BuildWindow to the service. The service calls BuildWindow with a parent handle, and the
 * new dialog is kept in Window so callers can read SearchString.
 */
using System.Collections.Generic;
using Vo.Library;
using Desktop.Common.Dialogs.Legacy;
using System;

namespace Vo.Library
{
    public class SimpleSearchDialogStarter
    {

        private SimpleSearchDialog oWindow;

        public virtual SimpleSearchDialog Window
        {
            get
            {
                return oWindow;
            }
        }

        private string cPreviousSearch = "";

        public virtual IVulcanDialog BuildWindow(
            IntPtr oParentPointer
            , IEnumerable<object> oDialogParams
            )
        {
            // oDialogParams is ignored.
            oWindow = new SimpleSearchDialog( oParentPointer , cPreviousSearch );
            return oWindow;
        }

        public SimpleSearchDialogStarter()
        {
        }

        public virtual void Start(string cPreviousSearch)
        {
            this.cPreviousSearch = cPreviousSearch;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
