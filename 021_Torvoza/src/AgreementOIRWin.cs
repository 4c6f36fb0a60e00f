/*
 * Shows an agreement's occurrences of offered articles in rooms, built on the purchase occurrence
 * window. Adding, moving, deleting, editing and reassigning to an alternative article each check
 * the agreement's Locked flag first; when it is set they show an information box and stop. The
 * agreement arrives through the write-only Agreement property. That property has to be set before
 * these actions run, because they read oAgreement. Occurrences are loaded from the offered
 * article, filtered by the agreement ID. An edit is saved on the record, and then this window, its
 * owner or the article window is refreshed. MenuInit sets popup items from the selection count and
 * rebuilds the alternative menu for the selected occurrence.
 */
using Vulcan;
using VulcanRTFuncs;
using galtenix = Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Domain;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;

public class AgreementOIRWin : PurchaseOccurrenceInRoomWindow
{
	public AgreementOIRWin(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// Popup item IDs that MenuInit enables and disables. MENUCOMMAND does not use them.
    /// </summary>
    private const int PMRENAMEALT = 1076;
    private const int PMMARK = 1206;
    private const int PMMARKALL = 1151;
    private const int PMCALCLINKPRC = 1202;
    private const int PMCALCLINKQTY = 1203;

    /// <summary>
    /// Agreement whose occurrences are listed. The Agreement setter is the only thing that assigns
    /// it. Every lock guard and GetOccurrenceObjectsFromItem dereference it, so it must be set
    /// before those run.
    /// </summary>
    protected galtenix.Agreement oAgreement;

    /// <summary>
    /// Opens the new-occurrence dialog for the window's current offered article. After OK it
    /// refreshes this window and lets the owner reload.
    /// </summary>
    public virtual void AddOccurrence(params __Usual[] args)
    {
        if(oAgreement.Locked)      
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), 
            Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
            return; 
        }            
            
        // oItem is the base window's current item. Here it is expected to be an offered article,
        // because the dialog creates occurrences of it.
        var item = (galtenix.OfferedArticle) oItem;
        
