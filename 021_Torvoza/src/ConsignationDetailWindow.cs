/*
 * Builds and loads an order's consignation details page. The constructor draws two stacked groups
 * of fields: editable dates and comments bound through the base container, and read-only equipment
 * figures bound through a second container. Load points that second container at the order after
 * loading its equipment statuses, then hands the order to the base class.
 */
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
		/// <summary>
		/// VO's Init(oOwner, oProject) as ConsignationTabWindow makes its DETAILS page: the order's consignation
		/// fields (dates and comments, labelled as the order mapper labels them) bound to its properties, and under
		/// them the equipment status container Load gives the order once its statuses are loaded: the ordered and
		/// received quantities and one count per status option (read through GetEquipmentStatusCount), shown only.
		/// </summary>
		public ConsignationDetailWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// Created before any drawing because the second group binds to it; it gets an item
			// only in Load.
			oEquipmentStatusContainer = new GUIElementDBItemContainer();
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			oDrawer.Add(Languages.Language.GetLang("LANG_DELIVERYDATE"), oContainer.bind(__Usual.op_Implicit(new GUIElementDateTimePicker()), new __Symbol("SELECTEDDATE"), new __Symbol("DELIVERYDATE")));
			oDrawer.Add(Languages.Language.GetLang("LANG_CONFIRMED_DELIVERYDATE"), oContainer.bind(__Usual.op_Implicit(new GUIElementDateTimePicker()), new __Symbol("SELECTEDDATE"), new __Symbol("CONFIRMEDDELIVERYDATE")));
			oDrawer.Add(Languages.Language.GetLang("LANG_RECEIVED_DATE"), oContainer.bind(__Usual.op_Implicit(new GUIElementDateTimePicker()), new __Symbol("SELECTEDDATE"), new __Symbol("RECEIVEDDATE")));
			oDrawer.Add(Languages.Language.GetLang("LANG_CONSIGNATION_COMMENT"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("CONSIGNATIONCOMMENT")));
			oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIER_COMMENT"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("CONSIGNATIONSUPPLIERCOMMENT")));
			// The first group starts at x 10 and y CanvasArea.Height - 10. The bounding box that
			// Draw returns is kept so the second group can be placed from its left and bottom
			// edges.
			BoundingBox oBB = (BoundingBox)__Usual.ToObject(Draw(__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10)));
			oDrawer = new DynamicGUIDrawer();
			oDrawer.Add(Languages.Language.GetLang("LANG_ORDERED_QUANTITY"), oEquipmentStatusContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(9, 0)), new __Symbol("VALUE"), new __Symbol("ORDEREDQUANTITY")));
			oDrawer.Add(Languages.Language.GetLang("LANG_QUANTITY_RECEIVED"), oEquipmentStatusContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(9, 0)), new __Symbol("VALUE"), new __Symbol("CONSIGNATIONQUANTITY")));
			__Array aStatuses = ((ConsignationManager)oProject.ConsignationManager).ConsignationEquipmentStatusOptions;
			// VO arrays count from 1 while __GetElement counts from 0, hence i - 1. With three
			// status options the loop reads elements 0, 1 and 2 and adds three fields, each
			// labelled with the option text and passing that text to the bound method.
			for (int i = 1; i <= (int)Functions.ALen(aStatuses); i++)
			{
				oDrawer.Add((string)aStatuses.__GetElement(i - 1), oEquipmentStatusContainer.bindMethodReadOnly(__Usual.op_Implicit(new GUIElementNumeric(9, 0)), new __Symbol("VALUE"), "EquipmentStatusCount", aStatuses.__GetElement(i - 1)));
			}
			Draw(__Usual.op_Implicit(oDrawer), new Point(oBB.Left, oBB.Bottom));
		}

		protected GUIElementDBItemContainer oEquipmentStatusContainer;

		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			bool functionReturnValue;
			Torvoza.Galtenix.Classes.Order oOrder;
			// The flag is saved before loading statuses and setting the container item, and
			// restored just before base.Load, so those two steps leave it as it was.
			bool lOldHasChanged = lHasChanged;
			// An empty item returns true at once, leaving the status container on whatever order
			// it held before.
			if (Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				functionReturnValue = true;
				return functionReturnValue;
			}
            
            oOrder = (Torvoza.Galtenix.Classes.Order)oItem;

			// If the statuses cannot be loaded, false is returned before the container or the base
			// class sees the order.
			if (!(bool) oOrder.LoadEquipmentStatuses())
			{
				functionReturnValue = false;
				return functionReturnValue;
			}
			oEquipmentStatusContainer.Item = oOrder;
			lHasChanged = lOldHasChanged;	// ReSet HasChanged
			functionReturnValue = base.Load(oItem, lForceReload);
			return functionReturnValue;
		}
	}
