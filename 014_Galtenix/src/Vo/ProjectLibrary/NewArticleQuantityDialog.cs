/*
 * The OK handler for a dialog that edits one or several items. When nothing has changed, it just
 * closes. In checkbox mode, each checked field's control value is copied into every item and
 * AfterSaveToItems runs once. Otherwise the single container item is saved and AfterSaveToItem
 * runs. The dialog always ends with result 1.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	public abstract class NewArticleQuantityDialog : MultipleDBItemDetailDialog
	{
		public NewArticleQuantityDialog(params Vulcan.__Usual[] args) : base(true, args) { }

		// Methods

		[ClipperCallingConvention]
		public override void OK(params __Usual[] args)
		{
			if (lHasChanged)
			{
				if (lWithCheckBoxes)
				{
					// Each binding row holds: [0] the checkbox, [1] the GUI element, [2] the
					// control property to read, and [3] the item property to write.
					uint nBindings = VulcanRTFuncs.Functions.ALen(aGUIElementBindings);
					uint nItems = VulcanRTFuncs.Functions.ALen(aItems);
					for (uint i = 1; i <= nBindings; i++)
					{
						GUIElementLogical oQuantLogical = (GUIElementLogical) __Usual.ToObject(aGUIElementBindings.__GetElement(new int[] { ((int) i) - 1, 0 }));
						// Rows without a checkbox, or with an unchecked one, are skipped.
						if (!(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oQuantLogical))) && oQuantLogical.@Value)
						{
							GUIElement oQuant = (GUIElement) __Usual.ToObject(aGUIElementBindings.__GetElement(new int[] { ((int) i) - 1, 1 }));
							// The value is read once and then written to every item in the inner
							// loop.
							__Usual uNewVal = VulcanRTFuncs.Functions.IVarGet(oQuant.@Control, (string)(aGUIElementBindings.__GetElement(new int[] { ((int) i) - 1, 2 })));
							for (uint j = 1; j <= nItems; j++)
							{
								DBItem oCurItem = (DBItem) __Usual.ToObject(aItems.__GetElement(((int) j) - 1));
								VulcanRTFuncs.Functions.IVarPut(oCurItem, (string)(aGUIElementBindings.__GetElement(new int[] { ((int) i) - 1, 3 })), uNewVal);
							}
						}
					}
					// Runs once after all rows, even when no box was checked.
					AfterSaveToItems(aItems);
				}
				else
				{
					oContainer.@SaveToItem(oContainer.@Item);
					AfterSaveToItem(oContainer.@Item);
				}
			}
			// Result 1 is returned even when lHasChanged is false.
			this.EndDialog(new __Usual[] { (__Usual) 1 });
		}

		/// <summary>
		/// An empty hook that subclasses can override to act after the single item is saved.
		/// </summary>
		public virtual void AfterSaveToItem(DBRecord oItem)
		{
		}

		/// <summary>
		/// An empty hook that subclasses can override to act after checked values are copied to all
		/// items.
		/// </summary>
		public virtual void AfterSaveToItems(__Array aItems)
		{
		}
	}
}
