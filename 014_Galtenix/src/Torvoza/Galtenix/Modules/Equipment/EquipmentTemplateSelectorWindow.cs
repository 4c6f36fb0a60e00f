/*
 * Shows the equipment templates (standard_room rows of template type E) for one equipment list
 * type and decides which actions the current user may take on them. The constructor works out a
 * permission flag once, hands it to the context menu, and then fills the list. MenuInit reads the
 * same flag each time it runs to enable or disable the template commands. _BuildQuery assembles
 * the list's SQL with positional placeholders and appends each bound value to aParams in the same
 * order as its placeholder.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vo.ProjectLibrary;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Domain;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using TemplateWindow = Torvoza.Galtenix.Desktop.TemplateWindow;
using TemplateSelectorWindow = Torvoza.Galtenix.Desktop.TemplateSelectorWindow;

namespace Torvoza.Galtenix.Modules.Equipment
{
	public class EquipmentTemplateSelectorWindow:TemplateSelectorWindow
	{
		/// <summary>
		/// Equipment list type whose templates are listed; its Id is stored on new templates and
		/// used as a filter in both queries.
		/// </summary>
		private EquipmentListType oEquipmentListType;

		/// <summary>
		/// Computed only in the constructor, then passed to the context menu and read by MenuInit,
		/// so a later change to the user's rights does not update it.
		/// </summary>
		private bool lHasLimitedPermission;
		
		public EquipmentTemplateSelectorWindow(TemplateWindow oOwner,Project oProject,EquipmentListType oEquipmentListType):base(oOwner,oProject)
		{
			lHasLimitedPermission = false;
			// With no responsibilities the user's EquipmentRights value decides: for example, 1 or
			// 2 sets the flag and 3 does not.
			if(oEquipmentListType.Responsibilities.Count == 0)
			{
				lHasLimitedPermission = (int)this.oProject.User.EquipmentRights <= 2;
			}
			else
			{
				string rI;
				// Otherwise permission level 2 on one responsibility is enough, and the loop stops
				// at the first match. The finally block disposes the enumerator if it supports
				// IDisposable, as a foreach would.
				IEnumerator rK = ((IEnumerable)oEquipmentListType.Responsibilities).GetEnumerator();
				try
				{
					while(rK.MoveNext())
					{
						rI = (string)rK.Current;
						if( this.oProject.User.HasResponsibilityPermission(rI,2)) 
						{
							lHasLimitedPermission = true;
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable = rK as IDisposable;
					if(rK is IDisposable)
					{
						disposable.Dispose();
					}
				}
			}


			this.oEquipmentListType = oEquipmentListType;

			// Add context menu
            this.Menu = new EquipmentTemplateContextMenu(oProject, 2, lHasLimitedPermission);
            this.ListView.ContextMenu = this.Menu;
            // The toolbar is read late-bound from the menu's Toolbar instance variable.
            this.ToolBar = (Vulcan.VO.ToolBar)IVarGet(__Usual.ToObject(this.Menu), "Toolbar");


			// Initial query with one placeholder for the equipment list type id. The image list is
			// built before the refresh, so the icons are in place when rows are added.
			this.cQuery = 
				"SELECT * FROM standard_room WHERE template_type='E' " + 
				"AND equipment_list_type_id = ? " + 
				"ORDER BY room_func_no";
			
			this.PopulateImageList();
			this.RefreshListView();
		}

		public override void AddMenuCommand()
		{
			// Id 0 makes a new record. It is added to the list only if Save succeeds, so a failed
			// save leaves the list unchanged.
			StandardRoom oStandardRoom = new StandardRoom(0,this.oProject);
			oStandardRoom.TemplateType = this.TemplateType;
			oStandardRoom.EquipmentListTypeId = this.oEquipmentListType.Id;

			if(oStandardRoom.Save())
				this.Add(oStandardRoom);
		}

		public override void Delete( params __Usual[] a)
		{
            // Only EquipmentRights value 1 may delete; with any other value the call does nothing
            // and shows no message.
            if ((int)oProject.User.EquipmentRights == 1)
			    base.Delete();
		}

		public virtual void CopyEquipmentTemplate()
		{
            // Copying needs a selected template and EquipmentRights value 1; otherwise nothing
            // happens.
            if (!Empty(__Usual.op_Implicit(oSelectedStandardRoom)) && (int)oProject.User.EquipmentRights == 1)
			    CopyTemplate(oSelectedStandardRoom.ID, oSelectedStandardRoom.Name);
		}

		public override string TemplateType
		{
			get	{ return "E"; }
		}

		public override int GetImageIndex(DBRecord oItem)
		{
			// A template with a non-empty note gets image index 2. Every other record, including
			// any that is not a StandardRoom, gets 99.
			if (IsInstanceOf(oItem, "STANDARDROOM") && 
				!Empty(((StandardRoom)oItem).Note))
				return 2;

			return 99;
		}

		public override __Usual MenuInit(params __Usual[] a)
		{
		    __Usual oME = default(__Usual);
			// The first argument is an object whose Menu instance variable holds the menu to
			// update; with no arguments oME stays NIL.
			if (a != null && a.Length >= 1)
				oME = a[0];

			var oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));

			// With a selection, 1126 and 1090 are enabled and the other four follow
			// lHasLimitedPermission. With no selection, 1137 is the only one of these six left
			// enabled.
			if (!Empty(GetSelectedItem()))
			{
				// Limited permissions!
				if(this.lHasLimitedPermission)
				{
					oMenu.EnableItem(1137);
					oMenu.EnableItem(1138);
					oMenu.EnableItem(1383);	
					oMenu.EnableItem(1163);
				}
				else
				{
					oMenu.DisableItem(1137);
					oMenu.DisableItem(1138);
					oMenu.DisableItem(1383);	
					oMenu.DisableItem(1163);
				}

				oMenu.EnableItem(1126);
				oMenu.EnableItem(1090);
			}
			else
			{
				oMenu.EnableItem(1137);
				oMenu.DisableItem(1138);
				oMenu.DisableItem(1383);	
				oMenu.DisableItem(1163);
				oMenu.DisableItem(1126);
				oMenu.DisableItem(1090);
			}

			return __Usual._NIL;
		}

		public virtual void PopulateImageList(params __Usual[] a)
		{
			// Small 16x16 images for the list view; the list is assigned to the ListView only
			// after both icons and the overlay are set up.
			Vulcan.VO.ImageList oImageList = new Vulcan.VO.ImageList(1,new Vulcan.VO.Dimension(16, 16), __Usual._NIL , 33);
			
			oImageList.Add(new Vulcan.VO.Icon(5));					// 0
			oImageList.Add(new Vulcan.VO.Icon(new Resource_IDT_NOTE()));				// 1
			
			oImageList.CreateOverlayImage(10, 1);
			this.ListView.SmallImageList = oImageList;
		}

		public override string _BuildQuery(LevelItem oLevel, __Array aOnlyRooms, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
		{
		    QueryPartsResult oQueryPartsResult;
			string cQuery = "";
			string cTmp = "";
					
			// The advanced-search parts may be empty; then only the base table, the template
			// filter and the optional filters below are used.
			oQueryPartsResult = _BuildQueryParts((QueryPartsResult)oAdvancedSearchRes);
	
			cQuery = String.Concat("SELECT * ", (Empty(__Usual.op_Implicit(oQueryPartsResult)) ? "" : oQueryPartsResult.SelectPart), 
								   		 " FROM standard_room r ");
			
			// Each SQL part is appended together with its parameters, keeping aParams in
			// placeholder order: from parameters, left-join parameters, template type and list id,
			// search terms, then room ids.
			if (!Empty(__Usual.op_Implicit(oQueryPartsResult)))
			{
				cQuery = String.Concat(cQuery, oQueryPartsResult.FromPart);		
				global::Library.Functions.AAppend(aParams, oQueryPartsResult.FromParams);
			}

			if (!Empty(__Usual.op_Implicit(oQueryPartsResult)))
			{	
				cQuery = String.Concat(cQuery, oQueryPartsResult.LeftFromPart);	
				global::Library.Functions.AAppend(aParams, oQueryPartsResult.LeftFromParams);
			}

			if (Empty(this.TemplateType))
			    cQuery = String.Concat(cQuery, " WHERE r.template_type IS NULL ");
			else
			{
			    cQuery = String.Concat(cQuery, " WHERE r.template_type = ? AND r.equipment_list_type_id = ? ");
			    AAdd(aParams, TemplateType);
			    AAdd(aParams, oEquipmentListType.Id);
			}

			if (!Empty(cSearchClause))
			{
				// A * wildcard becomes %, and the term is wrapped in % and bound three times, once
				// for each ILIKE. For example, ab*c becomes %ab%c%.
				cTmp = StrTran(cSearchClause, "*", "%");
				cQuery = String.Concat(cQuery, "AND (r.room_func_no ILIKE ? OR " +
					"r.name ILIKE ? OR r.room_note ILIKE ?)");
				AAdd(aParams, String.Concat("%", cTmp, "%"));
				AAdd(aParams, String.Concat("%", cTmp, "%"));
				AAdd(aParams, String.Concat("%", cTmp, "%"));
			}

			if (!Empty(aOnlyRooms))
			{
				// One placeholder per room: three rooms give " AND (r.id=? OR r.id=? OR r.id=?)".
				// The Empty check keeps ALen minus one from underflowing on an empty array.
				cQuery = String.Concat(cQuery,
									   " AND (r.id=? ", 
						    		   Replicate(" OR r.id=?", ALen(aOnlyRooms) - 1u), 
						    		   ")");

				AEval(aOnlyRooms, new AddRoomIdBlock(aParams));
			}
	
			return String.Concat(cQuery, " ORDER BY r.room_func_no");
		}

		/// <summary>
		/// Codeblock passed to AEval. For each element it reads the ID instance variable and
		/// appends the value to the shared aParams array.
		/// </summary>
		private sealed class AddRoomIdBlock : Codeblock
		{
			private readonly __Array aParams;

			internal AddRoomIdBlock(__Array aParams) : base(1)
			{
				this.aParams = aParams;
			}

			public override __Usual Eval(params __Usual[] a)
			{
				__Usual r = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;
				return AAdd(aParams, IVarGet(__Usual.ToObject(r), "ID"));
			}
		}
	}
}
