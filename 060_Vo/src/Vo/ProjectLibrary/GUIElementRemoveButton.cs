using Domain.DynGui;
using Library;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Oeffnet einen Button der zum loeschen eines Eintrags fuehrt
	/// </summary>
	public class GUIElementRemoveButton : GUIElement
	{
		public override void Draw( Window oOwner, Point oPoint )
		{
			// Fixed 20 by 20 button drawn upward from oPoint, like the other elements.
			RemoveGECButton oButton = new RemoveGECButton( oOwner, -1
			, new Point(oPoint.X, oPoint.Y - 20), new Dimension(20, 20));

			oButton.HyperLabel = new HyperLabel(new __Symbol("REMOVEGEC"),"","","");

			oButton.Image = global::Library.Functions.GetIcon(240u,16);
			oButton.ToolTipText = Languages.Language.GetLang("LANG_DELETE");
			oButton.OwnerAlignment = 3;
	
			oButton.Show( );
			// The button carries the group element cache so a click handler can tell which entry
			// to remove.
			oButton.GroupElementCache = this.oGroupElementCache;
			oCon = oButton;
			oSize = (Dimension) __Usual.ToObject(oButton.Size);
		}

		public override void SaveValueToManager(FieldDataManager oFieldDataManager)
		{
			// There is no field name. So nothing should be saved.
		}

		/// <summary>
		/// Always empty, since this element holds no data of its own.
		/// </summary>
		public override __Usual Value
		{
			get
			{
				return (__Usual) "";
			}
		}
		
	}
}
