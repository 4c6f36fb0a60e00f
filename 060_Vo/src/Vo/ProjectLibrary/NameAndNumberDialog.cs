/*
 * Ends the name-and-number dialog with result 1 after OK. With lSaveToDB it saves the container
 * and clears oItem if saving fails; otherwise it only copies the entered values into oItem.
 */
namespace Vo.ProjectLibrary
{
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
public partial class NameAndNumberDialog : DynamicDrawerDBRecordDialog{
	public NameAndNumberDialog(params Vulcan.__Usual[] args) : base(args) { }
	
	protected bool lSaveToDB;
	
	[ClipperCallingConvention(new string[] { })]
	public override __Usual OKButton(params __Usual[] a){
		if((bool)((lSaveToDB)))  {
			if((bool)((oContainer.Save()==false)))  {
				oItem = null;
			}
		}
		else {
			oContainer.SaveToItem(oItem);
		}
		EndDialog(1);
		return __Usual._NIL;
	}
	
}
}
