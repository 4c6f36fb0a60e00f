/*
 * Builds a room submenu in the constructor. It adds two fixed items, then one item per equipment
 * list type from the project's room preferences, then another fixed item. Depending on
 * lIsOnZoneLevel, it ends with either a longer block of fixed items and (-1, n) entries or a
 * single item. The ids returned for the per-type items are kept in aMenus. EnableListTypeItems and
 * DisableListTypeItems walk that list to switch all the per-type items together, leaving the fixed
 * items alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary {
	///<summary>
	///StandardRoomSubMenu
	///</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class StandardRoomSubMenu : _Menu
	{
		// Methods
		#region Methods
		public StandardRoomSubMenu(__Usual oProject, __Usual nGroup, [global::Vulcan.Internal.DefaultParameterValueAttribute(false, 0)] bool lIsOnZoneLevel) : base(new __Usual[] {oProject, nGroup})
		{
			Domain.EquipmentListType item;
			// aMenus is created before any item is appended, so the loop below can record ids into
			// it.
			this.aMenus = new System.Collections.Generic.List<int>();
			this.AppendItem(new __Usual[] {(__Usual) 1027});
			this.AppendItem(new __Usual[] {(__Usual) 1095});
			// Shortcut numbers start at 1 and follow enumeration order; for example, the third
			// type's caption is its name, a tab and CTRL + 3.
			int shortcutNumber = 1;
			System.Collections.Generic.IEnumerator<Domain.EquipmentListType> enumerator = this.oProject.RoomPreferencesManager.EquipmentListTypes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					item = enumerator.Current;
					// AppendItemFor's return value is stored as the item's id, and the enable and
					// disable methods later pass that id on.
					this.aMenus.Add(this.AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOW"), item.Name + "\tCTRL + " + RuntimeFunctions.AsString((__Usual) shortcutNumber), item, true, 3));
					shortcutNumber++;
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			this.AppendItem(new __Usual[] {(__Usual) 1166});
			// Outside zone level, the longer block is appended and the constructor returns early;
			// at zone level, only the final item is appended.
			if (!lIsOnZoneLevel)
			{
				this.AppendItem(new __Usual[] {(__Usual) ( - 1), (__Usual) 1});
				this.AppendItem(new __Usual[] {(__Usual) 1065});
				this.AppendItem(new __Usual[] {(__Usual) 1043});
				this.AppendItem(new __Usual[] {(__Usual) 1377});
				this.AppendItem(new __Usual[] {(__Usual) ( - 1), (__Usual) 3});
				this.AppendItem(new __Usual[] {(__Usual) 1090});
				this.AppendItem(new __Usual[] {(__Usual) ( - 1), (__Usual) 3});
				this.AppendItem(new __Usual[] {(__Usual) 1055});
				this.AppendItem(new __Usual[] {(__Usual) 1310});
				this.AppendItem(new __Usual[] {(__Usual) 1345});
				return;
			}
			this.AppendItem(new __Usual[] {(__Usual) 1386});
		}
		
		[global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void DisableListTypeItems(params __Usual[] ptrArgList)
		{
			// The arguments are ignored, and every recorded per-type item is disabled.
			int nId=0;
			System.Collections.Generic.IEnumerator<int> enumerator = ((System.Collections.Generic.IEnumerable<int>) this.aMenus).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					nId = enumerator.Current;
					this.DisableItem(new __Usual[] {(__Usual) nId});
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		
		[global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void EnableListTypeItems(params __Usual[] ptrArgList)
		{
			int nId;
			System.Collections.Generic.IEnumerator<int> enumerator = ((System.Collections.Generic.IEnumerable<int>) this.aMenus).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					nId = enumerator.Current;
					this.EnableItem(new __Usual[] {(__Usual) nId});
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		#endregion Methods
		#region Fields
		protected System.Collections.Generic.List<int> aMenus;
		#endregion Fields 
	}
}
