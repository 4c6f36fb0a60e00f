/*
 * The constructor builds a standard room submenu: fixed items first, then one item per equipment
 * list type, then one of two fixed tails chosen by lIsOnZoneLevel. The ids of the list-type items
 * are kept in aMenus, so EnableListTypeItems and DisableListTypeItems toggle only those items.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class StandardRoomSubMenu : _Menu
	{
		protected List<int> aMenus;

		public StandardRoomSubMenu(__Usual oProject, __Usual nGroup, bool lIsOnZoneLevel = false) : base(new __Usual[]{oProject, nGroup})
		{
			aMenus = new List<int>();
			AppendItem(1027);
			AppendItem(1095);
			int nCounter = 1;
			// The counter starts at 1. With two list types, the labels end in a tab followed by
			// CTRL + 1 and CTRL + 2.
			foreach (EquipmentListType oListType_loopVariable
				in this.oProject.RoomPreferencesManager.EquipmentListTypes)
			{
				EquipmentListType oListType = oListType_loopVariable;
				aMenus.Add(AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOW"), oListType.Name + "\t" + "CTRL + " + VulcanRTFuncs.Functions.AsString(nCounter), oListType, true, 3));
				nCounter = (int) (nCounter + 1);
			}

			AppendItem(1166);
			// At zone level the menu gets a single item after 1166 instead of the longer tail.
			if (! (lIsOnZoneLevel))
			{
				AppendItem(-1, 1);
				AppendItem(1065);
				AppendItem(1043);
				AppendItem(1377);
				AppendItem(-1, 3);
				AppendItem(1090);
				AppendItem(-1, 3);
				AppendItem(1055);
				AppendItem(1310);
				AppendItem(1345);
			} else
			{
				AppendItem(1386);
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void EnableListTypeItems(params __Usual[] a)
		{
			// Only the items created in the list-type loop of the constructor are affected.
			foreach (int nMenu_loopVariable in this.aMenus)
			{
				int nMenu = nMenu_loopVariable;
				EnableItem(new __Usual[]{nMenu});
			}

		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void DisableListTypeItems(params __Usual[] a)
		{
			foreach (int nMenu_loopVariable in this.aMenus)
			{
				int nMenu = nMenu_loopVariable;
				DisableItem(new __Usual[]{nMenu});
			}

		}
	}
}