        var dlg = new NewAgreementOccurrenceDialog(
            __Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oAgreement), __Usual.op_Implicit(item));
            
        dlg.Show(3);
        if(dlg.Result == VulcanVOGUIClasses.Globals.IDOK)
        {
            this.Refresh();
            // The owner is asked by name whether it has a RELOAD method, and the message is sent
            // only when it does.
            if (Functions.IsMethod(__Usual.ToObject(this.Owner), "RELOAD"))
            {
                Functions.Send(this.Owner, (__Usual)new __Symbol("RELOAD"));
            }
        }          
    }

    /// <summary>
    /// Write-only. Callers set it right after creating the window, because the lock guards read
    /// oAgreement.Locked.
    /// </summary>
    public virtual galtenix.Agreement Agreement // WRITE ONLY
    {
        set
        {
            this.oAgreement = value;    
        }
        
    }


    /// <summary>
    /// Moves the selected occurrence to another room. It asks for confirmation with the room's
    /// function number, then saves the new RoomId and refreshes the list.
    /// </summary>
    public virtual void ChangeRoomPlacement(params __Usual[] args)            
    {

        if(oAgreement.Locked)      
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), 
            Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
            return; 
        }            
            
        var oRecord = (galtenix.AgreementOccurrence)this.GetSelectedDBRecord();
        // Nothing is selected, so there is nothing to move.
        if(Functions.Empty(__Usual.op_Implicit(oRecord))) return;
        // The chooser lists only rooms whose id appears in room_equipment_type.
        var oDialog = new RoomChooseDialog((Vulcan.VO.Window)__Usual.ToObject(this.Owner), this.oProject, false, "r.id IN (SELECT room_id FROM room_equipment_type)", false);
        oDialog.Caption = Languages.Language.GetLang("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
        // The normal cursor is shown while the modal chooser is open, and the wait cursor comes
        // back afterwards. The ShowNormalCursor at the end resets it again on every path past the
        // chooser, including Cancel.
        Library.Functions.ShowNormalCursor();
        oDialog.Show(3);
        Library.Functions.ShowWaitCursor();
        if(oDialog.Result == VulcanVOGUIClasses.Globals.IDOK)
        {
           var oRoom = (galtenix.Room)oDialog.ChoosenItem;
           if(!Functions.Empty(__Usual.op_Implicit(oRoom)))
           {
                if(Library.Functions.YesNoBox("", 
                    Languages.Language.GetLang("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE") + oRoom.RoomFunctionNumber + "\r\n" + 
                    "\r\n" + 
                    Languages.Language.GetLang("LANG_CONFIRM_CONTINUE"), this))
                {
                    oRecord.RoomId = oRoom.ID;
                    oRecord.Save();
                    this.Refresh();    
                }
           }
                    
        }
        Library.Functions.ShowNormalCursor();
                
    }



    /// <summary>
    /// The menu command passes null. DoOpen only forwards it, and Properties ignores its argument
    /// and edits the selected record.
    /// </summary>
    public virtual void DoOpenMenuCommand(params __Usual[] args)
    {    
        this.DoOpen((galtenix.DBRecord)null);    
    }

    /// <summary>
    /// Passes null, because Properties always works on the selected record.
    /// </summary>
    public virtual void PropertiesMenuCommand(params __Usual[] args)
    {    
        this.Properties((galtenix.DBRecord)null);    
    }

    /// <summary>
    /// Adds only the lock guard. The deletion itself is done by the base window.
    /// </summary>
    public override void Delete(params __Usual[] args)            
    {
        if(oAgreement.Locked)      
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), 
            Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
            return; 
        }            
            
        base.Delete();            
    }


    /// <summary>
    /// Opening an occurrence means editing its properties, and only users whose TenderRights equal
    /// Edit can do that. For anyone else a double click does nothing.
    /// </summary>
    public override void DoOpen(galtenix.DBRecord oItem)            
    {
        if(oProject.User.TenderRights == PermissionLevel.Edit)
        {
            this.Properties(oItem);    
        }
        
    }

    /// <summary>
    /// For anything other than an offered article, it prints a diagnostic and the item, then
    /// returns an empty array. Otherwise it returns only the article's occurrences under this
    /// agreement's ID.
    /// </summary>
    public override __Array GetOccurrenceObjectsFromItem(galtenix.DBItem oItem)
    {    
        if(!Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
        {
            Functions.QOut("AgreementArticleAggregatedOccurrenceWindow:GetOccurrenceObjectsFromItem() item is not a OfferedArticle");
            Functions.QOut( __Usual.op_Implicit(oItem) );      
            return new __Array(new __Usual[0]); 
        }

        var oArticle = (galtenix.OfferedArticle)oItem;    

        var oOccurrences = oArticle.AgreementOccurrences(this.oAgreement.ID);
        
        return oOccurrences;
    }

    /// <summary>
    /// Handles the OAALTERNATIVES command. The hyperlabel's Cargo holds the alternative offered
    /// article picked in the menu, and every selected occurrence is repointed to it and saved. The
    /// base handler still runs afterwards for this command as well as for all others.
    /// </summary>
    public override __Usual MenuCommand(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }

        if (Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual)new __Symbol("OAALTERNATIVES"))
        {
            if(oAgreement.Locked)
            {
                Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), 
                Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
                // Locked: nothing is changed, and the command is passed on to the base handler.
                return base.MenuCommand(oEvent);
            }
            Library.Functions.ShowWaitCursor();

            var oHL = (Vo.Library.HyperLabelWithCargo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
            var aRecords = this.GetSelectedDBRecords();
            int nCount = (int)Functions.ALen(aRecords);
            // The loop counts 1 to nCount, but the array is read with a zero-based index, hence i
            // - 1. With 3 selected rows it reads elements 0, 1 and 2.
            for (int i = 1; i <= nCount; i++)
            {
                var oOccurrence = (galtenix.AgreementOccurrence)__Usual.ToObject(aRecords.__GetElement(i - 1));
                oOccurrence.OfferedArticle = (galtenix.OfferedArticle)__Usual.ToObject(oHL.Cargo);
                oOccurrence.Save();
                
            }
            ((PurchaseOccurrenceWindow)oArticleWin).Refresh();
            // Restores the cursor set before the loop.
            Library.Functions.ShowNormalCursor();

        }

        return base.MenuCommand(oEvent);
        
    }

    /// <summary>
    /// Runs when a popup menu opens and does nothing when no event is passed. It always returns
    /// NIL.
    /// </summary>
    public override __Usual MenuInit(params __Usual[] args)
    {

        __Usual oMenuInitEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oMenuInitEvent = args[0];
        }

        
        if(!Functions.Empty(oMenuInitEvent))
        {
            var oMenu = (Vo.ProjectLibrary._Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));            

            // The rename-alternative item is enabled only for a purchase occurrence that has a
            // ListType.
            if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(this.GetSelectedDBRecord()), "PURCHASEOCCURRENCE"))
            {
                var oTmp = (galtenix.PurchaseOccurrence)this.GetSelectedDBRecord();
                if(Functions.Empty(__Usual.op_Implicit(oTmp.ListType)))
                {
                    oMenu.DisableItem(PMRENAMEALT);
                }
                else
                {
                    oMenu.EnableItem(PMRENAMEALT);
                }
            }

            // default menu items
            if(!Functions.Empty(oMenu))                                    
            {
                oMenu.EnableItem(PMMARK);
                
                // Mark all needs at least one selected row. The two link calculations need exactly
                // one: with 2 rows selected, mark all is enabled and both calculations are
                // disabled.
                if(this.SelectedCount == 0)
                {
                    oMenu.DisableItem(PMMARKALL);
                }
                else
                {
                    oMenu.EnableItem(PMMARKALL);
                }
                
                if(this.SelectedCount == 1)
                {
                    oMenu.EnableItem(PMCALCLINKPRC);
                    oMenu.EnableItem(PMCALCLINKQTY);
                }
                else
                {
                    oMenu.DisableItem(PMCALCLINKPRC);
                    oMenu.DisableItem(PMCALCLINKQTY);
                }
            
                // Only the alternative menu is rebuilt, from the offered article of the selected
                // occurrence. The wait cursor is shown while it rebuilds.
                if(Functions.IsInstanceOf(oMenu, "AGREEMENTOIRALTERNATIVEMENU"))            
                {
                    var oOccurrence = (galtenix.AgreementOccurrence)this.GetSelectedDBRecord();            
                    if(!Functions.Empty(__Usual.op_Implicit(oOccurrence)))
                    {
                        var oMenuPf = (AgreementOIRAlternativeMenu) oMenu;
                        Library.Functions.ShowWaitCursor();
                        oMenuPf.RebuildFromArray((galtenix.OfferedArticle)oOccurrence.Item);
                        Library.Functions.ShowNormalCursor();
                    }
                }
            }  
        }      
        
        return __Usual._NIL;
    }






    /// <summary>
    /// Edits the quantity, quantity option and owner of the selected occurrence in a dynamic
    /// dialog. It returns null when the agreement is locked or nothing is selected, and otherwise
    /// returns the occurrence, whether or not it was saved.
    /// </summary>
    public override galtenix.DBRecord Properties(galtenix.DBRecord oItem)            
    {
        if(oAgreement.Locked)      
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), 
            Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
            return null; 
        }            

        Vo.ProjectLibrary.DynamicGUIDialog oODITW = null;
        var oOccurrence = (galtenix.AgreementOccurrence)this.GetSelectedDBRecord();
        if(Functions.Empty(__Usual.op_Implicit(oOccurrence)))
        {
            return null;
        }

        var lLoop = true;
        // Each pass builds a new drawer and dialog, so after an error the dialog opens again with
        // the occurrence's stored values, not with what was typed.
        while (lLoop)
        {
            var oGUIDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer();

            Vo.ProjectLibrary.GUIElement oGe = new Vo.ProjectLibrary.GUIElementNumeric(9, 0);
            oGe.DefaultVal = oOccurrence.Quantity;
            oGUIDrawer.Add(Languages.Language.GetLang("LANG_QUANTITY"), Vulcan.__Usual.op_Implicit(oGe));
            
            oGe = new Vo.ProjectLibrary.GUIElementNumeric(9, 0);
            oGe.DefaultVal = oOccurrence.QuantityOption;
            oGUIDrawer.Add(Languages.Language.GetLang("LANG_QUANTITY_OPTION"), Vulcan.__Usual.op_Implicit(oGe));
                            
            // The owner list comes from the project's ArticleOwner.
            oGe = new Vo.ProjectLibrary.GUIElementComboBox(oProject.ArticleOwner, 5);
            oGe.DefaultVal = oOccurrence.Owner;
            oGUIDrawer.Add(Languages.Language.GetLang("LANG_OWNER"), Vulcan.__Usual.op_Implicit(oGe));

            oODITW = new Vo.ProjectLibrary.DynamicGUIDialog(
                    this,
                    1,
                    Languages.Language.GetLang("LANG_EDIT"),
                    Vulcan.__Usual.op_Implicit(oGUIDrawer));
            
                        

            oODITW.Show();
            
            if (oODITW.Result == VulcanVOGUIClasses.Globals.IDOK)
            {
                var aValues = oODITW.Values;
                // Values 0 and 1 are quantity and option; they are alternatives to each other.
                // Both positive is rejected, and so is any negative. For example, 5 and 0 saves, 5
                // and 2 shows an error, and 0 and 0 saves.
                if (aValues.__GetElement(0) > 0 && aValues.__GetElement(1) > 0)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"),
                        Languages.Language.GetLang("LANG_ERROR_QUANTITY_AND_QUANTITY_OPTION_BOTH_WITH_VALUE"), this);
                }
                else if (aValues.__GetElement(0) < 0 || aValues.__GetElement(1) < 0)
                {
                    Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"),
                        Languages.Language.GetLang("LANG_ERROR_QUANTITY_MUST_BE_POSITIVE"), this);
                }
                else
                {
                    // Values are written back in the same order the fields were added to the
                    // drawer: quantity, option, owner.
                    oOccurrence.Quantity = (int)aValues.__GetElement(0);
                    oOccurrence.QuantityOption = (int)aValues.__GetElement(1);
                    oOccurrence.Owner = (string)aValues.__GetElement(2);
                    oOccurrence.Save();
                    
                    this._UpdateItem(oOccurrence, new __Symbol("UPDATE"));
                    // The loop ends only after a successful save or a cancel.
                    lLoop = false;
                }
            }
            else
            {
                lLoop = false;
            }

            
        }
        
        
        return oOccurrence;

    }






}
