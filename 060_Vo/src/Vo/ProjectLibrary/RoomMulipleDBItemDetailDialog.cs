/*
 * Saves the dialog's edits to several rooms at once, and only when lHasChanged is set. In checkbox
 * mode it goes through each binding row, copies the value of each ticked field into a room
 * collection built from the dialog's items, saves that collection and notifies the owner if it has
 * a NOTIFY method. Without checkboxes it uses the base dialog's save. A wait cursor is shown while
 * this runs.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using global::Library;
    using global::Torvoza.Galtenix.Classes;
    using global::System;
    using global::System.Collections;
    using global::System.Diagnostics;
    using global::System.Drawing;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Vulcan.VO;
    
    
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class RoomMulipleDBItemDetailDialog : MultipleDBItemDetailDialog
	{
		public RoomMulipleDBItemDetailDialog(params Vulcan.__Usual[] args) : base(args) { }

		[ClipperCallingConvention(new string[] { })]
		public override bool Save(params __Usual[] a)
		{
			bool saved = default;
			bool result;
			uint index;
			uint count;
			GUIElementLogical checkBox;
			GUIElement element;
			__Usual value;
			__Usual extra;
			// The collection is given aItems, so AssignValue and Save work on the dialog's current
			// items.
			RoomCollection rooms = new RoomCollection(oProject);
			((ItemCollection)rooms).Items = aItems;
			if (lHasChanged)
			{
				Functions.ShowWaitCursor();
				if (lWithCheckBoxes)
				{
					count = VulcanRTFuncs.Functions.ALen(aGUIElementBindings);
					index = 1u;
					while (index <= count)
					{
						// Binding rows are read by position (0 to 4): checkbox, bound element,
						// property name, target symbol and an optional extra. Rows not headed by a
						// logical checkbox are skipped. The loop index is 1-based, hence the minus
						// one.
						if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aGUIElementBindings.__GetElement(checked(unchecked((int)index) - 1), 0), "GUIELEMENTLOGICAL"))
						{
							checkBox = (GUIElementLogical)__Usual.ToObject(aGUIElementBindings.__GetElement(checked(unchecked((int)index) - 1), 0));
							if ((bool)checkBox.Value)
							{
								element = (GUIElement)__Usual.ToObject(aGUIElementBindings.__GetElement(checked(unchecked((int)index) - 1), 1));
								// Buttons give their own Value; other elements have the named
								// property read from their control.
								if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(element), "GUIELEMENTBUTTON"))
								{
									value = element.Value;
								}
								else
								{
									value = VulcanRTFuncs.Functions.IVarGet(element.Control, (string)aGUIElementBindings.__GetElement(checked(unchecked((int)index) - 1), 2));
								}
								extra = __Usual._NIL;
								// Only five-entry rows carry an extra argument; shorter rows pass
								// NIL.
								if ((int)VulcanRTFuncs.Functions.ALen((__Array)aGUIElementBindings.__GetElement(checked(unchecked((int)index) - 1))) == 5)
								{
									extra = aGUIElementBindings.__GetElement(checked(unchecked((int)index) - 1), 4);
								}
								((ItemCollection)rooms).AssignValue((__Symbol)aGUIElementBindings.__GetElement(checked(unchecked((int)index) - 1), 3), extra, value);
							}
						}
						index = checked(index + 1u);
					}
					saved = ((ItemCollection)rooms).Save();
					if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
					{
                        VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)(new __Symbol("NOTIFY")), (__Usual)(new __Symbol("UPDATESELECTED")));
					}
				}
				else
				{
					saved = base.Save(new __Usual[0]);
				}
				Functions.ShowNormalCursor();
			}
			// This is false when nothing changed, because saved keeps its default.
			result = saved;
			return result;
		}
	}
}
