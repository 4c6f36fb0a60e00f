/*
 * Shows the article occurrences of one room as a list on an RFP tab page. DrawControls builds the
 * list once and rebuilds its columns and icons on each call, then sets lControlsDrawn; Load fills
 * the list only after that flag is set, by passing the room to LoadFromItem. The last room given
 * is kept in oRoom, so a later column-settings change and OpenEquipmentList work on that room. The
 * menu, double-click and icon handlers all act on the row selected in oListWindow.
 */
using Torvoza.Galtenix.Classes;
using Vo.Library;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using System;
using Vo.ProjectLibrary;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Languages;
using OccurrenceListWindow = eGaltenix.OccurrenceListWindow;

	public class AbstractRoomEquipmentInRFPListWindow : TabDialogPage
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as the RFP windows make their EQUIPMENT page: the project its list, columns
		/// and loads use; the list itself is made when the page is first drawn (DrawControls).
		/// </summary>
		public AbstractRoomEquipmentInRFPListWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
		}




        #region protected access

        /// <summary>
        /// Created on the first DrawControls call and reused afterwards; while it is empty,
        /// LoadFromItem stores the room but loads nothing.
        /// </summary>
        protected DBRecordListWindow2 oListWindow;
        protected Project oProject;
        /// <summary>
        /// Room from the latest LoadFromItem call, kept for reloads in Notify and for
        /// OpenEquipmentList.
        /// </summary>
        protected AbstractRoom oRoom;

        #endregion





        #region ClassCode
        /// <summary>
        /// Empty hook that DrawControls calls after the fixed and dynamic columns; a subclass can
        /// append columns here.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual  void AddSpecialColumn(params __Usual[] args)
            
        {
        }

        public virtual __Usual DoGetListItemDesc(ArticleOccurrence oAO,string cDefaultName)
            
        {
            // Wraps the occurrence in a room-specific description object.
            return __Usual.op_Implicit(new RoomArticleOccurrenceListItemDesc(oAO));
        }

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual  void ArticleMenuOpenArticle(params __Usual[] args)
		{
			AbstractRoomArticleOccurrence oArticleOccurrence;
			ArticleManager oArticleManager;
			oArticleManager = (ArticleManager)oProject.ArticleManager;

			// A selected record that is not an AbstractRoomArticleOccurrence makes this C# cast
			// throw; no selection gives null, which the Empty check then skips.
			oArticleOccurrence = (AbstractRoomArticleOccurrence)oListWindow.GetSelectedDBRecord();

			if (!Functions.Empty(__Usual.op_Implicit((object)oArticleOccurrence)))
			{
				// The check is by class name, so RoomArticleOccurrence and its subclasses open
				// through the occurrence, and any other occurrence opens only its article.
				if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oArticleOccurrence), "ROOMARTICLEOCCURRENCE"))
				{
					oArticleManager.OpenArticleFromOccurrence((RoomArticleOccurrence)oArticleOccurrence, oListWindow);
				}
				else
				{
					oArticleManager.OpenArticle(oArticleOccurrence.Article, oListWindow);
				}
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override  void DrawControls(params __Usual[] args)
		{
			base.DrawControls();
			if (Functions.Empty((object)oListWindow))
			{
				// Built only once; later calls reuse the same window and just rebuild its columns
				// below.
				oListWindow = new OccurrenceListWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
			}
			oListWindow.ClearColumns();
			oListWindow.DeleteAllColumns();
			oListWindow.SetProperties(new DBRecordListWindowProperties
			{
				cUniqueSavedListColumnsKey = Functions.Symbol2String((__Symbol)Functions.ClassName(this))
			});
			oListWindow.OwnerAlignment = (__Usual)10;
			// Menu ids 1387 and 1069 are the items that DoMenuInit enables or disables for the
			// selected row.
			oListWindow.ListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu(
					(__Usual)new __Array(new __Usual[] { (__Usual)1069, (__Usual)1387, (__Usual)1320 }),
					__Usual.op_Implicit(oProject), (__Usual)3, (__Usual)3);
			__Array cArticleColumns;
			cArticleColumns = new __Array(new __Usual[]{(__Usual)new __Symbol("ARTICLENUMBER"),(__Usual)new __Symbol("NAME")});

			__Array cEquipmentColumns;
			cEquipmentColumns = new __Array(new __Usual[]{(__Usual)new __Symbol("RESPONSIBILITY"),(__Usual)new __Symbol("BUDGETGROUP"),(__Usual)new __Symbol("BIPTEXT")});

			__Array aDynCols;

            ArticleManager oArticleManager;
			oArticleManager=(ArticleManager)oProject.ArticleManager;

			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_ARTICLE_NO")}:", new __Symbol("ARTICLENUMBER"), 12, "C", 1);
			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_NAME")}:", new __Symbol("NAME"), 18, "C", 3);
			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_EQUIPMENT_LIST")}:", new __Symbol("EQUIPMENTLISTNAME"), 15, "C", 1);
			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_QUANTITY")}:", new __Symbol("QUANTITY"), 5, "I", 3);
			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_PRIORITY")}:", new __Symbol("PRIORITY"), 6, "C", 3);
			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_NUMBER")}:", new __Symbol("CLASSIFICATIONNUMBER"), 12, "C", 4);
			// The article manager returns extra columns from the article and equipment field sets.
			aDynCols = oArticleManager.DbRecordColumnsVAR(cArticleColumns, cEquipmentColumns);
			uint nColumnCount = Functions.ALen(aDynCols);
			// The loop counts from 1 to match ALen, and __GetElement is zero-based, hence nIndex -
			// 1.
			for (uint nIndex = 1; nIndex <= nColumnCount; nIndex++)
			{
				DBRecordListColumn oColumn = (DBRecordListColumn)__Usual.ToObject(aDynCols.__GetElement((int)nIndex - 1));
				// Each dynamic column reads its value through GETARTICLEATTRIBUTE, given the
				// column's own symbol, rather than from a fixed field.
				oListWindow.AddMethodColumn(oColumn.Name, new __Symbol("GETARTICLEATTRIBUTE"), (__Usual)oColumn.NameSym, oColumn.Width, oColumn.Type, oColumn.IncludeOption);
			}
			oListWindow.AddSimpleColumn(Language.GetLang("LANG_OWNER"), new __Symbol("OWNER"), 6, "C", 4);
			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_STATUS")}:", new __Symbol("STATUS"), 15, "C", 3);
			oListWindow.AddSimpleColumn($"{Language.GetLang("LANG_COMMENT")}:", new __Symbol("COMMENT"), 15, "C", 3);
			AddSpecialColumn();
			// The order of the Add calls sets the icon indexes that GetImageIndex returns, 0 for
			// the first icon.
			ImageList oImageList = new ImageList((__Usual)13, new Dimension((__Usual)16, (__Usual)16), __Usual._NIL, (__Usual)33);
			oImageList.Add(new Icon(new Resource_IDT_NOTE()));
			oImageList.Add(new Icon(new Resource_IDT_TENDER()));
			oImageList.Add(new Icon(new Resource_IDT_OFFER()));
			oImageList.Add(new Icon(new Resource_IDT_AGREEMENT()));
			oImageList.Add(new Icon(new Resource_IDT_ORDER()));
			oImageList.Add(new Icon(new Resource_IDT_ADDORDER()));
			oImageList.Add(new Icon(new Resource_IDT_WARNING_OVERLAY()));
			oImageList.Add(new Icon(new Resource_blank()));
			oImageList.Add(new Icon(new Resource_IDT_Y()));
			oImageList.Add(new Icon(new Resource_IDT_PACKAGE()));
			oImageList.Add(new Icon(new Resource_IDT_PACKAGE()));
			oImageList.Add(new Icon(new Resource_IDT_PACKAGE_ERROR()));
			oImageList.Add(new Icon(new Resource_IDT_PACKAGE_OK()));
			oListWindow.ListView.SmallImageList = (__Usual)oImageList;
			oListWindow.BuildListView();
			((FixedSplitWindow)oListWindow).Show();
			// Load checks this flag, so rows are loaded only after the columns exist.
			lControlsDrawn = true;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenu" })]
		public virtual  __Usual DoMenuInit(params __Usual[] args)
		{


#region Default Values
__Usual oMenu;
if (args != null && args.Length > 0)
oMenu = args[0];
 else
oMenu = default(__Usual);

#endregion

			
			ArticleOccurrence oArticleOccurrence;
			oArticleOccurrence = (ArticleOccurrence)oListWindow.GetSelectedDBRecord();
			// With no selection, both items are disabled and the method returns early.
			if (Functions.Empty(__Usual.op_Implicit((object)oArticleOccurrence)))        
			{
				Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)1387 });
				Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)1069 });
				return __Usual.op_Implicit((object)null);
			}
			
			// Item 1387 needs an equipment list type and item 1069 needs an article, the same
			// fields that OpenEquipmentList and ArticleMenuOpenArticle use.
			if (Functions.Empty(__Usual.op_Implicit((object)oArticleOccurrence.ListType)))
			{
				Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)1387 });
			}
			else
			{
				Functions.__InternalSend(oMenu, "EnableItem", new __Usual[] { (__Usual)1387 });
			}
			if (Functions.Empty(__Usual.op_Implicit((object)oArticleOccurrence.Article)))
			{
				Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)1069 });
			}
			else
			{
				Functions.__InternalSend(oMenu, "EnableItem", new __Usual[] { (__Usual)1069 });
			}
			return __Usual.op_Implicit((object)null);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual  void EditOccurrence(params __Usual[] args)
		{
            // Editing a row does the same as the open-article menu command.
            ArticleMenuOpenArticle();
		}

		public virtual Int32 GetImageIndex(DBRecord oItem)
            
		{

			// IFC occurrences choose their icon from the drawn count against the quantity. For
			// example, NoDrawn 2 and Quantity 5 gives 1, NoDrawn 3 and Quantity 0 gives 2, and
			// NoDrawn 4 and Quantity 4 gives 3.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCROOMARTICLEOCCURRENCE"))
            {
                var value = (IfcRoomArticleOccurrence)oItem;
                if (value.NoDrawn > 0)
                {
                    if (value.Quantity == 0)
                        return 2;
                    else if (value.Quantity != value.NoDrawn)
                        return 1;
                    else
                        return 3;
                }
                else if (!value.ArticleToBeDrawn)
                {
                    // Nothing is drawn and the article is not meant to be drawn, so 99 is
                    // returned.
                    return 99;
                }
                else
                {
                    // Reached when NoDrawn is 0 or less and the article is still to be drawn.
                    // Quantity 0 with NoDrawn 0 counts as equal and gives 3, and any other
                    // quantity gives 1.
                    if (value.Quantity != value.NoDrawn)
                        return 1;
                    if (value.Quantity == value.NoDrawn)
                        return 3;
                }
            }
            else if ((int)((AbstractRoomArticleOccurrence)oItem).StatusIconIndex >= 2)
                return (Int32)((AbstractRoomArticleOccurrence)oItem).StatusIconIndex;
            else if (!Functions.Empty((__Usual) ((AbstractRoomArticleOccurrence)oItem).Comment))
                return 0;
			
			return 99;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual  void OpenEquipmentList(params __Usual[] args)
		{
            ArticleOccurrence oArticleOccurrence;
			RoomManager oRoomManager;
			oArticleOccurrence = (ArticleOccurrence)oListWindow.GetSelectedDBRecord();
			// Returns without acting when no row is selected or the row has no list type.
			if (Functions.Empty(__Usual.op_Implicit((object)oArticleOccurrence)) || Functions.Empty(__Usual.op_Implicit((object)oArticleOccurrence.ListType)))
            {
                return;
            }
			oRoomManager = (RoomManager)oProject.RoomManager;
			// Opens the quantity window for the room last loaded, not for a room taken from the
			// row.
			oRoomManager.OpenRoomArticleQuantityWindow(oRoom, (ListWindowCommon)null, oArticleOccurrence.ListType, false);
		}

		public virtual Boolean LoadFromItem(AbstractRoom oRoom,Boolean lForceReload)
            
		{
			// The room is stored even when nothing can be loaded, so Notify can reload it after
			// the list exists.
			this.oRoom = oRoom;
			if (!Functions.Empty((object)oListWindow) && !Functions.Empty(__Usual.op_Implicit((object)this.oRoom)))
			{
				// The query parts are built from the current columns, so the loaded occurrences
				// carry the data the dynamic columns need; this is why a column change forces a
				// reload.
				FieldQueryParts oQueryParts = AbstractDynamicDBRecordColumnByMethod.CreateDynDataQueryParts(oListWindow.Columns);
				oListWindow.Items = oRoom.GetArticleOccurrences(true, oQueryParts, (EquipmentListType)null);
				return true;
			}
			return false;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
		public override __Usual Notify(params __Usual[] args)
            
		{
#region Default Values
__Usual sEvent;
if (args != null && args.Length > 0)
sEvent = args[0];
 else
sEvent = default(__Usual);

__Usual uReturn;
#endregion

			// Any other event is ignored and NIL is returned.
			if (sEvent == (__Usual)new __Symbol("COLUMNSETTINGSCHANGED"))
			{
				LoadFromItem(oRoom, true);
			}
			uReturn = __Usual._NIL;
			return uReturn;

		}

		public override Boolean Load(FieldDataManager oFieldDataManager,Boolean lForceReload)
            
		{
			// The base load always gets false, whatever lForceReload is.
			base.Load(oFieldDataManager, false);
			// Before DrawControls has run, or without a manager or item, the list stays unfilled,
			// yet true is still returned.
			if (lControlsDrawn && !Functions.Empty(__Usual.op_Implicit((object)oFieldDataManager)) && !Functions.Empty(__Usual.op_Implicit((object)oFieldDataManager.Item)))
			{
				LoadFromItem((AbstractRoom)oFieldDataManager.Item, true);
				return true;
			}
			return true;
		}

        #endregion
    }
