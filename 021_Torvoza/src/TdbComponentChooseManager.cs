/*
 * Carries out the choose and clear actions of a component editing window. Each action checks the
 * record's class by name, then either shows a modal dialog (Show(3), accepted when Result is 1) or
 * blanks fields. It writes the outcome into the record, reloads the bound properties of oContainer
 * that display it, and updates the owner window's HASCHANGED through late-bound access.
 * Manufacturer and supplier share one supplier picker, and a chosen standard component can be
 * applied to many components at once, grouped by classification id.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using System.Runtime.CompilerServices;
using Vo.Library;
using Vo.ProjectLibrary;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Midafen;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbComponentChooseManager
	{
		/// <summary>
		/// Owner window, project and container come from the constructor's three positional
		/// arguments; the owner is also the parent of every dialog shown here.
		/// </summary>
		protected Window oOwnerWin;
		protected Project oProject;
		protected GUIElementDBItemContainer oContainer;

		/// <summary>
		/// Reads every supplier ordered by name, lets the user pick one in SelectSupplierDialog,
		/// and returns a two-element array {id, name}. A failed query, a cancelled dialog or an
		/// empty id all return null.
		/// </summary>
		public virtual __Array _GetSupplier(DBRecord oItem)
		{
			__Array functionReturnValue;
			SQLQuery oSql;
			SelectSupplierDialog oSearchWin;
			int nId;
            
            oSql = new SQLQuery(oProject.Connection,"SELECT s.name, s.supplier_id FROM supplier s ORDER BY s.name", null);
            if (!oSql.Success)
            {
                functionReturnValue = null;
                return functionReturnValue;
            }
			oSearchWin = new SelectSupplierDialog(oOwnerWin, Vulcan.__Usual.op_Implicit(oProject));
			oSearchWin.FillListView(oSql);
			oSearchWin.Show(3);
			// The query is closed only after the modal dialog has returned.
			oSql.Close();
			//
			if (oSearchWin.Result == 1)
			{
				//
				nId = oSearchWin.GetSelectedId();
				// An id of 0 counts as empty, so it is treated like no selection.
				if (! Functions.Empty(nId))
				{
					functionReturnValue = new __Array(new __Usual[]{nId, oSearchWin.GetSelectedName()
						});
					return functionReturnValue;
				}
			}
			// else return NIL
			functionReturnValue = null;
			return functionReturnValue;
		}

		/// <summary>
		/// Wraps the single record in a one-element array and returns whatever the multi-item
		/// version returns, null included.
		/// </summary>
		public virtual TdbStandardComponent ChooseStandardComponent(DBRecord oItem)
		{
			TdbStandardComponent functionReturnValue;
			functionReturnValue = ChooseStandardComponentForItems(new __Array(new __Usual[]{__Usual.op_Implicit(oItem)}));
			return functionReturnValue;
		}

		/// <summary>
		/// Accepts instances of TDBABSTRACTCOMPONENT or TDBSYSTEM, matched by class name. Anything
		/// else is logged and rejected, which makes the supplier and manufacturer actions do
		/// nothing.
		/// </summary>
		public virtual bool _IsValid(DBRecord oItem)
		{
			bool functionReturnValue;
			if (! Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBABSTRACTCOMPONENT") && ! Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBSYSTEM"))
			{
				Library.Functions.DebugOutput("ERROR oItem is not TdbAbstractComponent or TdbSystem: ", __Usual.op_Implicit(oItem));
				functionReturnValue = false;
				return functionReturnValue;
			}
			//
			functionReturnValue = true;
			return functionReturnValue;
		}

		/// <summary>
		/// Calls MakeUnique(true) on every element, each cast to TdbComponent, then refreshes the
		/// same five displayed properties that choosing a standard component does.
		/// </summary>
		public virtual void ClearChooseStandardComponentForItems(__Array aComponents)
		{
			uint i;
			TdbComponent oItem;
			uint nUBound;
			nUBound = Functions.ALen(aComponents);
			Library.Functions.ShowWaitCursor();
			for (i = 1; i <= nUBound; i ++)
			{
				oItem = (TdbComponent)__Usual.ToObject(aComponents.__GetElement((int)i - 1));
				oItem.MakeUnique(true);
			}
			Library.Functions.ShowNormalCursor();
			// With no container there is nothing to refresh. Otherwise the change flag is saved
			// before the reloads and written back after them, so refreshing the display neither
			// sets nor clears it.
			if (! Functions.Empty(__Usual.op_Implicit(oContainer)))
			{
				bool lOldHasChanged;
				lOldHasChanged = GetHasChanged();
				oContainer.ReLoadProperty(new __Symbol("STANDARDCOMPONENTNAME"));
				oContainer.ReLoadProperty(new __Symbol("PRODUCTNAME"));
				oContainer.ReLoadProperty(new __Symbol("ALTERNATIVENO"));
				//
				oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
				oContainer.ReLoadProperty(new __Symbol("SUPPLIERNAME"));
				SetHasChanged(lOldHasChanged);
			}
		}

		/// <summary>
		/// Uses the supplier list for the manufacturer and writes the chosen id and name into
		/// MANUFACTURERID and MANUFACTURERNAME; a cancel leaves the record and the flag untouched.
		/// </summary>
		public virtual void ChooseManufacturer(DBRecord oItem)
		{
			__Array aResult;
			if (! _IsValid(oItem))
			{
				return;
			}
			//
			aResult = _GetSupplier(oItem);
			if (! Functions.Empty(aResult))
			{
				Functions.IVarPut(oItem, "MANUFACTURERID", aResult.__GetElement(0));
				Functions.IVarPut(oItem, "MANUFACTURERNAME", aResult.__GetElement(1));
				oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
				SetHasChanged(true);
			}
		}

		/// <summary>
		/// Only TdbComponent records are handled. The room is set only when the dialog is accepted
		/// with a non-empty room, but the reloads, tooltip update and SetHasChanged(true) that
		/// follow the dialog run on every outcome.
		/// </summary>
		public virtual void ChooseRoom(DBRecord oItem, GUIElementButton oGERoom)
		{
			RoomChooseDialog oSearchWin;
			TdbComponent oComponent;
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCOMPONENT"))
			{
				oComponent = (TdbComponent) oItem;
			}
			else
			{
				Library.Functions.DebugOutput("ERROR: choosing room for non component: ", __Usual.op_Implicit(oItem));
				return;
			}
			
			oSearchWin = new RoomChooseDialog(oOwnerWin, oProject, false);
			oSearchWin.Show(3);
			//
			if (oSearchWin.Result == 1)
			{
				Room oRoom;
				oRoom = (Room) oSearchWin.ChoosenItem;
				if (! Functions.Empty(__Usual.op_Implicit(oRoom)))
				{
					oRoom.Load();
					oComponent.Room = oRoom;
				}
			}
			oContainer.ReLoadProperty(new __Symbol("ROOMFUNCNOANDARCHITECTNO"));
			//
			oGERoom.Control.ToolTipText = oComponent.RoomFuncNoAndArchitectNo;
			//
			oContainer.ReLoadProperty(new __Symbol("ROOMNAME"));
			//
			SetHasChanged(true);
		}

		/// <summary>
		/// Applies one standard component picked in a dialog to all given components and returns
		/// it. It returns null when the array is empty, the dialog is cancelled or nothing is
		/// selected. The dialog is opened with the classification id of the first editable
		/// TdbComponent in the array, or an empty id if there is none.
		/// </summary>
		public virtual TdbStandardComponent ChooseStandardComponentForItems(__Array aComponents)
		{
			TdbStandardComponent functionReturnValue;
			uint nUBound, i;
			string cOldClassificationId = "";
			TdbChooseStandardComponentDialog oDlg;
			__Array aItems;
			TdbStandardComponent oSelectedStandardComponent;
			string cClassificationId = "";
			// get first component
			nUBound = Functions.ALen(aComponents);
			if (nUBound == 0)
			{
				functionReturnValue = null;
				return functionReturnValue;
			}
			//
			for (i = 1; i <= nUBound; i ++)
			{
				// Elements that are not TdbComponent or not editable are skipped only in this
				// search; the later loop casts every element to TdbComponent.
				if (Functions.IsInstanceOfUsual(aComponents.__GetElement((int)i - 1), "TDBCOMPONENT"))
				{
					TdbComponent oComponent = (TdbComponent)__Usual.ToObject(aComponents.__GetElement((int)i - 1));
					if (oComponent.Editable)
					{
						cClassificationId = oComponent.ClassificationId;
						break;
					}
				}
			}
			//

            oDlg = new TdbChooseStandardComponentDialog(oOwnerWin, __Usual.op_Implicit(oProject), cClassificationId); // es wird ggf eine Auswahl gezeigt

            oDlg.Show(3);
            if (oDlg.Result == 1)
            {
                aItems = oDlg.SelectedItems;
            }
            else
            {
                functionReturnValue = null;
                return functionReturnValue;
            }
			//
			if (Functions.ALen(aItems) == 0)
			{
				functionReturnValue = null;
				return functionReturnValue;
			}
			// When several items are selected, only the first is used.
			oSelectedStandardComponent = (TdbStandardComponent)__Usual.ToObject(aItems.__GetElement(0));
			//
			Library.Functions.ShowWaitCursor();
			// sort the components by classification id
			Functions.ASort(aComponents, __Usual._NIL, __Usual._NIL, new ClassificationIdComparer());

            // cache: remember the id of the last TdbComponentClassification appearing in the aComponents
            cOldClassificationId = "";

			// The array was sorted in place by classification id, so equal ids sit together. The
			// first component of each run gets MakeStandard with lDoMakeUnique true and the rest
			// false. For ids B, A, B the sorted order is A, B, B and the calls pass true, true,
			// false.
			for (i = 1; i <= nUBound; i ++)
			{
                TdbComponent myComponent = (TdbComponent)__Usual.ToObject(aComponents.__GetElement((int)i - 1));


                if (myComponent.ClassificationId != cOldClassificationId)
                {
                    myComponent.MakeStandard(oSelectedStandardComponent, true); // lDoMakeUnique
                    cOldClassificationId = myComponent.ClassificationId;
                    
                } else {

                    myComponent.MakeStandard(oSelectedStandardComponent, false); // lDoMakeUnique = false, sonst muessen fuer diesen Kommunikations-TdbSystem die bereits selektierten Elemente wieder deselektiert werden
                }
			}
			Library.Functions.ShowNormalCursor();
			// Same guarded refresh as in ClearChooseStandardComponentForItems: the change flag is
			// kept as it was before the reloads.
			if (! Functions.Empty(__Usual.op_Implicit(oContainer)))
			{
				bool lOldHasChanged;
				lOldHasChanged = GetHasChanged();
				oContainer.ReLoadProperty(new __Symbol("STANDARDCOMPONENTNAME"));
				oContainer.ReLoadProperty(new __Symbol("PRODUCTNAME"));
				oContainer.ReLoadProperty(new __Symbol("ALTERNATIVENO"));
				//
				oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
				oContainer.ReLoadProperty(new __Symbol("SUPPLIERNAME"));
				SetHasChanged(lOldHasChanged);
			}
			functionReturnValue = oSelectedStandardComponent;
			return functionReturnValue;
		}

		/// <summary>
		/// Same flow as ChooseManufacturer, writing SUPPLIERID and SUPPLIERNAME instead.
		/// </summary>
		public virtual void ChooseSupplier(DBRecord oItem)
		{
			__Array aResult;
			if (! _IsValid(oItem))
			{
				return;
			}
			//
			aResult = _GetSupplier(oItem);
			if (! Functions.Empty(aResult))
			{
				Functions.IVarPut(oItem, "SUPPLIERID", aResult.__GetElement(0));
				Functions.IVarPut(oItem, "SUPPLIERNAME", aResult.__GetElement(1));
				oContainer.ReLoadProperty(new __Symbol("SUPPLIERNAME"));
				SetHasChanged(true);
			}
		}

		/// <summary>
		/// Acts only when MANUFACTURERID is non-empty, resetting it to 0 and the name to an empty
		/// string; an already empty id leaves the change flag as it is.
		/// </summary>
		public virtual void ClearChooseManufacturer(DBRecord oItem)
		{
			if (! _IsValid(oItem))
			{
				return;
			}
			if (! Functions.Empty(Functions.IVarGet(oItem, "MANUFACTURERID")))
			{
				Functions.IVarPut(oItem, "MANUFACTURERID", 0);
				Functions.IVarPut(oItem, "MANUFACTURERNAME", "");
				oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
				SetHasChanged(true);
			}
		}

        /// <summary>
        /// Lets the user pick a classification, with the dialog filtered by the component's System,
        /// then sets it on the component and returns it. A non-component, a cancel or an empty
        /// selection returns null without changes.
        /// </summary>
        public virtual TdbComponentClassificationRecord ChooseType(DBRecord oItem, bool lReloadName)
        {

            TdbComponentClassificationRecord functionReturnValue;
            TdbChooseComponentTypeDialog oDlg;
            TdbComponent oComponent;

            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCOMPONENT"))
            {

                oComponent = (TdbComponent) oItem; 

            }
            else {
                Library.Functions.DebugOutput("ERROR: choosing type for non component: ", __Usual.op_Implicit(oItem));
                functionReturnValue = null;
                return functionReturnValue;
            }

			oDlg = new TdbChooseComponentTypeDialog(oOwnerWin, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oComponent.System)); // es wird eine filtered Auswahl gezeigt
			oDlg.Show(3);
			if (oDlg.Result == 1)
			{
				__Array aItems;
				TdbComponentClassificationRecord oSelectedTdbComponentClassificationRecord;
				//
				aItems = oDlg.SelectedItems;
				if (Functions.ALen(aItems) != 0)
				{
					oSelectedTdbComponentClassificationRecord = (TdbComponentClassificationRecord)__Usual.ToObject(aItems.__GetElement(0));
					//
					oComponent.ClassificationRec = oSelectedTdbComponentClassificationRecord;
					if (lReloadName)
					{
						// kopiere die TypeBezeichnung zur Komp-Bezeichnung
						oComponent.Name = oSelectedTdbComponentClassificationRecord.NameSuggestion;
						oContainer.ReLoadProperty(new __Symbol("NAME"));
					}
					// These two reloads and the changed flag follow every accepted selection,
					// whether or not the name was replaced.
					oContainer.ReLoadProperty(new __Symbol("CLASSIFICATIONID"));
					oContainer.ReLoadProperty(new __Symbol("CLASSIFICATIONNAME"));
					SetHasChanged(true);
					functionReturnValue = oSelectedTdbComponentClassificationRecord;
					return functionReturnValue;
				}
			}
			functionReturnValue = null;
			return functionReturnValue;
		}

		/// <summary>
		/// Clears the room only when the component has a room id; otherwise neither the display nor
		/// the change flag is touched.
		/// </summary>
		public virtual void ClearChooseRoom(DBRecord oItem, GUIElementButton oGERoom)
		{
			TdbComponent oComponent;
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCOMPONENT"))
			{
				oComponent = (TdbComponent) oItem;
			}
			else
			{
				Library.Functions.DebugOutput("ERROR: clearing room for non component: ", __Usual.op_Implicit(oItem));
				return;
			}
			
			if (! Functions.Empty(oComponent.RoomId))
			{
				oComponent.Room = null;
				//
				oContainer.ReLoadProperty(new __Symbol("ROOMFUNCNOANDARCHITECTNO"));
				oGERoom.Control.ToolTipText = "";
				//
				oContainer.ReLoadProperty(new __Symbol("ROOMNAME"));
				//
				SetHasChanged(true);
			}
		}


		/// <summary>
		/// Single-record form of ClearChooseStandardComponentForItems.
		/// </summary>
		public virtual void ClearChooseStandardComponent(DBRecord oItem)
		{
			ClearChooseStandardComponentForItems(new __Array(new __Usual[]{__Usual.op_Implicit(oItem)}));
		}

		/// <summary>
		/// Mirror of ClearChooseManufacturer for SUPPLIERID and SUPPLIERNAME.
		/// </summary>
		public virtual void ClearChooseSupplier(DBRecord oItem)
		{
			if (! _IsValid(oItem))
			{
				return;
			}
			if (! Functions.Empty(Functions.IVarGet(oItem, "SUPPLIERID")))
			{
				Functions.IVarPut(oItem, "SUPPLIERID", 0);
				Functions.IVarPut(oItem, "SUPPLIERNAME", "");
				oContainer.ReLoadProperty(new __Symbol("SUPPLIERNAME"));
				SetHasChanged(true);
			}
		}

        /// <summary>
        /// Reads HASCHANGED from the owner window when it exposes that access, and reports false
        /// when it does not.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool GetHasChanged(params __Usual[] a)
        {
            bool functionReturnValue = default(bool);
            if ((bool)Functions.IsAccess(oOwnerWin, "HASCHANGED"))
            {
                functionReturnValue = (bool)Functions.IVarGet(oOwnerWin, "HASCHANGED");
            }
            else
            {
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Arguments are positional: owner window, project, container. Any left out keep a default
        /// usual before being cast.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oOwnerWin", "oProject", "oContainer" })]
        public TdbComponentChooseManager(params __Usual[] a)
		{
			__Usual uOwnerWin = default(__Usual), uProject = default(__Usual), uContainer = default(__Usual);
			if (a != null && a.Length > 0)
			{
				uOwnerWin = a[0];
				if (a.Length > 1)
				{
					uProject = a[1];
					if (a.Length > 2)
					{
						uContainer = a[2];
					}
				}
			}
			this.oOwnerWin = (Window)__Usual.ToObject(uOwnerWin);
			this.oProject = (Project)__Usual.ToObject(uProject);
			this.oContainer = (GUIElementDBItemContainer)__Usual.ToObject(uContainer);
		}

		/// <summary>
		/// Writes HASCHANGED only if the owner window has an assign for it; otherwise the call does
		/// nothing.
		/// </summary>
		public virtual void SetHasChanged(bool lVal)
		{
			if ((bool) Functions.IsAssign(oOwnerWin, "HASCHANGED"))
			{
				Functions.IVarPut(oOwnerWin, "HASCHANGED", lVal);
			}
		}

		/// <summary>
		/// Ordering codeblock for ASort. Given two components, it returns whether the first one's
		/// ClassificationId is less than or equal to the second's, so ASort puts lower ids first.
		/// </summary>
		private sealed class ClassificationIdComparer : Codeblock
		{
			internal ClassificationIdComparer() : base(2)
			{
			}

			public override __Usual Eval(params __Usual[] a)
			{
				__Usual x = Codeblock._BlockArg(a, 0);
				__Usual y = Codeblock._BlockArg(a, 1);
				return (__Usual)(Functions.IVarGet(__Usual.ToObject(x), "ClassificationId") <= Functions.IVarGet(__Usual.ToObject(y), "ClassificationId"));
			}
		}
	}
