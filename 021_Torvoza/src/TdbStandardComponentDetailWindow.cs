using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vulcan;

public class TdbStandardComponentDetailWindow : TdbItemDetailWindow
{
	public TdbStandardComponentDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

    protected GUIElementButton oGESupplier;
    protected GUIElementButton oGEManufacturer;
    protected TdbComponentChooseManager oChooseManager;
    protected GUIElementText oGEName;

    public virtual void ChooseManufacturer(params __Usual[] a)
    {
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

        // Manufacturer and supplier stay read-only text even when editable, so they change only
        // through the choose and clear actions.
        if (!lValue)
        {

            this.oGEManufacturer.Control.ReadOnly = true;
            this.oGESupplier.Control.ReadOnly = true;

        }

    }
}
