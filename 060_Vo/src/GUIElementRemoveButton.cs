/*
 * Draws a single 20-by-20 RemoveGECButton with an icon and a tooltip, hands it the element's group
 * element cache and makes it oCon. The element holds no data: SaveValueToManager does nothing and
 * Value is always an empty string.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

public class GUIElementRemoveButton : GUIElement
{
    public override void Draw(Window oOwner, Point oPoint)
    {
        RemoveGECButton oButtonField;

        oButtonField = new RemoveGECButton(oOwner, -1, new Point(oPoint.X, oPoint.Y - 20), new Dimension(20, 20));
        oButtonField.HyperLabel = new HyperLabel(new __Symbol("REMOVEGEC"), "", "", "");
        oButtonField.Image = Library.Functions.GetIcon(240u, 16);

        oButtonField.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_FIELD");

        oButtonField.OwnerAlignment = 3;

        oButtonField.Show();
        oButtonField.GroupElementCache = oGroupElementCache;

        oCon = oButtonField;

        // The size comes from the created button, so it is 20 by 20.
        oSize = (Dimension)__Usual.ToObject(oButtonField.Size);
    }

    public override void SaveValueToManager(FieldDataManager oFieldDataManager)
    {
    }

    public override __Usual Value
    {
        get
        {
            __Usual uRes;
            uRes = (__Usual)"";
            return uRes;
        }
    }
}
