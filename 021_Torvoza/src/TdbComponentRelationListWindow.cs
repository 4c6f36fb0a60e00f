/*
 * Lists the relations of a loaded component. Load shows the relations of the component's system,
 * each marked as coming from the system, followed by the component's own relations. New relations
 * come from NewRelation or from dropping systems; both go through a chooser dialog whose picks
 * reach _AddRelations, which asks for one role and saves a connection per item. Delete refuses
 * whenever a system relation is selected. GoTo and GetImageIndex find a connection's direction by
 * comparing its sides with the loaded component or its system.
 */
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

	public class TdbComponentRelationListWindow : TdbRelationListWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as TdbComponentTabWindow makes its RELATION page: the relations of the
		/// component's system (Status: from the system) and the component's own (Load), each by its relating side,
		/// role and related side.
		/// </summary>
		public TdbComponentRelationListWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The field, name and width arrays are parallel, one entry per column, and all three
			// must be set before BuildListView runs.
			aListViewColumFields = new __Array(new __Usual[] { new __Array(new __Usual[] { 2, "Relating", "Name" }), "Role", new __Array(new __Usual[] { 2, "Related", "Name" }), "Status" });
			aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_FROM"), Languages.Language.GetLang("LANG_ROLE"), Languages.Language.GetLang("LANG_TO"), Languages.Language.GetLang("LANG_STATUS") });
			aListViewColumWidth = new __Array(new __Usual[] { 30, 15, 30, 15 });
			BuildListView();
		}

	public virtual void _AddRelations(Vulcan.__Array aItems)
	{
	TdbConnection oTdbConnection = default;
	string sConRole = "";
	// Nothing happens on a read-only window or an empty list. The role is asked once and shared by
	// every new connection, and an empty role from a cancelled dialog or a failed insert stops the
	// whole call.
	if (!lIsReadOnly && VulcanRTFuncs.Functions.ALen(aItems) != 0)
	{
		sConRole = _GetConnectionRole();
		if (!VulcanRTFuncs.Functions.Empty(sConRole))
		{
		for (int nSeq = 1; nSeq <= VulcanRTFuncs.Functions.ALen(aItems); nSeq++)
		{
			// oItem is the loaded component, which is one side of every connection made here.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems[(nSeq - 1)], "TDBCOMPONENT"))
				{
					TdbComponent oTdbComponent = (TdbComponent)__Usual.ToObject(aItems[(nSeq - 1)]);
					// A component cannot relate to itself, so it is reported and skipped while the
					// remaining items are still processed.
					if (oTdbComponent.ID == oItem.ID)
					{
						Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_UNABLE_TO_CREATE_CONNECTION_TO_SELF"), this);
						continue;
					}
					oTdbConnection = new TdbComponentConnection(__Usual.op_Implicit(oTdbComponent), __Usual.op_Implicit(oItem), sConRole, __Usual.op_Implicit(oProject));
				}
				else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems[(nSeq - 1)], "TDBSYSTEM"))
				{
					// A picked system gets a component-system connection instead of a component
					// connection.
					oTdbConnection = new TdbComponentSystemConnection(aItems[(nSeq - 1)], __Usual.op_Implicit(oItem), sConRole, __Usual.op_Implicit(oProject));
				}
				else
				{
					Library.Functions.DebugOutput("ERROR: unkown item to create relation for");
				}
				// Only a connection that saves is added to the list.
				if (oTdbConnection.Save())
				{
					base.Add(oTdbConnection);
				}
			}
		}
		}
	}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void Delete(params Vulcan.__Usual[] _p)
	{
	__Array aItems = GetSelectedDBRecords();
	for (int nSeq = 1; nSeq <= VulcanRTFuncs.Functions.ALen(aItems); nSeq++)
	{
		// One system relation anywhere in the selection cancels the whole delete, so no selected
		// row is removed.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems[(nSeq - 1)], "TDBSYSTEMCONNECTION"))
		{
			Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_UNABLE_TO_DELETE_SYSTEM_RELATION_FROM_COMPONENT"), this);
			return;
		}
	}
	base.Delete();
	return;
	}

	public override void DropObjects(Vulcan.__Array aItems)
	{
	if (lIsReadOnly)
	{
		return;
	}
	__Array aComponents = new __Array();
	for (int nSeq = 1; nSeq <= VulcanRTFuncs.Functions.ALen(aItems); nSeq++)
	{
		// Only dropped systems count, and only while a component is loaded.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems[(nSeq - 1)], "TDBSYSTEM") && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
		{
			TdbSystem oTdbSystem = (TdbSystem)__Usual.ToObject(aItems[(nSeq - 1)]);
			// The system and its components are merged and appended to the chooser's defaults.
			Library.Functions.AAppend(aComponents, Library.Functions.ArrayMerge(new __Array(new __Usual[] { __Usual.op_Implicit(oTdbSystem) }), oTdbSystem.Components));
		}
	}
	if (!VulcanRTFuncs.Functions.Empty(aComponents))
	{
		TdbChooseSystemAndComponentDialog oChose = new TdbChooseSystemAndComponentDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
		oChose.DefaultItems = aComponents;
		oChose.Show(3);
		// Result 1 is OK, and relations are made for what the user picked, not for the dropped
		// items.
		if (oChose.Result == 1)
		{
			aComponents = oChose.SelectedItems;
			_AddRelations(aComponents);
		}
	}
	return;
	}

	public override int GetImageIndex(DBRecord oItem)
	{
	int nRetVal = default;
	TdbConnection oChildItem = (TdbConnection)oItem;
	TdbComponent oThisItem = (TdbComponent)this.oItem;
	// Image 1 means the component or its system is the relating side. For example, a relation
	// whose Relating is the component's system still shows image 1, and any other relation shows
	// 2.
	if ((oChildItem.Relating == oThisItem) || (oChildItem.Relating == oThisItem.System))
	{
		nRetVal = 1;
	}
	else
	{
		nRetVal = 2;
	}
	return nRetVal;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void NewRelation(params Vulcan.__Usual[] _p)
	{
	TdbChooseSystemAndComponentDialog oChose = new TdbChooseSystemAndComponentDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
	oChose.Show(3);
	if (oChose.Result == 1)
	{
		__Array aComponents = oChose.SelectedItems;
		_AddRelations(aComponents);
	}
	return;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void GoTo(params Vulcan.__Usual[] _p)
	{
	DBRecord oItem = this.GetSelectedDBRecord();
	TdbSystem oToSystem = default;
	TdbComponent oThisItem = default;
	TdbConnection oCon = default;
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCONNECTION"))
	{
		oCon = (TdbConnection)oItem;
	}
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBSYSTEMCONNECTION"))
	{
		oThisItem = (TdbComponent)this.oItem;
		// For a system relation, the target is whichever side is not the component's system.
		if (oCon.Related == oThisItem.System)
		{
			oToSystem = (TdbSystem)oCon.Relating;
		}
		else
		{
			oToSystem = (TdbSystem)oCon.Related;
		}
	}
	else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCOMPONENTSYSTEMCONNECTION"))
	{
		oToSystem = (TdbSystem)oCon.Related;
	}
	else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCOMPONENTCONNECTION"))
	{
		// For a component relation, the target is the other component, and GoTo then opens that
		// component's system.
		if (oCon.Related == this.oItem)
		{
			oThisItem = (TdbComponent)oCon.Relating;
		}
		else
		{
			oThisItem = (TdbComponent)oCon.Related;
		}
		oToSystem = (TdbSystem)oThisItem.System;
	}
	if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oToSystem)))
	{
		// The view window reports false when it cannot select the system, and the user is then
		// told.
		if (!oTdbViewWindow.SelectLevelItem(oToSystem))
		{
			Library.Functions.InformationBox(Languages.Language.GetLang("LANG_UNABLE_TO_FIND_ELEMENT"), Languages.Language.GetLang("LANG_UNABLE_TO_GO_TO_SYSTEM"), this);
		}
	}
	return;
	}

	public override bool Load(DBRecord oItem, bool lForceReload)
	{
	bool bRetVal = default;
	TdbComponent oTdbComponent = (TdbComponent)oItem;
	// When the same component is already loaded and no reload is forced, the list is kept as it
	// is.
	if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oItem)) && (this.oItem == oTdbComponent) && !lForceReload)
	{
		bRetVal = true;
		return bRetVal;
	}
	if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
	{
		aItems = new __Array();
	}
	else
	{
		this.oItem = oTdbComponent;
		TdbSystem oTdbSystem = (TdbSystem)oTdbComponent.System;
		__Array aConnections = oTdbSystem.Relations;
		TdbConnection oCon = default;
		for (int nSeq = 1; nSeq <= VulcanRTFuncs.Functions.ALen(aConnections); nSeq++)
		{
			oCon = (TdbConnection)__Usual.ToObject(aConnections[(nSeq - 1)]);
			// Marking the system relations makes them distinguishable in the Status column from
			// the component's own relations appended below.
			oCon.Status = Languages.Language.GetLang("LANG_FROM_SYSTEM");
		}
		Library.Functions.AAppend(aConnections, oTdbComponent.Relations);
		aItems = aConnections;
	}
	// Both the cleared and the filled list are redrawn.
	base.RefreshListView();
	bRetVal = true;
	return bRetVal;
	}
	};
