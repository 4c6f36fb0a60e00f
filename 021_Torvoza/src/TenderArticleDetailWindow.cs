using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Domain;
using static VulcanRTFuncs.Functions;
using ChangeEvaluationMatrixDialogStarter = renraVo.ChangeEvaluationMatrixDialogStarter;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderArticleDetailWindow : DBItemDetailWindow
{
	public TenderArticleDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// Does nothing when no item is loaded.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void ChangeEvaluationMatrix(params __Usual[] a)
	{
		if (!Empty(Vulcan.__Usual.op_Implicit(this.oItem)))
		{
			var matrixStarter = new ChangeEvaluationMatrixDialogStarter();
			matrixStarter.Start(this.oProject, this.oItem);
		}
	}
}
