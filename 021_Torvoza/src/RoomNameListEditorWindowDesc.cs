using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library;
using Vo.Library;

/// <summary>
/// Its constructor builds the list view before PostInit, because PostInit sets the context menu on
/// oListView.
/// </summary>
public class RoomNameListEditorWindowDesc : RoomNameListEditorWindowCommon
{
	/// <summary>
	/// (oViewWin, oProject): the descriptions of the name chosen in the names pane (NameRec), with their drawing name
	/// and room count.
	/// </summary>
	public RoomNameListEditorWindowDesc(params __Usual[] args) : base(args)
	{
		// The column symbols VAL, DRAWINGNAME and NOOCCURRENCES match record properties.
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_DESCRIPTION"), new __Symbol("VAL"), 20);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_DRAWING_NAME"), new __Symbol("DRAWINGNAME"), 15);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_ROOMS"), new __Symbol("NOOCCURRENCES"), 6);
		BuildListView();
		PostInit();
	}

	/// <summary>
	/// The name record whose descriptions are listed; it is set through NameRec.
	/// </summary>
	protected RoomNameRecordName oNameRec;
	public virtual void AddMenuCommand()
	{
		Add((DBRecord) null);
	}

	/// <summary>
	/// Nothing is added until a name is chosen. A null record opens the name dialog and makes a
	/// record under the current name with 0 rooms. A record is added to the list only if Save
	/// succeeds.
	/// </summary>
	public override void Add(DBRecord oRecord)
	{
		if (Functions.Empty(__Usual.op_Implicit(oNameRec)))
		{
			Library.Functions.DebugOutput((__Usual) "ERROR empty name rec");
			return;
		}
		RoomNameRecordDesc oDescRec;
		if (Functions.Empty(__Usual.op_Implicit(oRecord)))
		{
			__Array aNameDesc;
			// aNameDesc is null when the dialog is cancelled, and the Empty test covers that case.
			aNameDesc = _GetName("","");
			if (!Functions.Empty((__Usual) aNameDesc) && 
!Functions.Empty(aNameDesc[0]))
			{
				oDescRec=new RoomNameRecordDesc(oProject
,aNameDesc[0],aNameDesc[1],(__Usual) 0
);
				oDescRec.Name=oNameRec.Val;
			}
			else
			{
				return;
			}
		}
		else
		{
			oDescRec = (RoomNameRecordDesc) oRecord;
		}
		if (oDescRec.Save())
		{
			oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
			base.Add(oDescRec);
		}
	}

	/// <summary>
	/// With no name chosen, the list becomes empty. The LEFT JOINs keep descriptions that have no
	/// drawing name or rooms, so count(r.id) gives 0 for them, and the grouping gives one row for
	/// each description and drawing-name pair. Rows are marked IsNew false because they come from
	/// the database.
	/// </summary>
	public override void RefreshListView(params __Usual[] a)
	{
		SQLQuery oQuery;
		__Array aTmpItems;
		aTmpItems = new __Array();
		int i;
		if (!Functions.Empty(__Usual.op_Implicit(oNameRec)))
		{
			i = 1;
		}
		else
		{
			i = 0;
		}
		if (i != 0)
		{
			oQuery=new SQLQuery(oProject
.Connection
,"SELECT n.description, rd.drawing_name, count(r.id) as no_occurrences " + 
										"FROM room_name_description n " + 
											"LEFT JOIN room_drawing_name rd USING (name, description) " + 
											"LEFT JOIN room r using (name, description)" + 
										"WHERE n.name = ? " + 
										"GROUP BY 1,2 " + 
										"ORDER BY 1,2",
new __Array(oNameRec.Val
)
);
			if (!oQuery.Success)
			{
				oQuery.Close();
				return;
			}
			while (!oQuery.EOF)
			{
				RoomNameRecordDesc oRec;
				oRec=new RoomNameRecordDesc(oProject, Library.Functions.FromDBToString(oQuery.FieldGetByName("description")),Library.Functions.FromDBToString(oQuery.FieldGetByName("drawing_name")),Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_occurrences"))
);
				oRec.Name=oNameRec.Val;
				oRec.IsNew=false;
				Functions.AAdd(aTmpItems, __Usual.op_Implicit(oRec));
				oQuery.Skip(1);
			}
			oQuery.Close();
		}
		aItems = aTmpItems;
		base.RefreshListView();
	}

	public virtual void Edit(params __Usual[] a)
	{
		_DoEdit(false);
	}

	public virtual RoomNameRecordName NameRec
	{
		set
		{
			// This is a reference comparison: setting the current record again runs no query, and
			// setting null empties the list.
			if (value != oNameRec)
			{
				oNameRec = value;
				RefreshListView();
			}
		}
	}
}
