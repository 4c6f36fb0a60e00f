/*
 * Builds a two-column page for editing many components and systems at once, where a tick box
 * decides which of several values are written. _DrawControls lays out the fields and links the
 * tick boxes to their inputs. LoadMultiple, when given no items, creates a blank component and
 * unticks the boxes. The Choose and Clear methods work on that blank component through
 * oChooseManager, then copy its room, classification, manufacturer and supplier into fields. Save
 * checks the classification, keeps only the editable components and systems, writes the ticked
 * values into them and notifies oTdbViewWindow of each saved item.
 */
using System;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Library;
using Languages;
using Infrastructure.Data;
using Infrastructure.DynGUI;
using MarkType = Infrastructure.DynGUI.MarkType;

/// <summary>
/// The TDBEdit class.
/// </summary>
public class TdbEditMultipleElementsDetailDialog : MultipleDBItemDetailDialog
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oTdbViewWindow) as TdbMultipleElementsTabWindow makes its page: the fields with a
	/// tick box each, drawn by the base (_DrawControls, with tick boxes and without OK and Cancel), their values held
	/// by a blank component (LoadMultiple) and written to the ticked fields of every editable item on Save, which
	/// tells the view window of each.
	/// </summary>
	public TdbEditMultipleElementsDetailDialog(params Vulcan.__Usual[] args) : base(args[0], args[1], true, false)
	{
		// The third argument must be the TdbViewWindow; Save sends it a SAVE notice for each item
		// it keeps.
		oTdbViewWindow = (TdbViewWindow)__Usual.ToObject(args[2]);
		// Created after the base constructor has run, so it gets the oProject and oContainer the
		// base holds at this point; every choose and clear method goes through it.
		oChooseManager = new TdbComponentChooseManager(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oContainer));
	}

	protected TdbComponentChooseManager oChooseManager;
	protected TdbViewWindow oTdbViewWindow;
	/// <summary>
	/// Holds the elements of both columns, built at the end of _DrawControls and used by
	/// SetReadOnly.
	/// </summary>
	protected GUIElementCollection oElemCollection;
	/// <summary>
	/// Blank component with id 0, created by LoadMultiple when it gets no items; choose and clear
	/// calls act on it, and its values are then copied into the fields below.
	/// </summary>
	protected TdbComponent oDummyComp;
	protected GUIElement oGEType;
	protected GUIElementButton oGERoom;
	protected GUIElementLogical oGETypeLogic;
	/// <summary>
	/// oRoom and the supplier and manufacturer ids and names keep the last chosen values; Save
	/// copies each into the items only when its tick box is set.
	/// </summary>
	protected Room oRoom;
	protected int nSupplierId;
	protected int nManufacturerId;
	protected string cSupplierName;
	protected string cManufacturerName;
	protected GUIElementLogical oGERoomLogic;
	protected GUIElementLogical oGEProductNameLogic;
	protected GUIElementLogical oGEAlternativeNumberLogic;
	protected GUIElementLogical oGESupplierLogic;
	protected GUIElementLogical oGEManufacturerLogic;
	/// <summary>
	/// Classification picked by ChooseType; Save refuses when the type tick box is set and this is
	/// empty.
	/// </summary>
	protected TdbComponentClassificationRecord oTFMRec;

	/// <summary>
	/// Draws controls..
	/// </summary>
	public override void _DrawControls(__Usual[] args = null)
	{
		// These start true, and a set manager flag turns them false: with DisableResponsibility
		// set the responsibility combo box is left out, and with DisableTypeUnique set the type
		// unique box and its links to the quantity boxes are left out.
		bool bDisableResponsibility = true, bDisableTypeUnique = true;
        // True only when the manager's EnableDV is set; otherwise the product name, alternative
        // number, manufacturer and supplier tick boxes are made always read-only.
        bool bEnableDV = false;
		BoundingBox oBoundRef;

		var _manager = (TdbManager)oProject.TdbManager;
		
		if ( _manager.DisableResponsibility) bDisableResponsibility = false;
		if(_manager.DisableTypeUnique) bDisableTypeUnique = false;
        if (_manager.EnableDV) bEnableDV = true;
		// The page depends on tick boxes, so it logs the case and forces them on if the base was
		// set up without them.
		if ( ! lWithCheckBoxes)
		{
			Library.Functions.DebugOutput("ERROR - should this ever happend?!!, drawing multiple without checkboxes");
			lWithCheckBoxes = true;
		}

		var oDrawerProp = new DrawerProperties();
		// Each column gets half of the canvas width less 30; the cast applies to the difference,
		// so a width of 831 gives 801 / 2 = 400.
		oDrawerProp.GroupWidth = (int)( CanvasArea.Width - 30 ) / 2;
		oDrawerProp.DefaultOwnerAlignment = 0;
		oDrawerProp.GroupWidthLastControlOwnerAlignment = 1179648;

		var oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDrawerProp));

		// Location code
		_AddControl(oDrawer, Language.GetLang("LANG_LOCATION_CODE"),
			new GUIElementComboBox(_manager.Locations,  5),
			new __Symbol("VALUE"),
			new __Symbol("LOCATION"));

		// Component name
		_AddControl(oDrawer, Language.GetLang("LANG_NAME"),
			new GUIElementText(),
			new __Symbol("TEXTVALUE"),
			new __Symbol("NAME"));

		// Classification
		oGEType = new GUIElementButton("ChooseType", 2);
		// The classification and room rows are added by hand so that the tick box and the choose
		// button share one row; the tick box is kept in a field for Save to read.
		oGETypeLogic = new GUIElementLogical();
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_TFM_TYPE"),
			new __Array( __Usual.op_Implicit(oGETypeLogic), __Usual.op_Implicit(oGEType) ) } );

		oContainer.bind(__Usual.op_Implicit(oGEType), new __Symbol("TEXTVALUE"), new __Symbol("CLASSIFICATIONID"));

		// Room
		oGERoom = new GUIElementButton("ChooseRoom",1);
		oGERoomLogic = new GUIElementLogical();
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_ROOM"),
			new __Array( __Usual.op_Implicit(oGERoomLogic), __Usual.op_Implicit(oGERoom) ) } );

		oContainer.bind(__Usual.op_Implicit(oGERoom), new __Symbol("TEXTVALUE"), new __Symbol("ROOMFUNCNOANDARCHITECTNO"));

		_AddReadOnlyControl(oDrawer, Language.GetLang("LANG_ROOMNAME"),
			new GUIElementText(),
			new __Symbol("TEXTVALUE"),
			new __Symbol("ROOMNAME"));

		if( bDisableResponsibility)
		{
			_AddControl(oDrawer, Language.GetLang("LANG_RESPONSIBILITY"),
				new GUIElementComboBox(oProject.ArticleResponsibility, 5),
				new __Symbol("VALUE"),
				new __Symbol("RESPONSIBILITY"));
		}

		// Contract combobox
		_AddControl(oDrawer, Language.GetLang("LANG_CONTRACT"),
			new GUIElementComboBox(_manager.Contracts, 4),
			new __Symbol("VALUE"),
			new __Symbol("CONTRACTNO"));

		// Element Status
		_AddControl(oDrawer, Language.GetLang("LANG_STATUS"),
			new GUIElementComboBox(_manager.ElementStatusOptions, 5),
			new __Symbol("VALUE"),
			new __Symbol("STATUS"));

		// The first column starts at x 10 and at the canvas height less 10; its bounding box then
		// places the second column 10 to its right.
		oBoundRef = (BoundingBox)Draw(new __Usual[] { __Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10)});

		// The first column's elements are kept so the second column's can be appended, giving one
		// list for _PostDrawControls and oElemCollection.
		__Array aControlDrawers = oDrawer.GUIElements;

		oDrawerProp.DefaultOwnerAlignment = 18;
		oDrawerProp.GroupWidthLastControlOwnerAlignment = 1179666;
		
		oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDrawerProp));

		GUIElementLogical oTypeUnique = null;
		if ( bDisableTypeUnique)
		{
			// Type unique
			oTypeUnique = new GUIElementLogical();

			_AddControl(oDrawer, Language.GetLang("LANG_TYPE_UNIQUE"),
				oTypeUnique,
				new __Symbol("VALUE"),
				new __Symbol("ISTYPEUNIQUE"));
		}

		// Quantity - make this logical and text
		GUIElementLogical oGEQuantityLogic = new GUIElementLogical();
		GUIElementLogical oGEQuantityUnitLogic = new GUIElementLogical();
		// Quantity and its unit share one row with a tick box each, so they are drawn by hand and
		// only registered in the bindings through _AddOnlyToBindings.
		GUIElement oGEQuantity = new GUIElementNumeric(6, 0);
		GUIElement oGEQuantityUnit = new GUIElementText();

		oDrawer.Add(new __Usual[] { "   " + Language.GetLang("LANG_COUNT") , new __Array( __Usual.op_Implicit(oGEQuantityLogic),
			__Usual.op_Implicit(oGEQuantity),
			__Usual.op_Implicit(oGEQuantityUnitLogic),
			__Usual.op_Implicit(new GUIElementFixedText(Language.GetLang("LANG_UNIT"))),
			__Usual.op_Implicit(oGEQuantityUnit) ) });

		_AddOnlyToBindings (oGEQuantityLogic,
			oGEQuantity,
			new __Symbol("VALUE"),
			new __Symbol("QUANTITY"));
		_AddOnlyToBindings (oGEQuantityUnitLogic,
			oGEQuantityUnit,
			new __Symbol("VALUE"),
			new __Symbol("QUANTITYUNIT"));

		// Location
		_AddControl(oDrawer, Language.GetLang("LANG_LOCATION"),
			new GUIElementMultiLine(new __Array(150, 1), 2),
			new __Symbol("TEXTVALUE"),
			new __Symbol("LOCATIONDESCRIPTION"));

		// Description
		_AddControl(oDrawer, Language.GetLang("LANG_DESCRIPTION"),
			new GUIElementMultiLine(new __Array(150, 2), 2),
			new __Symbol("TEXTVALUE"),
			new __Symbol("DESCRIPTION"));
	
		// _AddControl2 returns the row's tick box, which is kept so the standard component methods
		// can enable or disable it.
		oGEProductNameLogic = _AddControl2(oDrawer, Language.GetLang("LANG_PRODUCT_NAME"),
			new GUIElementText(),
			new __Symbol("TEXTVALUE"),
			new __Symbol("PRODUCTNAME"));

		oGEAlternativeNumberLogic = _AddControl2(oDrawer, Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"),
			new GUIElementText(),
			new __Symbol("TEXTVALUE"),
			new __Symbol("ALTERNATIVENO"));

		// Manufacturer
		oGEManufacturerLogic = new GUIElementLogical();
		// The result of the bind call is placed in the row beside the tick box.
		oDrawer.Add( new __Usual[] { Language.GetLang("LANG_MANUFACTURER") , new __Array(
			__Usual.op_Implicit(oGEManufacturerLogic), oContainer.bind( __Usual.op_Implicit(new GUIElementButton("ChooseManufacturer", 1)), new __Symbol("TEXTVALUE"), new __Symbol("MANUFACTURERNAME") ) )  } );

		// Supplier
		oGESupplierLogic = new GUIElementLogical();
		oDrawer.Add( new __Usual[] { Language.GetLang("LANG_SUPPLIER") , new __Array(
			__Usual.op_Implicit(oGESupplierLogic), oContainer.bind( __Usual.op_Implicit(new GUIElementButton("ChooseSupplier", 1)), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIERNAME") ) )  } );

		oGEProductNameLogic.SetAlwaysReadOnly(!bEnableDV);
		oGEAlternativeNumberLogic.SetAlwaysReadOnly(!bEnableDV);
		oGEManufacturerLogic.SetAlwaysReadOnly(!bEnableDV);
		oGESupplierLogic.SetAlwaysReadOnly(!bEnableDV);

		Draw(new __Usual[] { __Usual.op_Implicit(oDrawer), new Point(oBoundRef.Right + 10, CanvasArea.Height - 10 )});

		Library.Functions.AAppend(aControlDrawers, oDrawer.GUIElements);

		// Cleared before _PostDrawControls so that no OK and Cancel buttons are added.
		lAddOkCancelButtons = false;
		
		_PostDrawControls(aControlDrawers);

		// Links are made after _PostDrawControls: the unit tick box governs the unit text, and the
		// type unique box governs both quantity tick boxes.
		oGEQuantityUnitLogic.AddChild(oGEQuantityUnit);

		// oTypeUnique is only created under the same flag, so this check keeps it from being used
		// while null.
		if(bDisableTypeUnique)
		{
			oTypeUnique.AddChild(oGEQuantityLogic);
			oTypeUnique.AddChild(oGEQuantityUnitLogic);
		}

		oElemCollection = new GUIElementCollection(aControlDrawers);
	}

	/// <summary>
	/// Chooses standard component.
	/// </summary>
	public virtual void ChooseStandardComponent(__Usual[] args=null)
	{
		TdbStandardComponent oStandardComponent;
		bool lPrev;

		// Only editable components are offered; systems and components that cannot be edited are
		// left out.
		oStandardComponent = oChooseManager.ChooseStandardComponentForItems(_EditableComps);

		if (!oStandardComponent.Empty())
		{
			// Once a standard component is set, the four fields it supplies are locked until
			// ClearChooseStandardComponent enables them again.
			oGEAlternativeNumberLogic.Disable();
			oGEManufacturerLogic.Disable ();
			oGEProductNameLogic.Disable ();
			oGESupplierLogic.Disable ();
			
			oDummyComp.StandardComponent = oStandardComponent;
			// The five properties are reloaded from the blank component; HasChanged is saved and
			// restored so that this reload alone does not mark the page as changed.
			lPrev = this.HasChanged;
			oContainer.ReLoadProperty(new __Symbol("STANDARDCOMPONENTNAME"));
			oContainer.ReLoadProperty(new __Symbol("PRODUCTNAME"));
			oContainer.ReLoadProperty(new __Symbol("ALTERNATIVENO"));
			oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
			oContainer.ReLoadProperty(new __Symbol("SUPPLIERNAME"));
			this.HasChanged = lPrev;
		}
	}

	/// <summary>
	/// _ saves this instance.
	/// </summary>
	public override bool Save(__Usual[] args=null)
	{
		bool lReturn = true, lSuccess;
		uint nCount, i;
		TdbComponent oComp;
		TdbSystem oSys;
		string cNotes = "";

		// Validation and the writing of the four chosen values only run when something changed;
		// base.Save and the notices run either way.
		if( lHasChanged)
		{
			// A ticked type box with no chosen classification marks the type button as mandatory
			// and stops the save.
			if (oGETypeLogic.Value && oTFMRec.Empty())
			{
				oGEType._MarkElement(MarkType.Mandatory);
				lReturn = false;
			}
			else oGEType._MarkElement(MarkType.Standard);

			if (lReturn == false)
			{
				Library.Functions.InformationBox (Language.GetLang ("LANG_ERROR"), Language.GetLang ("LANG_ERROR_INSERTING_NOT_NULL_VALUE"), this);
				return ( false);
			}

			Library.Functions.ShowWaitCursor();

			// Splits the items into editable components and editable systems; each item that
			// cannot be edited adds a line "Number - Name" to cNotes and is skipped.
			nCount = aItems.Len();
			__Array aComps = new __Array(), aSystems = new __Array();

			for (i = 1; i <= nCount; i++)
			{
				if( aItems[i-1].IsInstanceOfUsual("TDBCOMPONENT"))
				{
					oComp = (TdbComponent)__Usual.ToObject(aItems[i - 1]);
					if ( ! oComp.Editable)
					{
						cNotes = cNotes + oComp.Number + " - " + oComp.Name + "\r\n";
						continue;
					}
					aComps.AAdd(__Usual.op_Implicit(oComp));
				}
				else if( aItems[i-1].IsInstanceOfUsual("TDBSYSTEM"))
				{
					oSys = (TdbSystem)__Usual.ToObject(aItems[i - 1]);
					if ( ! oSys.Editable)
					{
						cNotes = cNotes + oSys.Number + " - " + oSys.Name + "\r\n";
						continue;
					}
					aSystems.AAdd(__Usual.op_Implicit(oSys));
				}
			}
			// Items that could not be edited are listed in a read-only message box before the rest
			// is saved.
			if (cNotes.Len() != 0)
			{
				var oBox = new MLBoxOK(__Usual.op_Implicit(this), Language.GetLang("LANG_UNABLE_TO_EDIT_THE_FOLLOWING"), cNotes);
				((Edit)oBox.MLControl).ReadOnly = true;
				((Control)oBox.OKControl).SetFocus();
				oBox.Show(3);
			}

			// aItems is replaced by the merge of the editable systems and components, so skipped
			// items and items of any other type get no SAVE notice; editable component A, locked
			// component B and editable system S give one line for B and notices for S and A.
			aItems = Library.Functions.ArrayMerge(aSystems, aComps);

			nCount = aSystems.Len();
			// Systems take the room, manufacturer and supplier; the classification is written to
			// components only.
			for (i = 1; i <= nCount; i++)
			{
				oSys = (global::Torvoza.Galtenix.Classes.TdbSystem)__Usual.ToObject(aSystems[i-1]);
				if (oGERoomLogic.Value)
				{
					oSys.Room = oRoom;
				}
				if (oGEManufacturerLogic.Value)
				{
					oSys.ManufacturerId = nManufacturerId;
					oSys.ManufacturerName = cManufacturerName;
				}
				if (oGESupplierLogic.Value)
				{
					oSys.SupplierId = nSupplierId;
					oSys.SupplierName = cSupplierName;
				}

			}
			nCount = aComps.Len();
			for (i = 1; i <= nCount; i++)
			{
				oComp = (global::Torvoza.Galtenix.Classes.TdbComponent)__Usual.ToObject(aComps[i - 1]);
				if (oGETypeLogic.Value)
				{
					oComp.ClassificationRec = oTFMRec;
				}

				if (oGERoomLogic.Value)
				{
					oComp.Room = oRoom;
				}

				if (oGEManufacturerLogic.Value)
				{
					oComp.ManufacturerId = nManufacturerId;
					oComp.ManufacturerName = cManufacturerName;
				}

				if (oGESupplierLogic.Value)
				{
					oComp.SupplierId = nSupplierId;
					oComp.SupplierName = cSupplierName;
				}
			}
		}

		// On success, each item left in aItems is announced to the view window with the SAVE
		// symbol.
		lSuccess = base.Save();

		if (lSuccess)
		{
			nCount = aItems.Len();
		
			for (i = 1; i <= nCount; i++)
			{
				oTdbViewWindow.Notify(new __Usual[] {new __Symbol("SAVE"), aItems[i-1] });
			}
		}

		return ( lSuccess);
	}

	/// <summary>
	/// Gets _ editable comps.
	/// </summary>
	public virtual __Array _EditableComps
	{
		get
		{
			__Array aReturn;
			uint i;
			uint nCount;
			__Array aComps = new __Array();

			// Builds a new array on every read, holding only components whose Editable is true; it
			// is empty when none is.
			nCount = aItems.Len();
			for (i = 1; i <=nCount; i++)
			{
				if (aItems[i-1].IsInstanceOfUsual("TDBCOMPONENT"))
				{
					TdbComponent oComp = (TdbComponent)__Usual.ToObject(aItems[i - 1]);
					if (oComp.Editable)
						aComps.AAdd(__Usual.op_Implicit(oComp));
				}
			}

			return (aReturn = aComps);
		}
	}

	/// <summary>
	/// Buttons the click.
	/// </summary>
	/// <param name="args">The control event.</param>
	public override __Usual ButtonClick(__Usual[] args)
	{
		// A missing or empty argument list is treated as NIL.
		__Usual oEvent = args != null && args.Length > 0 ? args[0] : __Usual._NIL;

		// The base handles the click first; the code below only reacts when a tick box has just
		// been cleared.
		base.ButtonClick(oEvent);

		Control oControl;

		GUIElement oSource;

		oControl = oEvent.IVarGet("Control");

		if(oControl.Empty())
			return ( __Usual._NIL);

		// Clearing the room, manufacturer or supplier box also clears the chosen value on the
		// blank component and in the matching field.
		if(oControl.Value == (__Usual) false)
		{
			oSource= oGUIElementCollection.GetGUIElementFromControl(oControl);

			if (!oSource.Empty())
			{
				if (oSource == oGERoomLogic)
				{
					ClearChooseRoom();
				}
				else if (oSource == oGEManufacturerLogic)
				{
					ClearChooseManufacturer();
				}
				else if (oSource == oGESupplierLogic)
				{
					ClearChooseSupplier();
				}
			}
		}

		return ( __Usual._NIL);
	}

	/// <summary>
	/// Clears the choose room.
	/// </summary>
	public virtual void ClearChooseRoom(__Usual[] args=null)
	{
		// ItemNoLoad is pointed at the blank component before the manager acts, as in ChooseRoom;
		// oRoom then becomes null, and Save would write that null if the box is ticked again
		// without a new choice.
		oContainer.ItemNoLoad = oDummyComp;
		oChooseManager.ClearChooseRoom(oDummyComp, oGERoom);
		oRoom = null;
	}

	/// <summary>
	/// Chooses the manufacturer.
	/// </summary>
	public virtual void ChooseManufacturer(__Usual[] args=null)
	{
		// The id and name are read back from the blank component after the manager returns; these
		// copies are what Save writes.
		oChooseManager.ChooseManufacturer(oDummyComp);
		nManufacturerId = oDummyComp.ManufacturerId;
		cManufacturerName = oDummyComp.ManufacturerName;
	}

	/// <summary>
	/// Chooses the room.
	/// </summary>
	public virtual void ChooseRoom(__Usual[] args=null)
	{
		oContainer.ItemNoLoad = oDummyComp;
		oChooseManager.ChooseRoom(oDummyComp, oGERoom);
		oRoom = oDummyComp.Room;
	}

	/// <summary>
	/// Chooses the supplier.
	/// </summary>
	public virtual void ChooseSupplier(__Usual[] args=null)
	{
		oChooseManager.ChooseSupplier(oDummyComp);
		nSupplierId = oDummyComp.SupplierId;
		cSupplierName = oDummyComp.SupplierName;
	}

	/// <summary>
	/// Clears the choose manufacturer.
	/// </summary>
	public virtual void ClearChooseManufacturer(__Usual[] args=null)
	{
		// The cleared id and name are read back from the blank component, as in
		// ChooseManufacturer.
		oChooseManager.ClearChooseManufacturer(oDummyComp);
		nManufacturerId = oDummyComp.ManufacturerId;
		cManufacturerName = oDummyComp.ManufacturerName;
	}

	/// <summary>
	/// Chooses the type.
	/// </summary>
	public virtual void ChooseType(__Usual[] args=null)
	{
		uint i, nTotal;

		nTotal = aItems.Len();
		
		// Gives the blank component the System of the first editable component; when no component
		// can be edited, it keeps the System it already had.
		for (i =1; i <= nTotal; i++)
		{
			if (aItems[i-1].IsInstanceOfUsual("TDBCOMPONENT"))
			{
				TdbComponent oComp = (TdbComponent)__Usual.ToObject(aItems[i - 1]);
				if (oComp.Editable)
				{
					oDummyComp.System = oComp.System;
					break;
				}
			}
		}

		oContainer.ItemNoLoad = oDummyComp;
		
		// The result replaces oTFMRec even when it is empty; only a non-empty one clears the
		// mandatory mark set by Save.
		oTFMRec = oChooseManager.ChooseType(oDummyComp, false);
		if(!oTFMRec.Empty())
		{
			oGEType._MarkElement(MarkType.Standard);
		}
	}

	/// <summary>
	/// Clears the choose standard component.
	/// </summary>
	public virtual void ClearChooseStandardComponent(__Usual[] args=null)
	{
		bool lPrev;

		__Array oCompsUpdated = _EditableComps;

		// The standard component is cleared on every editable component, not only on the blank
		// one.
		oChooseManager.ClearChooseStandardComponentForItems(oCompsUpdated);

		oDummyComp.StandardComponent = null;
		lPrev = this.HasChanged;
		oContainer.ReLoadProperty(new __Symbol("STANDARDCOMPONENTNAME"));
		oContainer.ReLoadProperty(new __Symbol("PRODUCTNAME"));
		oContainer.ReLoadProperty(new __Symbol("ALTERNATIVENO"));
		oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
		oContainer.ReLoadProperty(new __Symbol("SUPPLIERNAME"));
		this.HasChanged = lPrev;

		// Unlocks the four fields locked by ChooseStandardComponent.
		oGEAlternativeNumberLogic.Enable();
		oGEManufacturerLogic.Enable ();
		oGEProductNameLogic.Enable ();
		oGESupplierLogic.Enable ();
	}

	/// <summary>
	/// Clears the choose supplier.
	/// </summary>
	public virtual void ClearChooseSupplier(__Usual[] args=null)
	{
		oChooseManager.ClearChooseSupplier(oDummyComp);
		nSupplierId = oDummyComp.SupplierId;
		cSupplierName = oDummyComp.SupplierName;
	}

	/// <summary>
	/// Loads the multiple.
	/// </summary>
	/// <param name="aItems"></param>
	public override void LoadMultiple(__Array aItems)
	{
		uint nCount, i;

		// Only a call with no items resets the page: a new blank component becomes the container
		// item, the four boxes are enabled, and each row whose second entry is a tick box is
		// unticked, with its children updated to match.
		if (aItems.Empty())
		{
			oDummyComp = new TdbComponent(0, oProject);
			oContainer.Item = oDummyComp;
			oGEAlternativeNumberLogic.Enable ();
			oGEManufacturerLogic.Enable ();
			oGEProductNameLogic.Enable ();
			oGESupplierLogic.Enable ();
			var aControls = oGUIElementCollection.GUIElements;
			nCount = aControls.Len ();
			for (i = 1; i <= nCount; i++)
			{
				if (aControls.Len() >= 2 && !aControls[(int)i-1,1].IsNil && aControls[(int)i-1,1].IsInstanceOfUsual("GUIELEMENTLOGICAL"))
				{
					GUIElementLogical oElement = (GUIElementLogical)__Usual.ToObject(aControls[(int)i-1,1]);
					oElement.Control.Value = false;
					oElement.EnableDisableChildren();
				}
			}
			
			// Removes any mandatory mark left from a refused save.
			oGEType._MarkElement(MarkType.Standard);
		}
		// Items are stored in both cases, so a call with items keeps the earlier blank component
		// and tick states.
		this.aItems = aItems;
	}

	/// <summary>
	/// Set read only
	/// </summary>
	/// <returns>void</returns>
	public override void SetReadOnly(bool lValue)
	{
		uint i, nCount;
		GUIElementLogical oElement;

		// Read-only is set on the whole collection first, and then each tick box applies its own
		// state to its children again.
		oElemCollection.SetReadOnly(lValue);
		
		var aControls = oElemCollection.GUIElements;
			
		nCount = aControls.Len ();
		
		for (i = 1; i <= nCount; i++)
		{
			if (aControls.Len() >= 2 && !aControls[(int)i-1,1].IsNil && aControls[(int)i-1,1].IsInstanceOfUsual("GUIELEMENTLOGICAL"))
			{
				oElement = (GUIElementLogical)__Usual.ToObject(aControls[(int)i-1,1]);
				oElement.EnableDisableChildren();
			}
		}

		// Switching read-only resets the changed flag, so a following Save skips validation and
		// writing unless something changes afterwards.
		lHasChanged = false;

		lIsReadOnly = lValue;
	}
}
