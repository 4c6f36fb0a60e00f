/*
 * Hosts a WPF log view inside a container dialog. The view model is bound to that view, and
 * SetLogRecord hands it the record to display.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using BoundingBox=Vulcan.VO.BoundingBox;
using Color=System.Drawing.Color;
using Dimension=Vulcan.VO.Dimension;
using Point=Vulcan.VO.Point;
using Range=Vulcan.VO.Range;

namespace Vo.ProjectLibrary
{
	public class LogDiffDialog : WpfContainerDialog
	{
		private Torvoza.Galtenix.ViewModel.LogDialog.LogDialogViewModel oViewModel;
		private Torvoza.Galtenix.View.LogDialog.LogDialogView oView;

		/// <summary>
		/// The view is created first because the view model's constructor takes it; the view is
		/// then wrapped in a WpfUserControl at 0,0 with size 100 by 100.
		/// </summary>
		public LogDiffDialog(Window oOwner) : base(oOwner)
		{
			oView = new Torvoza.Galtenix.View.LogDialog.LogDialogView();

			oViewModel = new Torvoza.Galtenix.ViewModel.LogDialog.LogDialogViewModel(oView);

			this.UserControl = new WpfUserControl(__Usual.op_Implicit(oView), __Usual.op_Implicit(this), -1, new Point(0, 0), new Dimension(100, 100));
		}

		public virtual void SetLogRecord(Torvoza.Galtenix.Classes.LogRecordNew oLog)
		{
			oViewModel.SetLogRecord(oLog);
		}


		/// <summary>
		/// Reports no changes, and QueryClose always returns true, so this dialog never refuses to
		/// close.
		/// </summary>
		public override bool HasChanged
		{
			get { return false; }
		}


		public override __Usual QueryClose(params __Usual[] args)
		{
			return true;
		}
	}
}
