/*
 * Lists the rooms in which the articles of a tender group occur, one row per room-article
 * occurrence labelled by the room's function number, and lets a row open the room's article
 * quantity window. GetOccurrenceObjectsFromItem picks the occurrences from the article or offered
 * article shown, filtered by the tender group held in oArticleWin's Item, and GetListItemDesc
 * turns each occurrence into a row. DoOpen and MenuInit test the same condition on the selected
 * record: it must be a room-article occurrence with a non-empty list type. Menu item 1076 is
 * therefore enabled under the same condition DoOpen uses to open the quantity window.
 */
using Vo.Library;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Domain;
using Room = Torvoza.Galtenix.Classes.Room;
using Languages;
using VulcanRTFuncs;

namespace Vo.ProjectLibrary
{
    /// <summary>
    ///    The TenderGroupOIRWin class.
    /// </summary>
    public class TenderGroupOIRWin : global::Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow
    {
        public TenderGroupOIRWin(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// OpenRoomArticleQuantityWindow hands the work to this manager and uses it without a
        /// check.
        /// </summary>
        protected RoomManager oManager = null;
        /// <summary>
        /// Overridden with an empty body, so a delete request on this window does nothing.
        /// </summary>
        public override void Delete(params Vulcan.__Usual[] a)
        {
        }
        /// <summary>
        /// The oItem argument is not read; only the record selected in the list decides. It must be
        /// a room-article occurrence whose ListType is not empty, and any other selection opens
        /// nothing.
        /// </summary>
        public override void DoOpen(global::Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(GetSelectedDBRecord()), "ROOMARTICLEOCCURRENCE"))
            {
                global::Torvoza.Galtenix.Classes.RoomArticleOccurrence RoomArticleOccurrence = (global::Torvoza.Galtenix.Classes.RoomArticleOccurrence)GetSelectedDBRecord();
                if (!Functions.Empty(Vulcan.__Usual.op_Implicit(((global::Torvoza.Galtenix.Classes.Occurrence)RoomArticleOccurrence).ListType)))
                {
                    OpenRoomArticleQuantityWindow();
                }
            }
        }
        /// <summary>
        /// Arguments follow VO's (oItem, cDefaultName) form, but only the first is used and it is
        /// cast to RoomArticleOccurrence. The row's text is the room's function number and its
        /// value the room, so two occurrences in one room show the same label.
        /// </summary>
        public override Vulcan.__Usual GetListItemDesc(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual r;
            Vulcan.__Usual oItem = default(Vulcan.__Usual);
            Vulcan.__Usual cDefaultName = default(Vulcan.__Usual);
            if (a != null)
            {
                if (a.Length > 0)
                {
                    oItem = (Vulcan.__Usual)(a[0]);
                }
                if (a.Length > 1)
                {
                    cDefaultName = (Vulcan.__Usual)(a[1]);
                }
            }
            global::Torvoza.Galtenix.Classes.RoomArticleOccurrence oOccurrence = (global::Torvoza.Galtenix.Classes.RoomArticleOccurrence)(Vulcan.__Usual.ToObject(oItem));
            global::Torvoza.Galtenix.Classes.Room oRoom = (Room)(oOccurrence.OccursIn);
            r = Vulcan.__Usual.op_Implicit(new global::Torvoza.Galtenix.Classes.DBRecordListItemDesc((Vulcan.__Usual)(oRoom.RoomFunctionNumber), Vulcan.__Usual.op_Implicit(oRoom)));
            return r;
        }
        public override void OpenRoomArticleQuantityWindow(params Vulcan.__Usual[] a)
        {
            global::Torvoza.Galtenix.Classes.RoomArticleOccurrence oRoomArticleOccurrence = (global::Torvoza.Galtenix.Classes.RoomArticleOccurrence)(GetSelectedDBRecord());
            // Nothing selected: leave without opening anything.
            if (Functions.Empty(Vulcan.__Usual.op_Implicit(oRoomArticleOccurrence)))
            {
                return;
            }
            if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oRoomArticleOccurrence.Room)))
            {
                // The room is loaded, with no query passed, before it is handed to the manager
                // together with this window, the occurrence's list type and false.
                oRoomArticleOccurrence.Room.Load((Vo.Library.SQLQuery)null);
                oManager.OpenRoomArticleQuantityWindow(oRoomArticleOccurrence.Room, this, ((global::Torvoza.Galtenix.Classes.Occurrence)(oRoomArticleOccurrence)).ListType, false);
            }
        }
        public override Vulcan.__Array GetOccurrenceObjectsFromItem(DBItem oItem)
        {
            Vulcan.__Array r;
            global::Torvoza.Galtenix.Classes.Article oArticle;
            global::Torvoza.Galtenix.Classes.OfferedArticle oOfferedArticle;
            // The tender group is the Item of oArticleWin, cast to PurchaseOccurrenceWindow. Its
            // ID restricts the occurrences returned in both branches below.
            global::Torvoza.Galtenix.Classes.TenderGroup oGroup = (global::Torvoza.Galtenix.Classes.TenderGroup)(((PurchaseOccurrenceWindow)oArticleWin).Item);
            if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "ARTICLE"))
            {
                oArticle = (global::Torvoza.Galtenix.Classes.Article)(oItem);
                // Articles are asked for occurrences in this group with a null list type, while
                // offered articles take only the group ID.
                r = oArticle.OccurrencesInRoom(((global::Torvoza.Galtenix.Classes.DBRecord)(oGroup)).ID, (Domain.EquipmentListType)null);
            }
            else
            {
                if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "OFFEREDARTICLE"))
                {
                    oOfferedArticle = (global::Torvoza.Galtenix.Classes.OfferedArticle)(oItem);
                    r = oOfferedArticle.OccurrencesInRoom(((global::Torvoza.Galtenix.Classes.DBRecord)(oGroup)).ID);
                }
                else
                {
                    // Any other kind of item yields an empty VO array.
                    r = new Vulcan.__Array(new Vulcan.__Usual[]
                        {});
                }
            }
            return r;
        }
        public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual r;
            Vulcan.__Usual oMenuInitEvent = default(Vulcan.__Usual);
            if (a != null)
            {
                if (a.Length > 0)
                {
                    oMenuInitEvent = (Vulcan.__Usual)(a[0]);
                }
            }
            // The menu is read from the event's Menu instance variable. Without an event, no menu
            // item is changed.
            if (!Functions.Empty(oMenuInitEvent))
            {
                global::Vo.ProjectLibrary._Menu oMenu = (global::Vo.ProjectLibrary._Menu)(Vulcan.__Usual.ToObject(Functions.IVarGet(Vulcan.__Usual.ToObject(oMenuInitEvent), "Menu")));
                // For any other selection, item 1076 is disabled.
                if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(GetSelectedDBRecord()), "ROOMARTICLEOCCURRENCE"))
                {
                    global::Torvoza.Galtenix.Classes.RoomArticleOccurrence RoomArticleOccurrence = (global::Torvoza.Galtenix.Classes.RoomArticleOccurrence)(GetSelectedDBRecord());
                    // An occurrence without a list type is one DoOpen would not open, so 1076 is
                    // disabled for it as well.
                    if (Functions.Empty(Vulcan.__Usual.op_Implicit(((global::Torvoza.Galtenix.Classes.Occurrence)RoomArticleOccurrence).ListType)))
                    {
                        oMenu.DisableItem(new Vulcan.__Usual[]
                            {
                                (Vulcan.__Usual)1076
                            });
                    }
                    else
                    {
                        oMenu.EnableItem(new Vulcan.__Usual[]
                            {
                                (Vulcan.__Usual)1076
                            });
                    }
                }
                else
                {
                    oMenu.DisableItem(new Vulcan.__Usual[]
                        {
                            (Vulcan.__Usual)1076
                        });
                }
            }
            // Always returns NIL, whichever branch ran.
            r = Vulcan.__Usual._NIL;
            return r;
        }
    }
}
