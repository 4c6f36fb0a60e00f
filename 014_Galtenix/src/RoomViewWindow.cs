/*
 * Ties a room tree tab, a tab window, a room list window and the inherited IFC panes into one
 * split window. Selections from the tree or list reach SelectedObjectsChanged, through
 * ChildGotFocus or LevelItemChanged, as a pair of arrays: database objects and their IFC objects.
 * That method then picks the viewer's view and highlighting. Clicks in the viewer come back
 * through IfcViewerSelectionChanged to highlight rows of the room list. The shared field
 * symChildInFocus records whether the tree or the list last had focus, and it decides focus
 * restoring and some highlighting. The window also runs an IFC equipment check over rooms, fills
 * status bar area totals, and stores viewer snapshots as item images.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Vo.Library;
using Vo.ProjectLibrary;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Functions = VulcanRTFuncs.Functions;
using Color = System.Drawing.Color;
using RoomTreeTab = Pri.GalteNix.RoomTreeTab;
using IfcObject = Torvoza.Galtenix.Classes.v;
using IfcEquipmentCheckResultWindow = Torvoza.Galtenix.Gui.ListWindow.Combines_Galtenix.IfcEquipmentCheckResultWindow;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class RoomViewWindow : SplitWindowWithIfcPane
{
	public RoomViewWindow(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// List window whose Items are the default input of IFCCheckEquipment and which receives
	/// forwarded keys and room-core refreshes. SelectedObjectsChanged filters some selections that
	/// come from it. oListWindow, oRoomManager, oRoomViewTabWindow and oRoomTreeTab are never
	/// assigned in this class, so the methods that use them depend on them being set first.
	/// </summary>
	protected RoomItemListWindow oListWindow;
	protected RoomManager oRoomManager;

	/// <summary>
	/// Tab window that loads the content for a level item, a search result or a zone, and exposes
	/// the room list whose IFC spaces are highlighted and searched.
	/// </summary>
	protected RoomViewTabWindow oRoomViewTabWindow;
	/// <summary>
	/// Tree tab that supplies the selected level item used by LevelItemChanged,
	/// ShowFunctionProgram, SwitchIfcDataView and IFCCheckEquipment.
	/// </summary>
	protected RoomTreeTab oRoomTreeTab;
	
	/// <summary>
	/// Last zone that ChildGotFocus received. RemoveStandardRoomFromGroup acts on it, so a zone
	/// must have been focused before.
	/// </summary>
	private Zone oZone;
	/// <summary>
	/// Only the symbols TREE and LIST are compared against this. Any other value leaves focus alone
	/// in FocusChange and fails the tree and list tests in SelectedObjectsChanged.
	/// </summary>
	protected __Symbol symChildInFocus;
    protected override void NotifyShowIfcPropertiesChanged()
    {
        // The empty check keeps the notification from reaching a tab window that has not been set.
        if (!Functions.Empty((__Usual.op_Implicit(oRoomViewTabWindow))))
        {
            oRoomViewTabWindow.NotifyShowIfcPropertiesChanged();
        }
    }

	/// <summary>
	/// Records which child has focus and remembers a selected zone. When the IFC data view is on,
	/// it turns the selection into the database and IFC arrays that SelectedObjectsChanged expects.
	/// A Room maps to its IfcSpace and a LevelItem maps to its IfcObject. A selected object of any
	/// other non-empty type leaves both null, so the last branch passes two null arrays.
	/// </summary>
	public virtual void ChildGotFocus(__Symbol symType, object oSelectedObject)
	{
		symChildInFocus=symType;

        if(Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedObject)),"ZONE"))
		{
			// The zone is stored even when the data view is off, because
			// RemoveStandardRoomFromGroup needs it.
			oZone=(Zone)(oSelectedObject);
		}

		if(lShowIfcDataView)
		{
            DBItem o=null;
            IfcObject oIfcObject = null;

            if (Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedObject)), "ROOM"))
            {
                o = (DBItem)(oSelectedObject);
                oIfcObject = ((Room)(o)).IfcSpace;
            }
            else if(Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedObject)),"LEVELITEM"))
            {
                o=(LevelItem)(oSelectedObject);
                oIfcObject=((LevelItem)(o)).IfcObject;
            }
            else if (Functions.Empty((__Usual.op_Implicit(oSelectedObject))))
            {
                oIfcObject = null;
            }

            // A container is shown as its children instead of itself. Each child's IfcObject is
            // collected in the same order as ChildElements.
            if(Functions.IsInstanceOfUsual((__Usual.op_Implicit(o)),"IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
            {
                IfcSpatialStructureElementContainer oCont=(IfcSpatialStructureElementContainer)o;
                Array aChildren = new Array(new Usual[] { });

		        // The 1-based counter reads the 0-based indexer at nI-1. With 3 children, nI runs
		        // 1 to 3 and reads items [0] to [2].
		        for(int nI=1; nI<=checked((int)Functions.ALen(oCont.ChildElements));nI++)
		        {
			        Functions.AAdd((aChildren),(((IfcObject)(IfcSpatialStructureElement)__Usual.ToObject(oCont.ChildElements[checked((int)(unchecked((nI)-(1))))])).IfcObject));
		        }
                SelectedObjectsChanged(oCont.ChildElements, aChildren, this, Color.Empty);
            }
            else
            {
                // An empty object gives a null array, not an empty one. The same holds for the IFC
                // side.
                SelectedObjectsChanged((Functions.Empty((__Usual.op_Implicit(o)))?null:new Array(new Usual[] {(__Usual.op_Implicit(o))})), (Functions.Empty(__Usual.op_Implicit(oIfcObject))?null:new Array(new Usual[] {__Usual.op_Implicit(oIfcObject)})), this, Color.Empty);
            }
        }
	}

	/// <summary>
	/// When the window gains focus, it passes focus on to the child recorded by ChildGotFocus. The
	/// base handler runs in every case, after that.
	/// </summary>
	override public Usual FocusChange(params Usual[] a)
	{
		Usual oFocusChangeEvent = (a != null && a.Length > 0) ? a[0] : Usual._NIL;

		if(Functions.IVarGet((oFocusChangeEvent),"GotFocus") ==true)
		{
			if(symChildInFocus==new __Symbol("TREE"))
			{
				oRoomTreeTab.SetFocus() ;
			}
			else if(symChildInFocus==new __Symbol("LIST"))
			{
				oRoomViewTabWindow.SetFocus() ;
			}
		}

		base.FocusChange(new Usual[]{(oFocusChangeEvent)}) ;
		return Usual._NIL;
	}

    /// <summary>
    /// Walks the level-item tree depth first and appends IFC spaces to aSpaces. Spaces of children
    /// are added before the object's own spaces. oObject must be a LevelItem, because of the cast.
    /// Spaces are not checked for duplicates, and only spaces linked to a non-empty Room are
    /// collected.
    /// </summary>
    private void GetSpacesForIfcObject(IfcObject oObject, Array aSpaces)
    {
        Array aChildren=((LevelItem)oObject).Children;
        if(!Functions.Empty((aChildren)))
        {
            int nLenChildren=aChildren.Count;
            for(int nI=1;nI<=nLenChildren;nI++)
            {
                // Children that are not IFCOBJECT instances are skipped and not searched further.
                if(Functions.IsInstanceOfUsual(aChildren[checked((int)(unchecked((nI)-(1))))],"IFCOBJECT"))
                {
                    this.GetSpacesForIfcObject((IfcObject)__Usual.ToObject(aChildren[checked((int)(unchecked((nI)-(1))))]),aSpaces);
                }
            }
        }

        Array aIfcSpaces = oObject.Spaces;
        if(!Functions.Empty((aIfcSpaces)))
        {
            int nLenSpaces=aIfcSpaces.Count;
            for(int nI=1;nI<=nLenSpaces;nI++)
            {
                IfcSpace oSpace=(IfcSpace)__Usual.ToObject((aIfcSpaces[checked((int)(unchecked((nI)-(1))))]));
                if(!Functions.Empty((__Usual.op_Implicit(oSpace.Room))))
                {
                    aSpaces.Add((__Usual.op_Implicit(oSpace)));
                }
            }
        }
    }

    public virtual void IFCDetails()
    {
        IFCHighliteDetail();
    }

	/// <summary>
	/// Switches both tab sets to the function program. It then reloads the view for the tree's
	/// current selection, if there is one, through LevelItemChanged.
	/// </summary>
	public virtual void ShowFunctionProgram()
	{
		oRoomViewTabWindow._SetRoomLevelLayout() ;

		oRoomTreeTab.SelectTabPage("FUNCTION") ;
		oRoomViewTabWindow.SelectTabPage("FUNCTIONPROGRAM") ;
		if(!Functions.Empty((oRoomTreeTab.GetSelectedLevelItem())))
		{
			LevelItemChanged(oRoomTreeTab.GetSelectedLevelItem()) ;
		}
	}

	/// <summary>
	/// This overload selects the given level in the tree by a symbol built from its StrId, instead
	/// of calling LevelItemChanged. oRoomLevel must be usable as a LevelItem.
	/// </summary>
	public virtual void ShowFunctionProgram(AbstractRoomLevel oRoomLevel)
	{
		oRoomViewTabWindow._SetRoomLevelLayout() ;

		oRoomTreeTab.SelectTabPage("FUNCTION") ;
		oRoomTreeTab.RoomLevelTreeWindow.TreeView.SelectItem(new Usual[]{Functions.String2Symbol(((LevelItem)(oRoomLevel)).StrId)}) ;
		oRoomViewTabWindow.SelectTabPage("FUNCTIONPROGRAM") ;
	}

    public virtual void IFCHighlite()
    {
        // Only makes sure the IFC viewer is on. It does nothing more once the viewer is shown.
        if ((!lShowIFcViewer) && (!SwitchIfcViewer()))
            return;
    }

    /// <summary>
    /// Runs the IFC room reader's CheckEquipment for each room found and shows the merged results
    /// in a new result window. By default the rooms come from the list window. If the selected
    /// level item has an IFC object, the spaces under that object are used instead. For the top
    /// item, the spaces under every site of every IFC project in the tree are used.
    /// </summary>
    public virtual void IFCCheckEquipment(params Usual[] a)
    {
        Array aObjects=new Array(new Usual[] { });
        Array aIfcObjects=new Array(new Usual[] { });

        // The pointer is set here and set again at the end. Both values are left as given.
        this.Pointer=new Pointer(new Usual[]{(5)});

        IfcEquipmentCheckResultWindow oWindow;

        ModalProgressDialog oProgress=new ModalProgressDialog(__Usual.op_Implicit(this),Language.GetLang("LANG_PLEASE_WAIT"));
        oProgress.Show(3);
        oProgress.ReportProgress(0,"Querying...");

        aObjects=oListWindow.Items;
                
        IfcRoomReader oIfcRoomReader=new IfcRoomReader(new Usual[]{__Usual.op_Implicit(oProject)});
        oWindow=new IfcEquipmentCheckResultWindow(new Usual[]{(oProject.ShellWindow),__Usual.op_Implicit(oProject)});

        LevelItem oLevelItem=oRoomTreeTab.GetSelectedLevelItem();
        
        if(oLevelItem!=null&&oLevelItem.IfcObject!=null)
        {
            // The list-window items are dropped, and only spaces found under this level item's IFC
            // object are checked.
            aObjects=new Array(new Usual[] { });
            this.GetSpacesForIfcObject((IfcObject)oLevelItem.IfcObject,aObjects);
        }
        else if(Functions.IsInstanceOfUsual((__Usual.op_Implicit(oLevelItem)),"ROOMLEVELTOPITEM"))
        {
            Array aObjectsPerProject=oRoomTreeTab.RoomLevelTreeWindow.IfcProjects;
            uint nLenProjects=Functions.ALen(aObjectsPerProject);

            for(uint nP=1;nP <= nLenProjects;nP++)
            {
                // Each project's ChildElements are read dynamically, and each of them is walked as
                // a site by GetSpacesForIfcObject.
                Array aIfcSites = (Array)Functions.IVarGet((aObjectsPerProject[checked((int)(unchecked((nP)-(1))))]),"ChildElements");

                for(uint nS=1 ;nS <= aIfcSites.Length;nS++)
                {                    
                    this.GetSpacesForIfcObject((IfcObject)__Usual.ToObject(aIfcSites[checked((int)(unchecked((nS)-(1))))]),aObjects);
                }
            }            
        }

        // The progress range runs from 0 to the object count, and step nO is reported as
        // "nO/count" followed by the lowercased LANG_ROOMS text. With 4 objects, the second step
        // shows "2/4" and then that text.
        uint nLenObjects=Functions.ALen((Usual)aObjects);
        oProgress.Range=new Vulcan.VO.Range(new Usual[]{0,nLenObjects});

        for(uint nO=1;nO<=Functions.ALen((Usual)aObjects);nO++)
        {
            oProgress.ReportProgress(checked((int)nO),string.Format("{0}/{1} {2} ",nO,nLenObjects,Functions.Lower(Language.GetLang("LANG_ROOMS"))));
            
            // An IfcSpace is checked through its Room, and a Room only if it has an IfcSpace. Any
            // other object is counted in the progress but not checked.
            if(Functions.IsInstanceOfUsual(aObjects[checked((int)(unchecked((nO)-(1))))],"IFCSPACE"))
            {
                Room oRoom=((IfcSpace)__Usual.ToObject((aObjects[checked((int)(unchecked((nO)-(1))))]))).Room;
                if(!Functions.Empty((__Usual.op_Implicit(oRoom))))
                    aIfcObjects=Library.Functions.ArrayMerge((aIfcObjects),(oIfcRoomReader.CheckEquipment(oRoom)));
			}
			else if(Functions.IsInstanceOfUsual(aObjects[checked((int)(unchecked((nO)-(1))))],"ROOM"))
            {
                Room oRoom= (Room)__Usual.ToObject((aObjects[checked((int)(unchecked((nO)-(1))))]));
                if(!Functions.Empty((__Usual.op_Implicit(oRoom.IfcSpace))))
                    aIfcObjects=Library.Functions.ArrayMerge((aIfcObjects),(oIfcRoomReader.CheckEquipment(oRoom)));
            }
        }
        
        // The results are assigned before the progress dialog closes, and the window is shown only
        // after that.
        oWindow.Items=aIfcObjects;
        oProgress.DoClose();

        oWindow.Show();

        this.Pointer=new Pointer(new Usual[]{(6)});
    }

	/// <summary>
	/// Does nothing unless the project has an EDM with a non-empty Query. It turns the viewer on if
	/// needed and then zooms and clips to the first selected IFC object only, by its GUID.
	/// </summary>
	public virtual void IFCHighliteDetail(params Usual[] a)
	{
		if (this.oProject.EDM != null && !Functions.Empty((this.oProject.EDM.Query)))
		{
			if (!this.lShowIFcViewer && !this.SwitchIfcViewer())
				return;

			if (Functions.ALen((this.aIfcSelectedObjects))!=0u)
			{
				IfcRoot oRoot=(IfcRoot)__Usual.ToObject(this.aIfcSelectedObjects[0]);
				this.oIfcViewer.ZoomDetailsAndClip(oRoot.GUID,true);
			}
		}
	}

	/// <summary>
	/// Reloads the tab window for the new level item and pushes the item to the IFC side. All of
	/// this needs both the tree tab and a status bar. QueryClose runs on the old content before
	/// Load gets the new item. The wait message and pointer are reset at the end.
	/// </summary>
	public virtual void LevelItemChanged(LevelItem oLI)
	{
		if (!Functions.Empty((this.oRoomTreeTab)) && !Functions.Empty(this.StatusBar))
		{
			this.Pointer=new Pointer(new Usual[]{(5)});
			Functions.__InternalSend(this.StatusBar, "SetMessage", new Usual[]{(Language.GetLang("LANG_PLEASE_WAIT"))} ) ;
            
            this.oRoomTreeTab.ClearSearchLevel(false);

            this.oRoomViewTabWindow.QueryClose() ;
            this.oRoomViewTabWindow.Load(new Usual[]{(__Usual.op_Implicit(oLI)),(true)}) ;

			if(!Functions.Empty((this.oRoomTreeTab)) && !Functions.Empty(this.StatusBar))
			{
				this.oRoomTreeTab.SetFocus() ;

				// For containers, the child elements form the database selection unfiltered, while
				// empty children are left out of the IFC array.
				if(Functions.IsInstanceOfUsual((__Usual.op_Implicit(oLI)),"IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
				{
					IfcSpatialStructureElementContainer oSpc=(IfcSpatialStructureElementContainer)(oLI);
					Array aObjects=new Array(new Usual[] { });
					for(int nI=1; nI<=checked((int)Functions.ALen(oSpc.ChildElements));nI++)
					{
						IfcSpatialStructureElement oChild=(IfcSpatialStructureElement)__Usual.ToObject((oSpc.ChildElements[checked((int)(unchecked((nI)-(1))))]));
						if(!Functions.Empty((__Usual.op_Implicit(oChild))))
                        {
							Functions.AAdd((aObjects),(((IfcObject)oChild).IfcObject));
						}
					}
					this.SelectedObjectsChanged(oSpc.ChildElements,aObjects,this, Color.Empty) ;
				}
				else
				{
					// Only a RoomLevel supplies its own highlight colour. Other items use
					// Color.Empty.
					System.Drawing.Color oCol=System.Drawing.Color.Empty;

					if(Functions.IsInstanceOfUsual((__Usual.op_Implicit(oLI)),"ROOMLEVEL"))
					{
						oCol=((RoomLevel)(oLI)).GetSystemDrawingColor();
					}

					this.SelectedObjectsChanged(new Array(new Usual[]{(__Usual.op_Implicit(oLI))}),(Functions.Empty(__Usual.op_Implicit(oLI.IfcObject))?(null):(new Array(new Usual[]{__Usual.op_Implicit(oLI.IfcObject)}) )),this,oCol);
				}

				if (!Functions.Empty(this.StatusBar))
				    Functions.__InternalSend(this.StatusBar, "SetMessage", new Usual[]{("")} ) ;

                this.Pointer=new Pointer(new Usual[]{(6)});
			}
		}
	}

    /// <summary>
    /// Returns true only when the viewer is shown and exactly one selected object is a ROOM,
    /// ROOMLEVEL or ROOMLEVELTOPITEM. This is the same test that UploadImageFromIfcViewer()
    /// applies.
    /// </summary>
    private bool IsEnableUploadImageButton(params Usual[] a)
    {
        if (!this.lShowIFcViewer)
        {
            return false;
        }
        else
        {
            if (this.aObjectsSelected.Length == 1)
            {
                DBItem oSelectedItem = (DBItem)__Usual.ToObject(aObjectsSelected[0]);
                if (Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)),"ROOM")
                    || Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)),"ROOMLEVEL")
                    || Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)),"ROOMLEVELTOPITEM")
                   )
                    return true;
                else
                    return false;
            }
            return false;
        }
    }

	/// <summary>
	/// The current content is offered QueryClose, the result is added to the tree as a search
	/// level, and then it is loaded and given focus.
	/// </summary>
	public virtual void LoadSearch(SearchViewWindowResult oRes)
	{
		this.oRoomViewTabWindow.QueryClose() ;
		this.oRoomTreeTab.AddSearchLevel(oRes) ;
		this.oRoomViewTabWindow.Load(new Usual[]{(__Usual.op_Implicit(oRes)),(true)}) ;
		this.oRoomViewTabWindow.SetFocus() ;
	}

	public override Usual MenuCommand(params Usual[] a)
	{
		Usual oEvent = (a != null && a.Length > 0) ? a[0] : Usual._NIL;

		// The base class handles the event first. An empty event gives id 0, which matches none of
		// the ids below.
		base.MenuCommand(new Usual[]{(oEvent)}) ;
		int nId = ((!Functions.Empty((oEvent))?(int)(Functions.IVarGet((oEvent),"ItemId")):(int)(0)));
		if(nId == 1123)
        {
			// Ids 1123 and 1124 differ only in the flag passed to SelectNextTab. Ids 1091 and 1092
			// differ only in the first flag passed to _SetFocusToNextChild.
			this.oRoomViewTabWindow.SelectNextTab(true) ;
		}
        else if(nId == 1124)
		{
			this.oRoomViewTabWindow.SelectNextTab(false) ;
		}
        else if (nId == 1092)
        {
            _SetFocusToNextChild(VulcanVOGUIClasses.Functions.GetFocusedObject(), false, true);
        }
        else if (nId == 1091)
        {
            _SetFocusToNextChild(VulcanVOGUIClasses.Functions.GetFocusedObject(), true, true);
        }
        return Usual._NIL;
	}

	/// <summary>
	/// Collects every IfcElements entry of every article into one flat array. It then highlights
	/// that array in the viewer and fills the properties window with it, each only when that pane
	/// exists. Nothing happens while the data view is off. An empty article list still passes an
	/// empty array to both.
	/// </summary>
	public virtual void SelectIfcArticles(Array aIfcArticles)
	{
		Array aElements=new Array(new Usual[] { });

		if (lShowIfcDataView)
		{
			for (int nI=1;nI<=checked((int)Functions.ALen(aIfcArticles));nI++)
			{
				IfcRoomArticleOccurrence oArticle=((IfcRoomArticleOccurrence)__Usual.ToObject((aIfcArticles[checked((int)(unchecked((nI)-(1))))])));
				for(int nJ=1;nJ<=checked((int)Functions.ALen(oArticle.IfcElements));nJ++)
				{
					Functions.AAdd((aElements),(oArticle.IfcElements[checked((int)(unchecked((nJ)-(1))))]));
				}
			}
			
				if (!Functions.Empty((oIfcViewer)))
				    oIfcViewer.HighlightObjects(aElements) ;
				if (!Functions.Empty((oIfcPropertiesWindow)))
				    oIfcPropertiesWindow.FillByIfcObjects(aElements) ;
		}
	}

	/// <summary>
	/// After confirmation, the room is removed from the remembered zone and the zone is loaded
	/// again. This relies on ChildGotFocus having stored a zone.
	/// </summary>
	public virtual void RemoveStandardRoomFromGroup(StandardRoom oStdRoom)
	{
		if(Library.Functions.YesNoWarningBox(Language.GetLang("LANG_REMOVE_ROOM_FROM_ZONE"),Language.GetLang("LANG_REMOVE_ROOM_FROM_ZONE")+"?",this))
        {
            oZone.RemoveRoom(oStdRoom);
			this.oRoomViewTabWindow.Load(new Usual[]{(__Usual.op_Implicit(oZone)),(true)}) ;
		}
	}
    /// <summary>
    /// Applies a selection to the IFC viewer. The view depends on the first selected object:
    /// project, site and building use ALL, and site and building also show only the selection. A
    /// storey uses STOREY, shows only the selection and hides IfcCovering. Anything other than a
    /// room or space uses SPACES, and so does any object when the viewer has no current view.
    /// Highlighting of the IFC objects is turned off for the first two cases.
    /// </summary>
    public override void SelectedObjectsChanged(Array aObjectsSelected, Array aIfcObjectsSelected, object oSource, System.Drawing.Color oSelectionColor)
    {
        // A selection from the list window whose first IFC object is a space is ignored unless the
        // list has focus. In that case even the base class never sees it.
        if (Functions.ALen((aIfcObjectsSelected))!=0 && Functions.IsInstanceOfUsual((aIfcObjectsSelected[0]),"IFCSPACE") && symChildInFocus!= new __Symbol("LIST") && Object.Equals(oSource,oListWindow))
            return;

        base.SelectedObjectsChanged(aObjectsSelected, aIfcObjectsSelected, oSource, oSelectionColor);

        if (this.lShowIfcDataView)
        {
            // A selection that came from the viewer itself is not sent back to it.
            if (this.lShowIFcViewer && oSource != oIfcViewer)
            {
                bool bHighlite=true;
                if (Functions.ALen(aObjectsSelected) != 0)
                {
                    Usual oSelected = __Usual._NIL;
                    // The first selected object must be a DBItem, because of the cast.
                    oSelected = (__Usual.op_Implicit((DBItem)__Usual.ToObject((aObjectsSelected[0]))));
                    if (Functions.IsInstanceOfUsual(oSelected, "IFCPROJECT")
                        || Functions.IsInstanceOfUsual(oSelected, "IFCSITE")
                        || Functions.IsInstanceOfUsual(oSelected, "IFCBUILDING")
                        )
                    {
                        this.oIfcViewer.SetView("ALL");

                        if (!Functions.IsInstanceOfUsual(oSelected, "IFCPROJECT"))
                            this.oIfcViewer.ShowOnlyObjects(aObjectsSelected);

                        bHighlite = false;
                    }
                    else if (Functions.IsInstanceOfUsual(oSelected, "IFCBUILDINGSTOREY"))
                    {
                        this.oIfcViewer.SetView("STOREY");
                        this.oIfcViewer.ShowOnlyObjects(aObjectsSelected);
                        oIfcViewer.HideInstancesOfClasses( new string[]{"IfcCovering"});

                        bHighlite = false;
                    }
                    else if( ((!Functions.IsInstanceOfUsual(oSelected, "ROOM")) && (!Functions.IsInstanceOfUsual(oSelected,"IFCSPACE"))) || Functions.Empty(this.oIfcViewer.CurrentView))
                    {
                        this.oIfcViewer.SetView("SPACES");
                    }
                }

                // With the tree focused on the ROOMLIST tab and a non-IFC object selected, all
                // spaces of the room list are highlighted instead of the selection.
                if (symChildInFocus == new __Symbol("TREE")
                    && oRoomViewTabWindow.CurrentTab == new __Symbol("ROOMLIST")
                    && Functions.ALen(aObjectsSelected) != 0
                    && !Functions.IsInstanceOfUsual(aObjectsSelected[0], "IFCROOT")
                    )
                {
                    this.oIfcViewer.HighlightObjects(this.oRoomViewTabWindow.RoomListWindow.GetIfcSpaces());
                }
                else if (Functions.ALen(aIfcObjectsSelected) != 0 && bHighlite)
                {
                    this.oIfcViewer.HighlightObjects(aIfcObjectsSelected, oSelectionColor, true);
                }
                else
                {
                    // With the tree focused on the ROOMLEVELAREA tab, the current highlight is
                    // kept. In every other case it is cleared.
                    if ((symChildInFocus == new __Symbol("TREE")) && (oRoomViewTabWindow.CurrentTab == new __Symbol("ROOMLEVELAREA")))
                        return;
                    else
                        this.oIfcViewer.HighlightObjects(new Array(new Usual[] { }));
                }
            }
        }
    }

    /// <summary>
    /// Only acts while the ROOMLIST tab is current. An empty selection clears the list highlight. A
    /// space selection is looked up among the list's IFC spaces by GUID. Any other selection is
    /// passed to the list as an article.
    /// </summary>
    public override void IfcViewerSelectionChanged(IfcViewerSelectionChangedObject oSelected)
    {
        base.IfcViewerSelectionChanged(oSelected);

        if (oRoomViewTabWindow.CurrentTab == new __Symbol("ROOMLIST"))
        {
            if (Functions.Empty((oSelected)))
            {
                oRoomViewTabWindow.RoomListWindow.Highlight(null);
                return;
            }
            if (oSelected.Name == "IFCSPACE")
            {
                //Zoek het IfcSpace
                Array aSpaces = this.oRoomViewTabWindow.RoomListWindow.GetIfcSpaces();

                // AScan returns a 1-based position, or 0 for no match. If spaces A, B and C are
                // listed and the GUID matches B, nPos is 2 and aSpaces[1] is read.
                int nPos = (int)(Functions.AScan(new Usual[]{(aSpaces),(new GuidMatchCodeblock(oSelected))}));

                if (nPos > 0)
                {
                    IfcSpace oFoundSpace=(IfcSpace)__Usual.ToObject((aSpaces[checked((int)(unchecked((nPos)-(1))))]));
                    // When the list cannot highlight the space itself, the space's Room is tried.
                    if(!this.oRoomViewTabWindow.RoomListWindow.Highlight(oFoundSpace))
                    {
                        this.oRoomViewTabWindow.RoomListWindow.Highlight(oFoundSpace.Room);
                    }
                }
                else
                {
                    this.oRoomViewTabWindow.RoomListWindow.Highlight(null);
                    // When no listed space has the GUID, the highlight is cleared and a not-found
                    // message goes to the status bar with the extra argument 4.
                    Functions.__InternalSend(this.StatusBar, "SetMessage", new Usual[] { (Language.GetLang("LANG_ROOM_NOT_FOUND")), (4) });
                }
            }
            else
            {
                this.oRoomViewTabWindow.RoomListWindow.ChangeSelectionToArticle((IfcRoot)oSelected);
            }
        }
    }

    virtual public Usual OnKey(params Usual[] a)
    {
        Usual oControl = (a != null && a.Length > 0) ? a[0] : Usual._NIL;
        Usual wKeyCode = (a != null && a.Length > 1) ? a[1] : Usual._NIL;

        // Only key code 0x72 goes to the list window. Every other key is dropped, and NIL is
        // returned in both cases.
        if(wKeyCode == 0x72)
			oListWindow.OnKey(new Usual[]{(oControl),(wKeyCode)}) ;

		return Usual._NIL;
	}

	virtual public Usual OnTabKey(params Usual[] a)
	{
		Usual oControl = (a != null && a.Length > 0) ? a[0] : Usual._NIL;
		Usual lNext = (a != null && a.Length > 1) ? a[1] : Usual._NIL;

		// The second argument is cast to bool and passed on as the direction flag.
		this._SetFocusToNextChild(Usual.ToObject(oControl),(bool)lNext,true) ;
		return Usual._NIL;
	}

	/// <summary>
	/// Closing is only questioned when the owner is a PROJECTWINDOW and the tab window is set. In
	/// that case the tab window's answer decides. A yes also sets the owner's RoomViewIsActive to
	/// false. In all other cases the window closes.
	/// </summary>
	override public Usual QueryClose(params Usual[] a)
	{
		Usual oEvent = (a != null && a.Length > 0) ? a[0] : Usual._NIL;

		bool lClose=true;
		if(Functions.IsInstanceOfUsual((this.Owner),"PROJECTWINDOW"))
		{
			if(!Functions.Empty((__Usual.op_Implicit(oRoomViewTabWindow))))
            {
                lClose = (bool)(oRoomViewTabWindow.QueryClose());

				if(lClose)
				{
                    Functions.IVarPut(this.Owner, "RoomViewIsActive", false);
                }
			}
		}
		return (Usual)(lClose);
	}

	/// <summary>
	/// Totals programmed, actual and gross area into four status bar fields keyed by symbol. A Room
	/// adds its programmed, actual and programmed gross area. Any other entry is read as a space,
	/// and its ACTUALSQM goes to both actual and gross. Marked rooms add no area but still count in
	/// nRooms. Example: a room with 20, 18 and 25, plus a space with 10, shows count 2, programmed
	/// 20, actual 28 and gross 35.
	/// </summary>
	public virtual void UpdateRoomStatusBarInfo(Array aRoomsOrSpaces, bool showSelectedLabel)
	{
		if(Functions.Empty((this.StatusBar)))
			return ;

		double nGrossSumm=0;

		Vulcan.__VOFloat nProgSqm = new Vulcan.__VOFloat(0,0,0);
		Vulcan.__VOFloat nActSqm = new Vulcan.__VOFloat(0,0,0);

		int nRooms=checked((int)Functions.ALen(aRoomsOrSpaces));
		
        for(int nI=1; nI<=nRooms; nI++)
		{
			if(Functions.IsInstanceOfUsual(aRoomsOrSpaces[checked((int)(unchecked((nI)-(1))))],"ROOM") ) 
			{
				Room oCurRoom=((Room)__Usual.ToObject((aRoomsOrSpaces[checked((int)(unchecked((nI)-(1))))]))) ;
				if(oCurRoom.IsMarked)
				{
					continue;
				}
			    nProgSqm += oCurRoom.ProgrammedSqm;
			    nActSqm += oCurRoom.ActualSqm;
			    nGrossSumm = (double)((Vulcan.__VOFloat)nGrossSumm + oCurRoom.ProgrammedGrossSqm);
            }
            else //IfcSpace
			{
                nGrossSumm = nGrossSumm + (double)(Functions.IVarGet((aRoomsOrSpaces[checked((int)(unchecked((nI)-(1))))]),"ACTUALSQM"));
                nActSqm = (Vulcan.__VOFloat)((Usual)nActSqm + Functions.IVarGet((aRoomsOrSpaces[checked((int)(unchecked((nI)-(1))))]), "ACTUALSQM"));
			}
		}

		if (showSelectedLabel)
        {
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{("(" + Language.GetLang("LANG_SELECTION") + ")"), (new __Symbol("SELECTION"))});
        }
		else
		{
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(""), (new __Symbol("SELECTION"))});
		}

		// An empty input blanks all four fields instead of showing zeros.
		if(nRooms>0)
		{
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(Language.GetLang("LANG_COUNT_ROOM") + " " + Functions.AsString(nRooms)), (new __Symbol("NOROOMS"))});
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(Language.GetLang("LANG_SUM_PROG_SQM") + " " + Functions.AsString(nProgSqm)), (new __Symbol("PROGSQM"))});
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(Language.GetLang("LANG_SUM_ACTUAL_SQM") + " " + Functions.AsString(nActSqm)), (new __Symbol("ACTUALSQM"))});
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(Language.GetLang("LANG_SUM_PROG_GROSS_AREA") + " " + Functions.AsString(nGrossSumm)), (new __Symbol("GROSSSQM"))});
		}
		else
		{
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(""), (new __Symbol("NOROOMS"))});
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(""), (new __Symbol("PROGSQM"))});
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(""), (new __Symbol("ACTUALSQM"))});
            Functions.__InternalSend(this.StatusBar, "SetText", new Usual[]{(""), (new __Symbol("GROSSSQM"))});
		}
	}

	virtual public void CurrentRoomCoreChanged(params Usual[] a)
	{
		oListWindow.CurrentRoomCoreChanged() ;
	}

	virtual public void RoomCoreChanged(params Usual[] a)
	{
		oListWindow.RefreshListView() ;
	}

	/// <summary>
	/// After the base toggle succeeds, the current viewer, which may be empty after switching off,
	/// is handed to the tree and tab windows. Toolbar items 1186 and 1361 are then set to match.
	/// Returns true only when the base toggle succeeded.
	/// </summary>
	public override bool SwitchIfcViewer()
	{
		if(base.SwitchIfcViewer())
		{
			oRoomTreeTab.SetIfcViewer(oIfcViewer);
			oRoomViewTabWindow.SetIfcViewer(oIfcViewer);
			ToolBar oToolbar=(ToolBar)(oRoomTreeTab.RoomLevelTreeWindow.ToolBar);

			if(!Functions.Empty((oToolbar)))
			{
				if(Functions.Empty((oIfcViewer)))
                {
					oToolbar.UnPressItem(1186);
					oToolbar.DisableItem(1361);
					oToolbar.ChangeTipText(1361,"", new __Symbol("MENUITEMID"));
                }
                else
                {
                    oToolbar.PressItem(1186);
                    oToolbar.EnableItem(1361);
                }
			}
		return true;
		}
		return false;
	}

	public virtual void RoomTabChanged(LevelItemTreeWindow oSelectedTreeWindow)
	{
		LevelItemChanged(oSelectedTreeWindow.GetSelectedLevelItem()) ;
	}

	virtual public RoomViewTabWindow RoomViewTabWindow
	{
        get
        {
            return oRoomViewTabWindow;
        }
	}

	override public Usual Show(params Usual[] a)
	{
		Usual kState = (a != null && a.Length > 0) ? a[0] : Usual._NIL;
		Usual nPane = (a != null && a.Length > 1) ? a[1] : Usual._NIL;

		base.Show(new Usual[]{(kState),(nPane)}) ;
        oRoomTreeTab.SetFocus() ;
		return Usual._NIL;
	}

	/// <summary>
	/// After the base toggle, the new flag is passed to both children. Turning the data view on
	/// also turns the viewer on. The tree's selection is then reloaded, so the IFC selection is
	/// rebuilt under the new setting.
	/// </summary>
	public override bool SwitchIfcDataView()
	{
		if(base.SwitchIfcDataView())
		{
			oRoomTreeTab.ShowIfcData(lShowIfcDataView);
			oRoomViewTabWindow.ShowIfcData(lShowIfcDataView);

			if(lShowIfcDataView && !lShowIFcViewer)
			{
				SwitchIfcViewer();
			}

			LevelItemChanged(oRoomTreeTab.GetSelectedLevelItem()) ;

			return true;
		}
		return false;
	}

	public override void SwitchIfcPropertyWindow()
	{
		base.SwitchIfcPropertyWindow();

		// Toolbar item 1351 is pressed or released to match whether the property window is now
		// shown.
		if(!Functions.Empty((oRoomTreeTab.RoomLevelTreeWindow.ToolBar)))
		{
			if(lShowIFcPropertyWindow)
            {
                Functions.__InternalSend(oRoomTreeTab.RoomLevelTreeWindow.ToolBar, "PressItem", new Usual[]{(1351)});
            }
            else
            {
                Functions.__InternalSend(oRoomTreeTab.RoomLevelTreeWindow.ToolBar, "UnPressItem", new Usual[]{(1351)});
            }
		}
	}

	public virtual void UpdateIfcStatusForSelectedAndParentLevels(params Usual[] a)
	{
		// Only forwarded while the IFC data view is on.
		if(lShowIfcDataView)
        {
            oRoomTreeTab.UpdateIfcStatusForSelectedAndParentLevels();
        }
    }

    /// <summary>
    /// Uploads a snapshot only under the same conditions as IsEnableUploadImageButton. In any other
    /// case it silently does nothing.
    /// </summary>
    public virtual void UploadImageFromIfcViewer()
    {
        if (!this.lShowIFcViewer)
        {
            return;
        }
        else
        {
            if (this.aObjectsSelected.Length == 1)
            {
                DBItem oSelectedItem = (DBItem)__Usual.ToObject(aObjectsSelected[0]);
                if (Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)), "ROOM")
                    || Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)), "ROOMLEVEL")
                    || Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)), "ROOMLEVELTOPITEM")
                   )
                    this.UploadImageFromIfcViewer(oSelectedItem);
            }
        }
    }

    /// <summary>
    /// The image id comes from the item: a Room's ID, a RoomLevel's ID, or the project number for
    /// the top item. Other types show an error and stop. The viewer renders the current view to a
    /// temporary jpg, which is inserted with that id and then erased. A failure in either rendering
    /// or insertion shows one error box.
    /// </summary>
    private void UploadImageFromIfcViewer(DBItem oSelectedItem)
    {
        Usual nId;
        Boolean bSuc = false;
        DBItemPicture oImageObject;
        string sFilename="";

        if (Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)), "ROOM"))
            nId = ((Room)oSelectedItem).ID;
        else if (Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)), "ROOMLEVEL"))
            nId = ((RoomLevel)oSelectedItem).ID;
        else if (Functions.IsInstanceOfUsual((__Usual.op_Implicit(oSelectedItem)), "ROOMLEVELTOPITEM"))
            nId = ((RoomLevelTopItem)oSelectedItem).Project.Number;
        else
        {
            Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), "Invalid DbItem provided: " + oSelectedItem.ToString(), oProject.ShellWindow); 
            return;
        }

        this.oPointer = new Pointer(new Usual[] { (5) });

        sFilename = Library.Functions.TempFile("jpg");

        if (oIfcViewer.CreateImageOfCurrentView(sFilename))
        {
            oImageObject = oSelectedItem.NewImageObject;
            if (oImageObject.InsertImage(new Usual[] { sFilename, nId }))
            {
                bSuc = true;
            }
            // The temporary file is erased whether or not the insert succeeded, but only if it was
            // created.
            Functions.FErase(sFilename);
        }

        if (!bSuc)
        {
            Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_FAILED_TO_CREATE_IMAGE_FROM_IFC_VIEWER"), oProject.ShellWindow);
        }

        this.oPointer = new Pointer(new Usual[] { (6) });
    }

    /// <summary>
    /// One-parameter codeblock for AScan. It matches an element whose dynamic guid member equals
    /// the GUID of the viewer's selected object, read through IfcRoot.
    /// </summary>
    private sealed class GuidMatchCodeblock : Codeblock
    {
        private IfcViewerSelectionChangedObject oSelected;

        internal GuidMatchCodeblock(IfcViewerSelectionChangedObject oSelected) : base(1)
        {
            this.oSelected = oSelected;
        }

        public override Usual Eval(params Usual[] a)
        {
            Usual oCur = (a != null && a.Length > 0) ? a[0] : Usual._NIL;
            return (Usual)(Functions.IVarGet(Usual.ToObject(oCur), "guid") == (Usual)((IfcRoot)oSelected).GUID);
        }
    }
}
