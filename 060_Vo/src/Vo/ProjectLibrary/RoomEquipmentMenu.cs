/*
 * Builds a menu with one entry per equipment list type in the project's room preferences. The aIds
 * field maps each type to the menu id it was given. Rebuild first deletes every entry recorded in
 * aIds, then appends, enables and records a fresh item for each current type, and can also
 * register each item with a second menu. EnableEquipmentType and DisableEquipmentType look up ids
 * by type, so they only work for types added by the latest Rebuild.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary {
	///<summary>
	///RoomEquipmentMenu
	///</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomEquipmentMenu : _Menu
	{
		public RoomEquipmentMenu(params Vulcan.__Usual[] args) : base(args) { }
		public RoomEquipmentMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup) { }

		// Fields
		protected System.Collections.Generic.IDictionary<Domain.EquipmentListType, int> aIds;
		// Methods
		#region Methods
		public virtual bool EnableEquipmentType(Domain.EquipmentListType oListType)
		{
			// The dictionary indexer throws KeyNotFoundException for a type that is not in aIds.
			this.EnableItem(new __Usual[] {(__Usual) this.aIds[oListType]});
			return true;
		}
		
		public virtual void Rebuild(DynamicTabWindow oWin)
		{
			// Passing null means no second menu receives registrations.
			this.Rebuild(oWin, (_Menu) null);
		}
		
		public virtual void Rebuild(DynamicTabWindow oWin, _Menu oMenuToRegister)
		{
			Torvoza.Galtenix.Classes.Action action;
			Vo.Library.HyperLabelWithCargo objHyperLabel;
			int nId;
			int nOldId = 0;
			System.Collections.Generic.IEnumerator<int> idEnumerator = this.aIds.Values.GetEnumerator();
			try
			{
				while (idEnumerator.MoveNext())
				{
					nOldId = idEnumerator.Current;
					// Old items are removed first, so repeated rebuilds do not pile up duplicate
					// entries.
					this.DeleteItem(new __Usual[] {(__Usual) nOldId});
				}
			}
			finally
			{
				System.IDisposable idDisposable = idEnumerator as System.IDisposable;
				if (idDisposable != null)
				{
					idDisposable.Dispose();
				}
			}
			this.aIds = new System.Collections.Generic.Dictionary<Domain.EquipmentListType, int>();
			System.Collections.Generic.IEnumerator<Domain.EquipmentListType> listTypeEnumerator = this.oProject.RoomPreferencesManager.EquipmentListTypes.GetEnumerator();
			try
			{
				while (listTypeEnumerator.MoveNext())
				{
					Domain.EquipmentListType item = listTypeEnumerator.Current;
					nId = this._NextMenuId;
					string EquipmentName = item.Name;	
					objHyperLabel = new Vo.Library.HyperLabelWithCargo(new __Usual[] {(__Usual) (new __Symbol("EQUIPMENTINROOM")), 
					(__Usual) EquipmentName, 
					__Usual._NIL, 
					(__Usual) EquipmentName
					});
					// Cargo carries the EquipmentListType item itself, alongside the label built
					// from its name.
					objHyperLabel.Cargo = __Usual.op_Implicit((object) item);
					action = new Torvoza.Galtenix.Classes.Action(new __Usual[] {
					(__Usual) nId, 
					(__Usual) 132, 
					(__Usual) 0, 
					(__Usual) "", 
					(__Usual) 3, 
					(__Usual) 2, 
					__Usual.op_Implicit((object) objHyperLabel)
					});
					this.AppendItem(new __Usual[] {__Usual.op_Implicit((object) action)});
					this.EnableItem(new __Usual[] {(__Usual) nId});
					// Dictionary.Add throws ArgumentException if two types compare equal as keys.
					this.aIds.Add(item, nId);
					if (!RuntimeFunctions.Empty(__Usual.op_Implicit((object) oMenuToRegister)))
					{
						// Registers the action's id together with its hyper label in the other
						// menu.
						oMenuToRegister.RegisterItem(new __Usual[] {(__Usual) action.AID, 
						__Usual.op_Implicit((object) action.HyperLabel)});
					}
				}
			}
			finally
			{
				System.IDisposable listTypeDisposable = listTypeEnumerator as System.IDisposable;
				if (listTypeDisposable != null)
				{
					listTypeDisposable.Dispose();
				}
			}
		}
		
		public virtual bool DisableEquipmentType(Domain.EquipmentListType oListType)
		{
			this.DisableItem(new __Usual[] {(__Usual) this.aIds[oListType]});
			return true;
		}
		
		#endregion Methods
	}
}
