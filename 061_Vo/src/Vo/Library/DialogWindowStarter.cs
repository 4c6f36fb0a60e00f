/*
 * Collects the settings of a legacy dialog and passes BuildWindow as a callback to
 * VulcanDialogService.ShowDialog. Start stores every argument in fields first, because BuildWindow
 * reads its settings from there. The window it builds stays reachable through DialogWindow.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Desktop.Common.Dialogs.Legacy;
using Desktop.Common;

namespace Vo.Library
{
	public class DialogWindowStarter
	{
		private int nDialogType;

		private __Array aLabels;

		private __Array aTypes;

		private __Array aDefault;

		private bool lModal;

		private __Array aWidths;

		private __Array aElementWidths;

		private _DialogWindow oWindow;

		private string cCaption = "";

		public virtual _DialogWindow DialogWindow
		{
			get { return oWindow; }
		}

		public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
		{
			// oDialogParams is not used; all settings come from the fields set by Start, and each
			// call replaces any earlier window held in oWindow.
			oWindow = new _DialogWindow(oParentPointer, nDialogType, cCaption, aLabels, aTypes, aDefault, lModal, aWidths, aElementWidths);
			return oWindow;
		}

		public virtual void Start(int nDialogType, string cCaption, __Array aLabels, __Array aTypes, __Array aDefault, bool lModal, __Array aWidths, __Array aElementWidths)
		{
			this.nDialogType = nDialogType;
			this.cCaption = cCaption;
			this.aLabels = aLabels;
			this.aTypes = aTypes;
			this.aDefault = aDefault;
			this.lModal = lModal;
			this.aWidths = aWidths;
			this.aElementWidths = aElementWidths;
			VulcanDialogService.ShowDialog(BuildWindow);
		}
	}
}
