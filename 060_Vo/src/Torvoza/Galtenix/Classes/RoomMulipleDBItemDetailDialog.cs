/*
 * Saves the edits made in a multi-item room detail dialog. With checkboxes enabled, each binding
 * whose checkbox is ticked supplies one field value. All these values are applied to a
 * RoomCollection over aItems, saved together, and the owner is then told to update its selection.
 * Without checkboxes, the base dialog's save is used. When lHasChanged is false, nothing is saved
 * and false is returned.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;


namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class RoomMulipleDBItemDetailDialog : MultipleDBItemDetailDialog
	{
		//===================================================================================
		[ClipperCallingConvention(new string[] { })]
		public  override bool Save(params __Usual[] a)
		{
			bool retvalue;
			bool lReturn = false;
			uint ff;
			uint FNumGuiobjs;
			GUIElementLogical oGUEL;
			GUIElement oGUEB;
			__Usual vBefore;
			__Usual vAfter;
			RoomCollection oColl;
			oColl=new RoomCollection(oProject);
			oColl.Items=aItems;

			if (lHasChanged)
			{
				this.Pointer=__Usual.op_Implicit((object)new Pointer((__Usual)5));
				if (lWithCheckBoxes)
				{

				// Each aGUIElementBindings row holds the checkbox element at index 0, the edited
				// element at 1, the ivar name read from its control at 2, the field symbol at 3,
				// and, only in five-entry rows, a value at 4 that is passed as vAfter. Rows with
				// four entries pass NIL.
				FNumGuiobjs = Functions.ALen(aGUIElementBindings);
				for (ff=1u; ff <= FNumGuiobjs; ff = checked(ff + 1u))
				{
					if (Functions.IsInstanceOfUsual(aGUIElementBindings.__GetElement(checked((int)ff - 1), 0), "GUIELEMENTLOGICAL"))
					{
						oGUEL=(GUIElementLogical)__Usual.ToObject(aGUIElementBindings.__GetElement(checked((int)ff - 1), 0));
						if (__Usual.op_Implicit(oGUEL.Value))
						{
							oGUEB=(GUIElement)__Usual.ToObject(aGUIElementBindings.__GetElement(checked((int)ff - 1), 1));
							// Button elements supply their Value. Other elements are read through
							// the control ivar named in the row.
							if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oGUEB), "GUIELEMENTBUTTON"))
															vBefore=oGUEB.Value;
							else
															vBefore=Functions.IVarGet((object)oGUEB.Control, (string)aGUIElementBindings.__GetElement(checked((int)ff - 1), 2));

							vAfter=__Usual._NIL;
							if (Functions.ALen((__Array)aGUIElementBindings.__GetElement(checked((int)ff - 1))) == 5u)
								vAfter=aGUIElementBindings.__GetElement(checked((int)ff - 1), 4);
							oColl.AssignValue((__Symbol)aGUIElementBindings.__GetElement(checked((int)ff - 1), 3), vAfter, vBefore);
						}

					}
				}

					// The owner is sent NOTIFY with UPDATESELECTED whether or not the collection
					// save succeeded.
					lReturn=oColl.Save();
					if (Functions.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
					{
						Functions.Send(new __Usual[]{Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("UPDATESELECTED")});
					}
				}
				else
				{
					lReturn=base.Save(new __Usual[0]);
				}

				// The pointer set at the start is replaced here on both branches.
				this.Pointer=__Usual.op_Implicit((object)new Pointer((__Usual)6));
			}
		retvalue=lReturn;
		return retvalue;

		}
		//===================================================================================

	}
}
