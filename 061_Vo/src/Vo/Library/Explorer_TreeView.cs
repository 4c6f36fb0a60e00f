/*
 * Extends a tree view with key forwarding, drag-and-drop between items, and collapse or expand
 * that cascades to descendants. Dispatch is the hub: it reads each event's Message and wParam,
 * calls the owner hooks that exist, updates the drag state, and then passes the event on to
 * base.Dispatch in most cases. The drag state is shared across calls: a right-button press picks
 * _tvDragItem, moves with the left button held pick and check _tvDropItem, and releasing the left
 * button reports the pair. cCollapse, cExpand and SetItemValue search aTreeItems and aValues,
 * whose rows hold an item symbol in column 0.
 */
#pragma warning disable 1591
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using System.Runtime.InteropServices;
using Rt = VulcanRTFuncs.Functions;

namespace Vo.Library
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Explorer_TreeView : TreeView
    {
        /// <summary>
        /// VO's Init(oOwner, nId, oPoint, oDimension): the window its key and drop events (IRQ, IRQ_TVDROP) and its
        /// drag pointer go to.
        /// </summary>
        public Explorer_TreeView(params __Usual[] args) : base(args)
        {
            // Keeps the first Init argument apart from Owner. The IRQ and IRQ_TVDROP sends and the
            // Pointer change go to this object, while the ON... callbacks go to Owner.
            _oOwner = args.Length > 0 ? __Usual.ToObject(args[0]) : null;
        }

        /// <summary>
        /// Win32 message numbers, compared with the event's Message. MK_LBUTTON is compared with
        /// the whole wParam, so a mouse move counts as a drag only when the left button is the only
        /// flag set.
        /// </summary>
        private const uint WM_GETDLGCODE = 0x0087;
        private const uint WM_KEYDOWN = 0x0100;
        private const uint WM_KEYUP = 0x0101;
        private const uint WM_MOUSEMOVE = 0x0200;
        private const uint WM_LBUTTONUP = 0x0202;
        private const uint WM_RBUTTONDOWN = 0x0204;
        private const uint MK_LBUTTON = 0x0001;

        protected object _oOwner;
        /// <summary>
        /// Set on every right-button press to the item under the cursor, which may be null. It is
        /// kept after a drop, so later left-button moves keep using it.
        /// </summary>
        protected TreeViewItem _tvDragItem;
        /// <summary>
        /// The last item under the cursor during a qualifying move, even when that item was
        /// rejected as a target.
        /// </summary>
        protected TreeViewItem _tvDropItem;
        /// <summary>
        /// True only while the latest qualifying move found a valid drop target. It gates the
        /// handling of the left-button release.
        /// </summary>
        protected bool _lDragging;
        /// <summary>
        /// Backs CanDrag. It starts false, so moves are not tracked until CanDrag is set.
        /// </summary>
        protected bool _lCanDrag;

        public override __Usual cCollapse(__Symbol xItem)
        {
            int i;
            Collapse(new __Usual[] { (__Usual)xItem });
            // AScan returns the 1-based row whose column 0 equals xItem, and 0 when there is none.
            // Adding 1 starts the walk at the next row. For example, if xItem is in row 3, i
            // becomes 4 and reads element {3, 0}. If xItem is missing, the walk starts at row 1.
            i = (int)(Rt.AScan(new __Usual[] { (__Usual)aTreeItems, (__Usual)(Codeblock)new ItemSymbolBlock(xItem) }) + 1u);
            // This walks forward through aTreeItems while each item lies under xItem, which
            // assumes descendants are stored directly after their ancestor.
            while (i <= (int)Rt.Len(aTreeItems)
                && IsBelow(aTreeItems.__GetElement(new int[] { i - 1, 0 }), xItem))
            {
                // Collapses each descendant on its own as well, stopping at the first row that is
                // not under xItem.
                Collapse(new __Usual[] { aTreeItems.__GetElement(new int[] { i - 1, 0 }) });
                i++;
            }
            return __Usual._NIL;
        }

        public override bool CanDrag
        {
            get
            {
                return _lCanDrag;
            }
            set
            {
                _lCanDrag = value;
            }
        }

        public override __Usual SetItemValue(params __Usual[] args)
        {
            __Usual oItem = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oItem = args[0];
            }
            int i;
            // Finds the aValues row whose column 0 equals the item's NameSym and writes the item's
            // Value into column 1. With no match, AScan gives 0 and nothing is written. With no
            // arguments, oItem stays NIL.
            i = (int)Rt.AScan(new __Usual[] { (__Usual)aValues, (__Usual)(Codeblock)new ItemValueBlock(oItem) });
            if (i > 0)
            {
                aValues.__SetElement(Rt.IVarGet(__Usual.ToObject(oItem), "Value"), new int[] { i - 1, 1 });
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// Mirrors cCollapse: expands xItem, then every following entry that lies under xItem.
        /// </summary>
        public override __Usual cExpand(__Symbol xItem)
        {
            int i;
            Expand(new __Usual[] { (__Usual)xItem });
            i = (int)(Rt.AScan(new __Usual[] { (__Usual)aTreeItems, (__Usual)(Codeblock)new ItemSymbolBlock(xItem) }) + 1u);
            while (i <= (int)Rt.Len(aTreeItems)
                && IsBelow(aTreeItems.__GetElement(new int[] { i - 1, 0 }), xItem))
            {
                Expand(new __Usual[] { aTreeItems.__GetElement(new int[] { i - 1, 0 }) });
                i++;
            }
            return __Usual._NIL;
        }

        public override __Usual Dispatch(params __Usual[] args)
        {
            __Usual oEvent = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oEvent = args[0];
            }
            // Both fields are read once and reused by every branch below.
            __Usual message = Rt.IVarGet(__Usual.ToObject(oEvent), "Message");
            __Usual wParam = Rt.IVarGet(__Usual.ToObject(oEvent), "wParam");

            if (message == (__Usual)WM_KEYDOWN)
            {
                // Enter, Escape and Insert (virtual keys 13, 27, 45) go to _oOwner's IRQ, with the
                // key and a fixed symbol. Other handling of the same key still follows.
                if (wParam == (__Usual)13u || wParam == (__Usual)27u || wParam == (__Usual)45u)
                {
                    if (Rt.IsMethod(_oOwner, "IRQ"))
                    {
                        Rt.__InternalSend(new __Usual(_oOwner), "IRQ", new __Usual[] { wParam, (__Usual)new __Symbol("TVDATEN") });
                    }
                }
                // Enter goes to Owner's ONRETURNKEYDOWN when that method exists. Otherwise every
                // key, Enter included, goes to ONKEYDOWN if it exists. The event then still
                // reaches base.Dispatch.
                if (wParam == (__Usual)13u && Rt.IsMethod(__Usual.ToObject(Owner), "ONRETURNKEYDOWN"))
                {
                    Rt.Send(new __Usual[] { Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), new __Usual(this) });
                }
                else if (Rt.IsMethod(__Usual.ToObject(Owner), "ONKEYDOWN"))
                {
                    Rt.Send(new __Usual[] { Owner, (__Usual)new __Symbol("ONKEYDOWN"), new __Usual(this), wParam });
                }
            }
            else if (message == (__Usual)WM_GETDLGCODE)
            {
                // For Enter, this calls ONRETURNKEYDOWN and returns 1 at once, skipping
                // base.Dispatch. Other keys fall through to the base class.
                if (wParam == (__Usual)13u && Rt.IsMethod(__Usual.ToObject(Owner), "ONRETURNKEYDOWN"))
                {
                    Rt.Send(new __Usual[] { Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), new __Usual(this) });
                    return (__Usual)1;
                }
            }
            else if (message == (__Usual)WM_KEYUP)
            {
                // Enter on key-up returns 1 and skips the base class. Other keys go to ONKEY
                // together with their code and then reach base.Dispatch.
                if (wParam == (__Usual)13u && Rt.IsMethod(__Usual.ToObject(Owner), "ONRETURNKEY"))
                {
                    Rt.Send(new __Usual[] { Owner, (__Usual)new __Symbol("ONRETURNKEY"), new __Usual(this) });
                    return (__Usual)1;
                }
                else if (Rt.IsMethod(__Usual.ToObject(Owner), "ONKEY"))
                {
                    Rt.Send(new __Usual[] { Owner, (__Usual)new __Symbol("ONKEY"), new __Usual(this), wParam });
                }
            }
            else if (message == (__Usual)WM_RBUTTONDOWN)
            {
                // The item under the right-button press becomes the drag source. It is also
                // selected, unless it is the INFOROOT item.
                _tvDragItem = (TreeViewItem)__Usual.ToObject(GetItemAtPosition(new __Usual[] { new __Usual(PositionOf(oEvent)) }));
                if (_tvDragItem != null && _tvDragItem.NameSym != (__Usual)new __Symbol("INFOROOT"))
                {
                    SelectItem(new __Usual[] { _tvDragItem.NameSym });
                }
            }
            else if (message == (__Usual)WM_MOUSEMOVE && wParam == (__Usual)MK_LBUTTON && _tvDragItem != null && _lCanDrag)
            {
                // A target is accepted when it exists, has a different name from the source, and
                // is not INFOROOT. If the source is bold, the target must be bold too. For
                // example, a bold source over a plain item is rejected, while a plain source may
                // drop on any other item. Accepting collapses the source and drop-highlights the
                // target. Rejecting clears the highlight by selecting a null symbol.
                _tvDropItem = (TreeViewItem)__Usual.ToObject(GetItemAtPosition(new __Usual[] { new __Usual(PositionOf(oEvent)) }));
                if (_tvDropItem != null
                    && __Usual.__InexactNotEquals(_tvDragItem.NameSym, _tvDropItem.NameSym)
                    && _tvDropItem.NameSym != (__Usual)new __Symbol("INFOROOT")
                    && ((bool)_tvDragItem.Bold && (bool)_tvDropItem.Bold || !(bool)_tvDragItem.Bold))
                {
                    _lDragging = true;
                    Collapse(new __Usual[] { _tvDragItem.NameSym });
                    SelectItem(new __Usual[] { _tvDropItem.NameSym, (__Usual)new __Symbol("DROPHIGHLIGHT") });
                }
                else
                {
                    _lDragging = false;
                    SelectItem(new __Usual[] { (__Usual)new __Symbol((string)null), (__Usual)new __Symbol("DROPHIGHLIGHT") });
                }
            }
            else if (message == (__Usual)WM_LBUTTONUP && _lDragging)
            {
                // On release after a valid move, this sets the owner's Pointer and clears the
                // flag. It then reports the source and target to IRQ_TVDROP, and still passes the
                // event to the base class.
                Rt.IVarPut(_oOwner, "Pointer", new __Usual(new Pointer(new __Usual[] { (__Usual)6 })));
                _lDragging = false;
                if (_tvDropItem != null && Rt.IsMethod(_oOwner, "IRQ_TVDROP"))
                {
                    Rt.__InternalSend(new __Usual(_oOwner), "Irq_TVDrop", new __Usual[] { new __Usual(_tvDragItem), new __Usual(_tvDropItem) });
                }
            }
            return base.Dispatch(new __Usual[] { oEvent });
        }

        private Point PositionOf(__Usual oEvent)
        {
            // The low word of lParam is x and the high word is y. The y value is flipped against
            // the control's height. For example, with Height 300 and a cursor y of 50, the Point
            // gets y 250.
            __Usual lParam = Rt.IVarGet(__Usual.ToObject(oEvent), "lParam");
            return new Point(new __Usual[]
            {
                (__Usual)Rt.LoWord((uint)lParam),
                Rt.IVarGet(__Usual.ToObject(Size), "Height") - (__Usual)Rt.HiWord((uint)lParam)
            });
        }

        private bool IsBelow(__Usual cItem, __Symbol xItem)
        {
            // True when xItem is found among the ancestors of cItem.
            __Usual oParent = GetParentItem(new __Usual[] { cItem });
            // Climbs by name through GetParentItem until it returns NIL. cItem itself is never
            // compared, only its ancestors.
            while (oParent != __Usual._NIL)
            {
                __Usual cName = Rt.IVarGet(__Usual.ToObject(oParent), "NameSym");
                if (cName == (__Usual)xItem)
                {
                    return true;
                }
                oParent = GetParentItem(new __Usual[] { cName });
            }
            return false;
        }

        public override __Usual FocusChange(params __Usual[] args)
        {
            __Usual oFCE = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oFCE = args[0];
            }
            // Lets Owner react to the focus change before the base class handles it.
            if (Rt.IsMethod(__Usual.ToObject(Owner), "TREEVIEWFOCUSCHANGED"))
            {
                Rt.Send(new __Usual[] { Owner, (__Usual)new __Symbol("TREEVIEWFOCUSCHANGED"), new __Usual(this), oFCE });
            }
            return base.FocusChange(new __Usual[] { oFCE });
        }

        public override __Usual TreeItems
        {
            get
            {
                return (__Usual)aTreeItems;
            }
        }

        public override __Usual Values
        {
            get
            {
                return (__Usual)aValues;
            }
        }

        /// <summary>
        /// Condition for AScan: the row passed in is cast to an array, and its column 0 is compared
        /// with the fixed symbol.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class ItemSymbolBlock : Codeblock
        {
            private readonly __Symbol itemSymbol;

            internal ItemSymbolBlock(__Symbol itemSymbol) : base(1)
            {
                this.itemSymbol = itemSymbol;
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual entry = Codeblock._BlockArg(args, 0);
                return (__Usual)(((__Array)entry).__GetElement(0) == (__Usual)itemSymbol);
            }
        }

        /// <summary>
        /// Condition for AScan: compares column 0 of the row with the NameSym that the item has at
        /// the moment of each call.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class ItemValueBlock : Codeblock
        {
            private readonly __Usual item;

            internal ItemValueBlock(__Usual item) : base(1)
            {
                this.item = item;
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual entry = Codeblock._BlockArg(args, 0);
                return (__Usual)(((__Array)entry).__GetElement(0) == Rt.IVarGet(__Usual.ToObject(item), "NameSym"));
            }
        }
    }
}
