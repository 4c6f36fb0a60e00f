using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

	public class TdbRelationListWindow : DbItemTabListWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as the system and component tab windows make their relation pages: the view
		/// window GoTo selects in (the tab window's owner) and the images GetImageIndex picks, 1 where the loaded
		/// item is the relating side, 2 where it is the related side; the kinds make their columns.
		/// </summary>
		public TdbRelationListWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oTdbViewWindow = __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(args[0]), "Owner")) as TdbViewWindow;
			ImageList oImages = new ImageList((__Usual)2, (__Usual)new Dimension((__Usual)16, (__Usual)16), __Usual._NIL, (__Usual)33);
			oImages.Add((__Usual)new Icon((__Usual)new Resource_IDT_BLUE_ARROW_RIGHT(), __Usual._NIL, (__Usual)16, (__Usual)16));
			oImages.Add((__Usual)new Icon((__Usual)new Resource_IDT_BLUE_ARROW_LEFT(), __Usual._NIL, (__Usual)16, (__Usual)16));
			((Vulcan.VO.ListView)oListView).SmallImageList = (__Usual)oImages;
		}

		protected TdbViewWindow oTdbViewWindow;
		protected bool lIsReadOnly;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual string _GetConnectionRole(params Vulcan.__Usual[] _p)
		{
		string sRetVal = "";
		DynamicGUIDrawer xDraw = default;
		int nAddX = default;
		SQLQuery oSql = new SQLQuery(oProject.Connection, "SELECT role FROM tdb_relation_role", (__Array)null, false);
		if (oSql.Success)
		{
			__Array aDefaultRoles = new __Array();
			while (!oSql.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aDefaultRoles, VulcanRTFuncs.Functions.AllTrim(Library.Functions.FromDBToString(oSql.FieldGet(1))));
				oSql.Skip(1);
			}
			oSql.Close();
			bool bContinue = true;
			while (bContinue)
			{
				xDraw = new DynamicGUIDrawer();
				if (oProject.User.TdbRights == PermissionLevel.Admin)
				{
					nAddX = 6;
				}
				else
				{
					nAddX = 4;
				}
				xDraw.Add(new __Usual[] {
					Languages.Language.GetLang("LANG_ROLE"),
					__Usual.op_Implicit(new GUIElementComboBox(aDefaultRoles, nAddX))
				});
				DynamicGUIDialog oForm = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, Languages.Language.GetLang("LANG_NEW") + " " + Languages.Language.GetLang("LANG_CONNECTION"), __Usual.op_Implicit(xDraw));
				oForm.Show(3);
				if (oForm.Result == 1)
				{
					sRetVal = (string)oForm.Values[0];
					if (VulcanRTFuncs.Functions.Empty(sRetVal))
					{
						Library.Functions.InformationBox(Languages.Language.GetLang("LANG_CHOOSE_VALUE"), Languages.Language.GetLang("LANG_MUST_CHOOSE_ROLE"), this);
					}
					else if (VulcanRTFuncs.Functions.AScan(aDefaultRoles, sRetVal) == 0)
					{
						if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_NEW_ROLE") + ": " + sRetVal + "?", Languages.Language.GetLang("LANG_INSERT_NEW_ROLE"), this))
						{
							oSql = new SQLQuery(oProject.Connection, "INSERT INTO tdb_relation_role(role) VALUES (?)", new __Array(new __Usual[] { sRetVal }), false);
							if (!oSql.Success)
							{
								sRetVal = "";
								return sRetVal;
							}
							bContinue = false;
						}
					}
					else
					{
						bContinue = false;
					}
				}
				else
				{
					sRetVal = "";
					return sRetVal;
				}
			}
		}
		else
		{
			oSql.Close();
			sRetVal = "";
		}
		return sRetVal;
		}

		public virtual bool IsReadOnly
		{
			get
			{
				return lIsReadOnly;
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void Delete(params Vulcan.__Usual[] _p)
		{
		if (!(oProject.User.TdbRights > PermissionLevel.Write))
		{
			base.Delete();
		}
		return;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
		public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] _p)
		{
		Vulcan.__Usual IRetVal = default;
		GoTo();
		IRetVal = __Usual._NIL;
		return IRetVal;
		}

		public virtual void DropObjects(Vulcan.__Array a)
		{
		Library.Functions.DebugOutput("ERROR: Must be overwritten");
		return;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
		public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] _p)
		{
		Vulcan.__Usual IRetVal = default;
		Vulcan.__Usual oMenuInitEvent = default;
		if (_p != null && _p.Length > 0)
		{
			oMenuInitEvent = _p[0];
		}
		_Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oMenu)))
		{
			IRetVal = __Usual._NIL;
		}
		else
		{
			if (oListView.SelectedCount >= 1)
			{
				oMenu.EnableItem(1233);
			}
			else
			{
				oMenu.DisableItem(1233);
			}
			if (oListView.SelectedCount == 1)
			{
				oMenu.EnableItem(1248);
			}
			else
			{
				oMenu.DisableItem(1248);
			}
			if (IsReadOnly)
			{
				oMenu.DisableItem(1249);
			}
			else
			{
				oMenu.EnableItem(1249);
			}
			IRetVal = __Usual._NIL;
		}
		return IRetVal;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void NewRelation(params Vulcan.__Usual[] _p)
		{
		Library.Functions.DebugOutput("WARNING: Must be overwritten");
		return;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void GoTo(params Vulcan.__Usual[] _p)
		{
		Library.Functions.DebugOutput("ERROR: Must be overwritten");
		return;
		}

		public virtual void SetReadOnly(bool lValue)
		{
		this.lIsReadOnly = lValue;
		return;
		}
	};
