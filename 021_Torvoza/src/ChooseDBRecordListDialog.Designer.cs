using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

	public class ChooseDBRecordListDialog : DialogWindow
	{
		public ChooseDBRecordListDialog(params Vulcan.__Usual[] args) : base(args) { }

		protected Project oProject;
		protected DBRecordListWindow oListWin;
		protected OKCancelButtonDrawer oBD;
		protected __Array aChecedItems;
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void Cancel(params Vulcan.__Usual[] _p)
	{
		EndDialog(0);
		return;
	}

	public virtual Vulcan.__Array CheckedItems
	{
		get
		{
			return aChecedItems;
		}
	}

	public virtual void InitSize(Vulcan.VO.Dimension oDim)
	{
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDim)))
		{
			oDim = new Vulcan.VO.Dimension(700, 500);
		}
		this.Size = __Usual.op_Implicit(oDim);
		oListWin.Size = __Usual.op_Implicit(new Vulcan.VO.Dimension(oDim.Width - 5, oDim.Height - 80));
		oListWin.Origin = __Usual.op_Implicit(new Vulcan.VO.Point(0, 40));
		oListWin.Show();
		return;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void Ok(params Vulcan.__Usual[] _p)
	{
		aChecedItems = oListWin.ItemsChecked;
		EndDialog(1);
		return;
	}

	};
