/*
 * Detail page for a standard component. The constructor binds name, product name, alternative
 * number, description, manufacturer and supplier elements to the item's properties through
 * oContainer and draws them. Manufacturer and supplier are changed through the choose manager,
 * which the choose and clear methods call with the currently loaded item.
 */
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vulcan;

public class TdbStandardComponentDetailWindow : TdbItemDetailWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as TdbStandardComponentTabWindow makes its DETAIL page: the name (which
	/// SetNameControlFocus focuses), product name, alternative number, description, manufacturer and supplier
	/// (chosen and cleared through the choose manager), bound to the standard component's properties.
	/// </summary>
	public TdbStandardComponentDetailWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The choose manager gets the same project and container that the fields are bound
		// through.
		oChooseManager = new TdbComponentChooseManager(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oContainer));
		DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
		oGEName = new GUIElementText();
		// Each bind ties an element's TEXTVALUE to the named item property. oGEName is kept in a
		// field so that SetNameControlFocus can reach it.
		oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oContainer.bind(__Usual.op_Implicit(oGEName), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
		oDrawer.Add(Languages.Language.GetLang("LANG_PRODUCT_NAME"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("PRODUCTNAME")));
		oDrawer.Add(Languages.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ALTERNATIVENO")));
		oDrawer.Add(Languages.Language.GetLang("LANG_DESCRIPTION"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine(new __Array(150, 2), 2)), new __Symbol("TEXTVALUE"), new __Symbol("DESCRIPTION")));
		// The button elements are given the names of this window's choose methods.
		oGEManufacturer = new GUIElementButton("ChooseManufacturer", 1);
		oDrawer.Add(Languages.Language.GetLang("LANG_MANUFACTURER"), oContainer.bind(__Usual.op_Implicit(oGEManufacturer), new __Symbol("TEXTVALUE"), new __Symbol("MANUFACTURERNAME")));
		oGESupplier = new GUIElementButton("ChooseSupplier", 1);
		oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIER"), oContainer.bind(__Usual.op_Implicit(oGESupplier), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIERNAME")));
		Draw(__Usual.op_Implicit(oDrawer), new Vulcan.VO.Point(10, CanvasArea.Height - 10));
	}

    protected GUIElementButton oGESupplier;
    protected GUIElementButton oGEManufacturer;
    protected TdbComponentChooseManager oChooseManager;
    protected GUIElementText oGEName;

    public virtual void ChooseManufacturer(params __Usual[] a)
    {
        // Each choose and clear method hands the current oItem to the manager, which does the
        // work.
        oChooseManager.ChooseManufacturer(oItem);
    }

    public virtual void ChooseSupplier(params __Usual[] a)
    {
        oChooseManager.ChooseSupplier(oItem);
    }

    public virtual void ClearChooseManufacturer(params __Usual[] a)
    {
        oChooseManager.ClearChooseManufacturer(oItem);
    }

    public virtual void ClearChooseSupplier(params __Usual[] a)
    {
        oChooseManager.ClearChooseSupplier(oItem);
    }

    public virtual void SetNameControlFocus(params __Usual[] a)
    {
        oGEName.SetFocus();
    }

    public override void SetReadOnly(bool lValue)
    {

        base.SetReadOnly(lValue);

        // After base.SetReadOnly(false), the manufacturer and supplier controls are set read-only
        // again. Their text cannot be typed, so changes go through the choose methods.
        if (!lValue)
        {

            this.oGEManufacturer.Control.ReadOnly = true;
            this.oGESupplier.Control.ReadOnly = true;

        }

    }
}
