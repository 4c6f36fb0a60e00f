/*
 * Detail page for a system that binds number, name, room, room name, contract, manufacturer and
 * supplier to the system's properties. A room is picked in a room dialog and written onto the
 * system, then the read-only room properties are reloaded and the window is marked changed. Load
 * fills the contract combo box: a locked system gets a one-entry list, and an editable one gets
 * the full list, loaded once and tracked by lUserContractsLoaded. Save force-reloads after success
 * so the combo and tooltip are refilled.
 */
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using System.Runtime.CompilerServices;

public class TdbSystemDetailWindow : TdbItemDetailWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as TdbSystemTabWindow makes its DETAIL page: the system's number (shown only),
	/// name, room (chosen and cleared through ChooseRoom/ClearChooseRoom) and room name, contract (Load fills its
	/// list), manufacturer and supplier (through the choose manager), bound to the system's properties.
	/// </summary>
	public TdbSystemDetailWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oChooseManager = new TdbComponentChooseManager(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oContainer));
		DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
		oGeSystemNumber = new GUIElementText();
		oDrawer.Add(Languages.Language.GetLang("LANG_NUMBER"), oContainer.bind(__Usual.op_Implicit(oGeSystemNumber), new __Symbol("TEXTVALUE"), new __Symbol("NUMBER")));
		oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
		oGERoom = new GUIElementButton("ChooseRoom", 1);
		// Room and room name are bound with bindOnlyRead. The room itself is changed only through
		// ChooseRoom and ClearChooseRoom.
		oDrawer.Add(Languages.Language.GetLang("LANG_ROOM"), oContainer.bindOnlyRead(__Usual.op_Implicit(oGERoom), new __Symbol("TEXTVALUE"), new __Symbol("ROOMFUNCNOANDARCHITECTNO")));
		oGERoomName = new GUIElementText();
		oDrawer.Add(Languages.Language.GetLang("LANG_ROOMNAME"), oContainer.bindOnlyRead(__Usual.op_Implicit(oGERoomName), new __Symbol("TEXTVALUE"), new __Symbol("ROOMNAME")));
		oGEContract = new GUIElementComboBox(((TdbManager)oProject.TdbManager).Contracts, 4);
		oDrawer.Add(Languages.Language.GetLang("LANG_CONTRACT"), oContainer.bind(__Usual.op_Implicit(oGEContract), new __Symbol("VALUE"), new __Symbol("CONTRACTNO")));
		oGEManufacturer = new GUIElementButton("ChooseManufacturer", 1);
		oDrawer.Add(Languages.Language.GetLang("LANG_MANUFACTURER"), oContainer.bind(__Usual.op_Implicit(oGEManufacturer), new __Symbol("TEXTVALUE"), new __Symbol("MANUFACTURERNAME")));
		oGESupplier = new GUIElementButton("ChooseSupplier", 1);
		oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIER"), oContainer.bind(__Usual.op_Implicit(oGESupplier), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIERNAME")));
		Draw(__Usual.op_Implicit(oDrawer), new Vulcan.VO.Point(10, CanvasArea.Height - 10));
	}

    protected GUIElementText oGeSystemNumber;
    protected GUIElementText oGERoomName;
    protected GUIElementButton oGESupplier;
    protected GUIElementButton oGEManufacturer;
    protected GUIElementButton oGERoom;
    protected GUIElementComboBox oGEContract;
    /// <summary>
    /// True while the combo holds the full contract list, so editable systems loaded one after
    /// another skip the refill. Load clears it when it fills the one-entry list.
    /// </summary>
    protected bool lUserContractsLoaded;
    protected TdbComponentChooseManager oChooseManager;

    public virtual void ChooseManufacturer(params __Usual[] a)
    {
        oChooseManager.ChooseManufacturer(oItem);
    }

    public virtual void ClearChooseRoom(params __Usual[] a)
    {

        if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
        {

            TdbSystem oSystem = (TdbSystem)oItem;
            // Nothing happens when no item is loaded or the system has no room, and lHasChanged
            // stays as it was.
            if (!Functions.Empty(oSystem.RoomId))
            {

                oSystem.Room = null;

                oContainer.Item = oItem;
                this.oGERoom.Control.ToolTipText = "";

                lHasChanged = true;

            }

        }

    }

    public virtual void ChooseRoom(params __Usual[] a)
    {

        TdbSystem oSystem;
        if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            oSystem = (TdbSystem)oItem;
        else
            return;

        RoomChooseDialog oDialog = new RoomChooseDialog(this, oProject, false);
        oDialog.Show(3);
        
        // Only a result of 1 together with a non-empty chosen room changes the system. The room is
        // loaded before it is assigned.
        if (oDialog.Result == 1)
        {

            Room oRoom = (Room)oDialog.ChoosenItem;

            if (!Functions.Empty(__Usual.op_Implicit(oRoom)))
            {

                oRoom.Load();
                oSystem.Room = oRoom;

            }

        }

        // Both room properties are reloaded and lHasChanged is set whatever the dialog returned.
        // The tooltip repeats the room text.
        oContainer.ReLoadProperty(new __Symbol("ROOMFUNCNOANDARCHITECTNO"));
        this.oGERoom.Control.ToolTipText = oSystem.RoomFuncNoAndArchitectNo;

        //Room name is not editable, so hence we have to reload this part
        this.oContainer.ReLoadProperty(new __Symbol("ROOMNAME"));

        //update has changed
        lHasChanged = true;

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

    public override bool Load(DBRecord oItem, bool lForceReload)
    {

        // The combo is refilled only when its element and control exist, the item is a system, and
        // the item differs from the loaded one or a reload is forced. this.oItem still holds the
        // previous item here because base.Load runs last.
        if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oGEContract)) && !Functions.Empty(oGEContract.Control) && Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBSYSTEM") && (this.oItem != oItem || lForceReload))
        {

            //Fill the list
            TdbSystem oSystem = (TdbSystem)oItem;

            if (Functions.IsInstanceOfUsual(this.oGEContract.Control, "COMBOBOX"))
            {

                Vulcan.VO.ComboBox oCombo = (Vulcan.VO.ComboBox)(object)oGEContract.Control;

                if (!oSystem.Editable)
                {

                    lUserContractsLoaded = false;
                    // A locked system gets a one-entry list of its own contract text and number.
                    // The flag is cleared so the next editable system refills the full list.
                    oCombo.FillUsing((__Usual)new __Array(new __Usual[] { (__Usual)new __Array(new __Usual[] { oSystem.ContractText, oSystem.ContractNo }) })); //Just to get maximum width on combobox

                }
                else if (!this.lUserContractsLoaded)
                {

                    //Get contracts
                    TdbManager oTdbManager = (TdbManager)this.oProject.TdbManager;

                    oCombo.FillUsing(oTdbManager.Contracts);
                    this.lUserContractsLoaded = true;

                }

            }

            // The room tooltip is set on every refill, even when the control is not a combo box.
            this.oGERoom.Control.ToolTipText = oSystem.RoomFuncNoAndArchitectNo;

        }

        return base.Load(oItem, lForceReload);

    }

    public override bool Save(params __Usual[] a)
    {

        if (base.Save())
        {

            // After a successful save, the forced reload refills the combo and tooltip from the
            // saved system. A failed save returns false without reloading.
            this.Load(oItem, true);   //Just to get it filled correctly

            return true;

        }

        return false;

    }

    public override void SetReadOnly(bool lValue)
    {

        base.SetReadOnly(lValue);

        // The room, manufacturer and supplier elements follow lValue. When the window is editable,
        // number and room name stay read-only and the three button controls' text is locked.
        this.oGERoom.SetReadOnly(lValue);
        this.oGEManufacturer.SetReadOnly(lValue);
        this.oGESupplier.SetReadOnly(lValue);

        if (!lValue) //Read property because of ...SetReadOnly(false)
        {

            this.oGeSystemNumber.SetReadOnly(true);
            this.oGERoomName.SetReadOnly(true);
            this.oGERoom.Control.ReadOnly = true;

            this.oGEManufacturer.Control.ReadOnly = true;
            this.oGESupplier.Control.ReadOnly = true;

        }

    }
}
