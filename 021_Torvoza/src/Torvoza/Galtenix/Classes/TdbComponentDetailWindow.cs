/*
 * Builds the detail page for a single component and keeps its editable state in step with the
 * record on show. The constructor lays out bound fields through a DynamicGUIDrawer and keeps
 * references to the elements later code must reach. Button handlers hand the current item to a
 * TdbComponentChooseManager, and the standard-component handlers then ask the owner to save. Load
 * refills the contract list when a new or forced record calls for it, runs the base load, then
 * locks or unlocks product name, alternative number, manufacturer and supplier by the component's
 * uniqueness. lHasChanged is saved and restored around programmatic updates, and SetReadOnly
 * records the lock state that Load checks.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;
using Vo.ProjectLibrary;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Every handler works on the inherited oItem, so these methods act on whatever record the last
    /// Load left there.
    /// </summary>
    public class TdbComponentDetailWindow : TdbItemDetailWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject) as TdbComponentTabWindow makes its DETAIL page, the fields the multiple
        /// edit dialog sets for a component, one by one: location code, name, type (ChooseType), room
        /// (ChooseRoom/ClearChooseRoom) and room name, responsibility and type unique where the TDB settings show
        /// them, contract (Load fills its list), status, count and unit (enabled by type unique), location,
        /// description, standard component (ChooseStandardComponent/ClearChooseStandardComponent), product name,
        /// alternative number, manufacturer and supplier (which Load locks for non-unique components).
        /// </summary>
        public TdbComponentDetailWindow(params Vulcan.__Usual[] args) : base(args)
        {
            TdbManager oManager = (TdbManager)oProject.TdbManager;
            // The choose manager receives this window, the project and the container, and all
            // Choose/Clear handlers below go through this one instance.
            oChooseManager = new TdbComponentChooseManager(this, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oContainer));
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            oDrawer.Add(Languages.Language.GetLang("LANG_LOCATION_CODE"), oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementComboBox(oManager.Locations, 5)), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("LOCATION")));
            oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText()), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("NAME")));
            oDrawer.Add(Languages.Language.GetLang("LANG_TFM_TYPE"), oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementButton("ChooseType", 2)), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("CLASSIFICATIONID")));
            // The room button is kept in a field because ChooseRoom, ClearChooseRoom and Load
            // (tooltip) need it after construction.
            oGERoom = new GUIElementButton("ChooseRoom", 1);
            // Room and room name use bindOnlyRead, so they show the item's values but the user
            // does not type into them; the room changes only through the choose buttons.
            oDrawer.Add(Languages.Language.GetLang("LANG_ROOM"), oContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(oGERoom), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("ROOMFUNCNOANDARCHITECTNO")));
            oDrawer.Add(Languages.Language.GetLang("LANG_ROOMNAME"), oContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(new GUIElementText()), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("ROOMNAME")));
            if (!oManager.DisableResponsibility)
            {
                oDrawer.Add(Languages.Language.GetLang("LANG_RESPONSIBILITY"), oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementComboBox(oProject.ArticleResponsibility, 5)), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("RESPONSIBILITY")));
            }
            // The contract combo starts with the manager's full contract list; Load may replace
            // its contents with a single entry for non-editable components.
            oGEContract = new GUIElementComboBox(oManager.Contracts, 4);
            oDrawer.Add(Languages.Language.GetLang("LANG_CONTRACT"), oContainer.bind(Vulcan.__Usual.op_Implicit(oGEContract), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("CONTRACTNO")));
            oDrawer.Add(Languages.Language.GetLang("LANG_STATUS"), oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementComboBox(oManager.ElementStatusOptions, 5)), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("STATUS")));
            // When the settings disable type unique, oGETypeUnique stays null, and ButtonClick,
            // Load and the child wiring below all skip it.
            if (!oManager.DisableTypeUnique)
            {
                oGETypeUnique = new GUIElementLogical();
                oDrawer.Add(Languages.Language.GetLang("LANG_TYPE_UNIQUE"), oContainer.bind(Vulcan.__Usual.op_Implicit(oGETypeUnique), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("ISTYPEUNIQUE")));
            }
            // Quantity and unit are local, not fields, because they are reached later only as
            // children of the type-unique checkbox.
            GUIElement oGEQuantity = new GUIElementNumeric(6, 0);
            GUIElement oGEQuantityUnit = new GUIElementText();
            oDrawer.Add(Languages.Language.GetLang("LANG_COUNT"), new Vulcan.__Array(oContainer.bind(Vulcan.__Usual.op_Implicit(oGEQuantity), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("QUANTITY")),
                Vulcan.__Usual.op_Implicit(new GUIElementFixedText(Languages.Language.GetLang("LANG_UNIT"))),
                oContainer.bind(Vulcan.__Usual.op_Implicit(oGEQuantityUnit), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("QUANTITYUNIT"))));
            oDrawer.Add(Languages.Language.GetLang("LANG_LOCATION"), oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementMultiLine(new Vulcan.__Array(150, 1), 2)), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("LOCATIONDESCRIPTION")));
            oDrawer.Add(Languages.Language.GetLang("LANG_DESCRIPTION"), oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementMultiLine(new Vulcan.__Array(150, 2), 2)), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("DESCRIPTION")));
            oDrawer.Add(Languages.Language.GetLang("LANG_STANDARD_COMPONENT"), oContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(new GUIElementButton("ChooseStandardComponent", 1)), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("STANDARDCOMPONENTNAME")));
            oGEProductName = new GUIElementText();
            oDrawer.Add(Languages.Language.GetLang("LANG_PRODUCT_NAME"), oContainer.bind(Vulcan.__Usual.op_Implicit(oGEProductName), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("PRODUCTNAME")));
            oGEAlternativeNumber = new GUIElementText();
            oDrawer.Add(Languages.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), oContainer.bind(Vulcan.__Usual.op_Implicit(oGEAlternativeNumber), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("ALTERNATIVENO")));
            oGEManufacturer = new GUIElementButton("ChooseManufacturer", 1);
            oDrawer.Add(Languages.Language.GetLang("LANG_MANUFACTURER"), oContainer.bind(Vulcan.__Usual.op_Implicit(oGEManufacturer), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("MANUFACTURERNAME")));
            oGESupplier = new GUIElementButton("ChooseSupplier", 1);
            oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIER"), oContainer.bind(Vulcan.__Usual.op_Implicit(oGESupplier), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("SUPPLIERNAME")));
            // Drawing happens after every Add, so the order of the Add calls above is the order of
            // the fields on the page.
            Draw(Vulcan.__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10));
            // The children are attached after Draw, and only when the checkbox exists; the
            // EnableDisableChildren call in Load then works on count and unit.
            if (oGETypeUnique != null)
            {
                oGETypeUnique.AddChild(oGEQuantity);
                oGETypeUnique.AddChild(oGEQuantityUnit);
            }
            // The collection is built from every element the drawer created, so SetReadOnly
            // reaches all fields, including those not kept in fields.
            oElemCollection = new GUIElementCollection(oDrawer.GUIElements);
        }

        /// <summary>
        /// Null when the TDB settings disable type unique; every use checks for that first.
        /// </summary>
        protected GUIElementLogical oGETypeUnique = null;
        protected GUIElementText oGEProductName = null;
        protected GUIElementText oGEAlternativeNumber = null;
        protected GUIElementButton oGESupplier = null;
        protected GUIElementButton oGEManufacturer = null;
        protected GUIElementButton oGERoom = null;
        protected GUIElementComboBox oGEContract = null;
        /// <summary>
        /// True while the contract combo holds the manager's full list; Load uses it to avoid
        /// refilling that list for each editable component.
        /// </summary>
        protected Boolean lUserContractsLoaded = false;
        /// <summary>
        /// Used only by SetReadOnly to lock or unlock all drawn elements at once.
        /// </summary>
        protected GUIElementCollection oElemCollection;
        protected TdbComponentChooseManager oChooseManager = null;

        public override Vulcan.__Usual ButtonClick(params Vulcan.__Usual[] uArgs)
        {
            Vulcan.__Usual uRet;
            // Only the first argument is used as the event; a missing or empty argument list gives
            // an empty usual, which skips the type-unique check.
            Vulcan.__Usual oE = uArgs != null && uArgs.Length > 0 ? uArgs[0] : default(Vulcan.__Usual);
            if (!VulcanRTFuncs.Functions.Empty(oE))
            {
                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oGETypeUnique)))
                {
                    // When the click came from the type-unique checkbox's control, the checkbox's
                    // own Click runs first so it can update its children before the base window
                    // handles the event.
                    if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Control") == oGETypeUnique.Control)
                    {
                        oGETypeUnique.Click((Vulcan.VO.Control)null);
                    }
                }
            }
            // Only the event, not the whole argument list, is passed to the base handler.
            uRet = base.ButtonClick(oE);
            return uRet;
        }

        public virtual void ClearChooseRoom(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ClearChooseRoom(oItem, oGERoom);
        }

        public virtual void ChooseManufacturer(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ChooseManufacturer(oItem);
        }

        public virtual void ChooseRoom(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ChooseRoom(oItem, oGERoom);
        }

        public virtual void ChooseSupplier(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ChooseSupplier(oItem);
        }

        public virtual void ClearChooseManufacturer(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ClearChooseManufacturer(oItem);
        }

        public virtual void ChooseStandardComponent(params Vulcan.__Usual[] uArgs)
        {
            // The save notification and the field locks happen only when the choose manager
            // returns a non-empty result, so a cancelled choice leaves the fields editable.
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oChooseManager.ChooseStandardComponent(oItem))))
            {
                // The owner receives a NOTIFY message with SAVE and the item, so the chosen
                // standard component is stored at once rather than waiting for a manual save.
                VulcanRTFuncs.Functions.Send(this.Owner, (Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"), (Vulcan.__Usual)new Vulcan.__Symbol("SAVE"), Vulcan.__Usual.op_Implicit(oItem));
                // These four fields are locked once a standard component is linked;
                // ClearChooseStandardComponent unlocks the same four.
                oGEAlternativeNumber.SetReadOnly(true);
                oGEProductName.SetReadOnly(true);
                oGESupplier.SetReadOnly(true);
                oGEManufacturer.SetReadOnly(true);
            }
        }

        public override bool Save(params Vulcan.__Usual[] uArgs)
        {
            // The base save is called without the incoming arguments, and the reload runs only
            // when it reports success.
            if (base.Save())
            {
                // Forcing the reload lets Load pass its same-item check, so the contract list and
                // the field locks are worked out again for the saved record.
                Load(oItem, true);
                return true;
            }
            return false;
        }
        
        public virtual void ChooseType(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ChooseType(oItem, true);
        }

        public virtual void ClearChooseStandardComponent(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ClearChooseStandardComponent(oItem);
            // Unlike ChooseStandardComponent, the save notification and the unlocking here run
            // unconditionally after the clear.
            VulcanRTFuncs.Functions.Send(this.Owner, (Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"), (Vulcan.__Usual)new Vulcan.__Symbol("SAVE"), Vulcan.__Usual.op_Implicit(oItem));
            oGEAlternativeNumber.SetReadOnly(false);
            oGEProductName.SetReadOnly(false);
            oGESupplier.SetReadOnly(false);
            oGEManufacturer.SetReadOnly(false);
        }

        public virtual void ClearChooseSupplier(params Vulcan.__Usual[] uArgs)
        {
            oChooseManager.ClearChooseSupplier(oItem);
        }

        public override bool Load(DBRecord oItem, Boolean lForceReload)
        {
            // The contract block runs only if the combo element and its control exist, the record
            // is a TDBCOMPONENT, and either the record differs from the current oItem or
            // lForceReload is set.
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(this.oGEContract)))
            {
                if (!VulcanRTFuncs.Functions.Empty(this.oGEContract.Control) && VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "TDBCOMPONENT") &&
                    ((object)this.oItem != (object)oItem || lForceReload))
                {
                    TdbComponent oNewItem = (TdbComponent)oItem;

                    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oGEContract.Control, "COMBOBOX"))
                    {
                        ComboBox oGUIElementsComboBox = (ComboBox)oGEContract.Control;
                        // A non-editable component gets a one-row list of [ContractText,
                        // ContractNo]. The flag is reset so the next editable component reloads
                        // the full list. Example: editable A loads the full list (flag true),
                        // non-editable B shows only its own contract (flag false), and editable C
                        // loads the full list again.
                        if (!oNewItem.Editable)
                        {
                            this.lUserContractsLoaded = false;
                            oGUIElementsComboBox.FillUsing((Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oNewItem.ContractText, (Vulcan.__Usual)oNewItem.ContractNo }) }));
                        }
                        else
                        {
                            if (!this.lUserContractsLoaded)
                            {
                                TdbManager oTdbManager = (TdbManager)this.oProject.TdbManager;
                                oGUIElementsComboBox.FillUsing(oTdbManager.Contracts);
                                this.lUserContractsLoaded = true;
                            }
                        }
                    }
                }
            }
            // The rest of the method runs only when the base load succeeds; otherwise Load returns
            // false and the contract list may already have been refilled.
            if (base.Load(oItem, lForceReload))
            {
                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(this.oGETypeUnique)))
                {
                    // lHasChanged is saved and restored around EnableDisableChildren, so enabling
                    // or disabling count and unit does not leave the page marked as changed.
                    Boolean lHasChanged = this.lHasChanged;
                    this.oGETypeUnique.EnableDisableChildren();
                    this.lHasChanged = lHasChanged;
                }
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "TDBCOMPONENT"))
                {
                    TdbComponent oComponentItem = (TdbComponent)oItem;
                    // A unique component unlocks the four product fields only when the page is not
                    // read-only, while a non-unique one always locks them, whatever the read-only
                    // state.
                    if (oComponentItem.IsUnique)
                    {
                        if (!this.lIsReadOnly)
                        {
                            oGEAlternativeNumber.SetReadOnly(false);
                            oGEProductName.SetReadOnly(false);
                            oGESupplier.SetReadOnly(false);
                            oGEManufacturer.SetReadOnly(false);
                        }
                    }
                    else
                    {
                        oGEAlternativeNumber.SetReadOnly(true);
                        oGEProductName.SetReadOnly(true);
                        oGESupplier.SetReadOnly(true);
                        oGEManufacturer.SetReadOnly(true);
                    }
                    // The room tooltip shows the same function and architect number text that the
                    // room button's bound property displays.
                    this.oGERoom.Control.ToolTipText = oComponentItem.RoomFuncNoAndArchitectNo;
                }
                return true;
            }
            return false;
        }
        
        public virtual void ReloadStandardComponentData(params Vulcan.__Usual[] uArgs)
        {
            // Reloading the five standard-component properties from the item would otherwise count
            // as user edits, so lHasChanged is restored afterwards.
            Boolean lHasChanged = this.lHasChanged;
            oContainer.ReLoadProperty(new Vulcan.__Symbol("STANDARDCOMPONENTNAME"));
            oContainer.ReLoadProperty(new Vulcan.__Symbol("PRODUCTNAME"));
            oContainer.ReLoadProperty(new Vulcan.__Symbol("ALTERNATIVENO"));
            oContainer.ReLoadProperty(new Vulcan.__Symbol("MANUFACTURERNAME"));
            oContainer.ReLoadProperty(new Vulcan.__Symbol("SUPPLIERNAME"));
            this.lHasChanged = lHasChanged;
        }

        public override void SetReadOnly(Boolean lValue)
        {
            // lHasChanged is cleared, and lIsReadOnly records the state that Load checks before
            // unlocking the product fields of unique components.
            oElemCollection.SetReadOnly(lValue);
            this.lHasChanged = false;
            this.lIsReadOnly = lValue;
        }
    }
}
