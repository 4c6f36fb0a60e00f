/*
 * Manages view-filter types stored in the table named by cTypeTable, fills the oViewsCB combo box
 * from it, and lets the user rename, re-flag or add types through a three-field dialog (name,
 * default, user view). Edit and NewViewType both trim the name and reject it if empty, write
 * through a parameterised SQLQuery, then call Load, reselect the saved name in the combo and pass
 * it to oViewWin.UserViewTypeChanged. Load must run before the reselect because it refills the
 * combo and selects item 1.
 */
using System.Text;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace JrxmlUI
{
	public class RFPViewFilterAdminDetailWindow : DynamicViewFilterAdminDetailWindow
	{
		public RFPViewFilterAdminDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

		public override void Edit(params __Usual[] @params)
		{
			string text = "";
			string str = "";
			// The combo value is the raw type name, not the decorated text that Load builds, so it
			// can serve as the query key.
			text = Functions.AsString(oViewsCB.Value);
			if (!Functions.Empty(text))
			{
				SQLQuery cSQLQuery = new SQLQuery(oProject.Connection, new StringBuilder("SELECT default_type, user_view from ").Append(cTypeTable).Append(" where type=?").ToString(), new __Array(new __Usual[1]
				{
					text
				}), new __Array(new __Usual[1]
				{
					false
				}));
				// Proceeds only when exactly one row matches; FieldGet(1) and FieldGet(2) are then
				// default_type and user_view, in SELECT order.
				if (cSQLQuery.Success && cSQLQuery.RowCount == 1)
				{
					DynamicGUIDialog dynamicGUIDialog = new DynamicGUIDialog(new __Usual[6]
					{
						__Usual.op_Implicit(this),
						1,
						Language.GetLang("LANG_VIEW_FILTER"),
						new __Array(new __Usual[3]
						{
							Language.GetLang("LANG_NAME"),
							Language.GetLang("LANG_DEFAULT"),
							Language.GetLang("LANG_USER_VIEW")
						}),
						new __Array(new __Usual[3]
						{
							"C",
							"l",
							"l"
						}),
						new __Array(new __Usual[3]
						{
							text,
							Library.Functions.FromDBToLogic(cSQLQuery.FieldGet(1)),
							Library.Functions.FromDBToLogic(cSQLQuery.FieldGet(2))
						})
					});
					dynamicGUIDialog.Show(new __Usual[1]
					{
						3
					});
					// Nothing is written unless the dialog's Result equals 1.
					if ((__Usual)dynamicGUIDialog.Result == (__Usual)1)
					{
						str = Functions.AllTrim((string)dynamicGUIDialog.Values[0]);
						bool lValue = (__Usual)dynamicGUIDialog.Values[1];
						bool flag = (__Usual)dynamicGUIDialog.Values[2];
						if (Functions.Empty(str))
						{
							Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
						}
						else
						{
							// The WHERE clause uses the old name in text while SET writes the new
							// name in str, so a rename changes the key of the same row; the second
							// array marks the two logic values.
							cSQLQuery = new SQLQuery(oProject.Connection, new StringBuilder("UPDATE ").Append(cTypeTable).Append(" SET type=?, default_type=?, user_view=? WHERE type=?").ToString(), new __Array(new __Usual[4]
							{
								str,
								lValue,
								flag,
								text
							}), new __Array(new __Usual[4]
							{
								false,
								true,
								true,
								false
							}));
							cSQLQuery.Close();
							Load();
							oViewsCB.Value = str;
							oViewWin.UserViewTypeChanged(str);
						}
					}
				}
			}
		}

		public override bool Load(params __Usual[] _)
		{
			// The list starts with one blank entry, so the combo has an item 1 to select even when
			// the query fails.
			__Array aViews = new __Array(new __Usual[] { "" });
			bool result = true;
			// Default types come first, then the rest alphabetically by name.
			SQLQuery cSQLQuery = new SQLQuery(oProject.Connection, new StringBuilder("SELECT * FROM ").Append(cTypeTable).Append(" ORDER BY default_type DESC, type ASC").ToString(), new __Array(new __Usual[0]), false);
			if (cSQLQuery.Success)
			{
				while ((!cSQLQuery.EOF))
				{
					string text = Library.Functions.FromDBToString(cSQLQuery.FieldGetByName("type"));
					string text2 = text;
					if (Library.Functions.FromDBToLogic(cSQLQuery.FieldGetByName("default_type")))
					{
						text2 += " [" + Language.GetLang("LANG_DEFAULT") + "]";
					}
					if (Library.Functions.FromDBToLogic(cSQLQuery.FieldGetByName("user_view")))
					{
						text2 += " [" + Language.GetLang("LANG_USER_VIEW") + "]";
					}
					// Each row adds a display-text and value pair; for type "Main" with
					// default_type true and user_view false, the pair is "Main [<LANG_DEFAULT
					// text>]" and "Main".
					Functions.AAdd(aViews, new __Array(new __Usual[2]
					{
						text2,
						text
					}));
					cSQLQuery.Skip(1);
				}
			}
			else
			{
				Library.Functions.DebugOutput("ERROR: Unable to build userviews combobox");
				result = false;
			}
			cSQLQuery.Close();
			oViewsCB.FillUsing(aViews);
			oViewsCB.CurrentItemNo = 1;
			return result;
		}

		public override void NewViewType(params __Usual[] _)
		{
			string text = "";
			// Same dialog as in Edit, but without a fourth array of starting values.
			DynamicGUIDialog dynamicGUIDialog = new DynamicGUIDialog(new __Usual[5]
			{
				__Usual.op_Implicit(this),
				1,
				Language.GetLang("LANG_NEW_USER_VIEW_TYPE"),
				new __Array(new __Usual[3]
				{
					Language.GetLang("LANG_NAME"),
					Language.GetLang("LANG_DEFAULT"),
					Language.GetLang("LANG_USER_VIEW")
				}),
				new __Array(new __Usual[3]
				{
					"C",
					"l",
					"l"
				})
			});
			dynamicGUIDialog.Show(new __Usual[1]
			{
				3
			});
			if ((__Usual)dynamicGUIDialog.Result == (__Usual)1)
			{
				text = Functions.AllTrim((string)dynamicGUIDialog.Values[0]);
				bool lValue = (__Usual)dynamicGUIDialog.Values[1];
				bool flag = (__Usual)dynamicGUIDialog.Values[2];
				if (Functions.Empty(text))
				{
					Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
					return;
				}
				// A new row is inserted with the trimmed name and both flags; the reload and
				// reselect that follow match Edit.
				SQLQuery cSQLQuery = new SQLQuery(oProject.Connection, new StringBuilder("INSERT INTO ").Append(cTypeTable).Append(" (type, default_type, user_view) VALUES (?,?,?)").ToString(), new __Array(new __Usual[3]
				{
					text,
					lValue,
					flag
				}), new __Array(new __Usual[3]
				{
					false,
					true,
					true
				}));
				cSQLQuery.Close();
				Load();
				oViewsCB.Value = text;
				oViewWin.UserViewTypeChanged(text);
			}
		}
	}
}
