using System.Data.Common;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationDetailWindow : DBItemDetailWindow
	{
		public ConsignationDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected GUIElementDBItemContainer oEquipmentStatusContainer;

		/// <summary>
		/// An empty item counts as success without loading anything. If the equipment statuses fail
		/// to load, this returns before base.Load runs.
		/// </summary>
		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			bool functionReturnValue;
			Torvoza.Galtenix.Classes.Order oOrder;
			bool lOldHasChanged = lHasChanged;
			if (Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				functionReturnValue = true;
				return functionReturnValue;
			}
            
            oOrder = (Torvoza.Galtenix.Classes.Order)oItem;

			if (!(bool) oOrder.LoadEquipmentStatuses())
			{
				functionReturnValue = false;
				return functionReturnValue;
			}
			oEquipmentStatusContainer.Item = oOrder;
			// Restores the flag saved on entry, so assigning the status container's item does not
			// change it.
			lHasChanged = lOldHasChanged;	// ReSet HasChanged
			functionReturnValue = base.Load(oItem, lForceReload);
			return functionReturnValue;
		}
	}
