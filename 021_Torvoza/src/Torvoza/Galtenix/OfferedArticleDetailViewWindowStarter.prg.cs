/*
 * Opens an offered article's view window through the dialog service. Start stores the project, the
 * article and its list window, then hands ShowDialog a callback that builds the window.
 * BuildWindow passes the parent handle and the stored values to the view window and sets its list
 * window. Start must run before BuildWindow, because until then the fields are null.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using static VulcanVOGUIClasses.Functions;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using static Desktop.Common.Dialogs.Legacy.VulcanDialogService;

namespace Torvoza.Galtenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleDetailViewWindowStarter
	{
		
		
		private Project oProject;

		
		
		private DBRecord oItem;

		
		
		private ListWindowCommon oListWindow;

		
		
		public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
		{
			IVulcanDialog RetVal;
			OfferedArticleDetailViewWindow oWindow;
			oWindow = new  OfferedArticleDetailViewWindow( oParentPointer, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oItem) );
			// Setting ListWindow also hands the list to the detail form for its row refreshes.
			oWindow.ListWindow = oListWindow;
			RetVal = oWindow;
			return RetVal;
		}

		
		
		public OfferedArticleDetailViewWindowStarter()
		{
		}

		
		
		public virtual void Start(Project oProject, DBRecord oItem, ListWindowCommon oListWindow)
		{
			this.oProject = oProject;
			this.oItem = oItem;
			this.oListWindow = oListWindow;
			ShowDialog((IntPtr parentHandle, IEnumerable<object> parameters) => BuildWindow(parentHandle, parameters));
		}
	}

	
}
