/*
 * Base for modeless dialogs that edit the rows of one database table in a list view, with buttons
 * beside it. A subclass supplies the table name, the field, title, width and type arrays, the
 * order clause, the id field and the buttons through InitializeSettings. RefreshListView selects
 * the fields plus the id, and FillListView turns each row into a list item that stores the id as
 * the value of its first column. Add, Properties and Remove show a DynamicGUIDialog or a
 * confirmation box, run an INSERT, UPDATE or DELETE with ? parameters, and then refresh the list
 * or patch it in place. A double-click, Return and two key codes lead to these methods.
 */
using Torvoza.Galtenix.Library;
using Languages;
using Vulcan.VO;
using Vulcan;
using Vo.ProjectLibrary;
using System.Windows.Forms;
using Library;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using System.Data;
using System.ServiceModel;
using VO = Vulcan.VO;
//
namespace renraVo{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class TableEditorDialog : Vulcan.VO.ModelessDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oItem) as the evaluation-matrix starter makes its subclass: the table's settings
		/// for the item (InitializeSettings), the list with one column per field (named by the field FillListView reads),
		/// one button per entry of aButtons beside it (its symbol the method it calls), and the table's rows.
		/// </summary>
		public TableEditorDialog(params Vulcan.__Usual[] args) : base(args)
		{
			// args[0] goes to the base as the owner. InitializeSettings must run before the list
			// is built, because it fills the arrays and names that every later step reads.
			oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(args[1]);
			InitializeSettings((Torvoza.Galtenix.Classes.DBItem)Vulcan.__Usual.ToObject(args[2]));
			int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width");
			int nHeight = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height");
			// The list leaves a 130-pixel strip on the right of the canvas, where the buttons sit
			// 120 pixels in from the right edge.
			oListView = new VO.ListView(this, -1, new VO.Point(0, 0), new VO.Dimension(nWidth - 130, nHeight));
			for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aListViewColumFields); i++)
			{
				VO.ListViewColumn oColumn = new VO.ListViewColumn(aListViewColumWidth[i - 1], aListViewColumNames[i - 1]);
				oColumn.NameSym = VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields[i - 1]);
				oListView.AddColumn(oColumn);
			}
			oListView.Show();
			// The buttons stack upward from the bottom: the first has its top 30 pixels above the
			// canvas bottom, the second 60 pixels above it, and so on.
			for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aButtons); i++)
			{
				VO.PushButton oButton = new VO.PushButton(this, -1, new VO.Point(nWidth - 120, nHeight - 30 * i), new VO.Dimension(110, 24));
				oButton.HyperLabel = new VO.HyperLabel(aButtons.__GetElement(i - 1, 0), aButtons.__GetElement(i - 1, 1));
				oButton.Show();
			}
			RefreshListView();
		}
		protected Torvoza.Galtenix.Classes.Project oProject ;
		
		protected Vulcan.VO.ListView oListView;
		
		protected Vulcan.__Array aButtons;
		
		protected string cTableName;
		
		protected Vulcan.__Array aListViewColumFields;
		
		protected Vulcan.__Array aListViewColumNames;
		
		protected Vulcan.__Array aListViewColumWidth;
		
		protected Vulcan.__Array aColumnTypes;
		
		protected Vulcan.__Array aColumnWidth;
		
		protected Vulcan.__Array aListViewColumType;
		
		protected string cOrderField;
		
		protected string cIdAttr;
		
		/// <summary>
		/// It must set cTableName, cIdAttr, cOrderField, aButtons and the column arrays.
		/// cOrderField is appended directly after the table name, so any clause it holds needs its
		/// own leading space.
		/// </summary>
		protected abstract void InitializeSettings(Torvoza.Galtenix.Classes.DBItem oItem);
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void Add(params Vulcan.__Usual[] a)
		{
			// Variable declaration
			Vo.ProjectLibrary.DynamicGUIDialog oDialog= null;
			Vo.Library.SQLQuery oQry = null;
			string cSQL = "";
			uint i = (uint)0;
			
			// The title arrays, types and widths give one input per field. With no start values
			// passed, the inputs begin empty.
			oDialog = new Vo.ProjectLibrary.DynamicGUIDialog(this, 1, Languages.Language.GetLang("LANG_ADD"), aListViewColumNames, aColumnTypes, Vulcan.__Usual._NIL, true,aColumnWidth, aListViewColumWidth);
			
			// Show dialog modal
			oDialog.Show();
			// The INSERT runs only when the dialog returns a Result of 1.
			if (oDialog.Result == 1)
			{
				
				cSQL = " (";
				// With fields A, B and C, this loop adds "A, " and "B, " and exits with i = 3, so
				// the next line closes the list with C. The result is " (A, B, C) VALUES (?, ?,
				// ?)".
				for (i = 1; i <= (VulcanRTFuncs.Functions.ALen(aListViewColumFields) - 1); i++)
				{
					cSQL = cSQL + aListViewColumFields[(int)(i - 1)] + ", ";
				}
				
				cSQL = cSQL + aListViewColumFields[(int)(i - 1)] + ") VALUES (";
				for (i = 1; i <= (VulcanRTFuncs.Functions.ALen(aListViewColumFields) - 1); i++)
				{
					cSQL = cSQL + "?, ";
				}
				
				cSQL = cSQL + "?)";
				
				// oDialog.Values fills the placeholders in field order.
				oQry = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO " + cTableName + cSQL, oDialog.Values);
				
				oQry.Close();
				
				RefreshListView();
				
			}
			oListView.SetFocus();
			
		}
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void RefreshListView(params Vulcan.__Usual[] a)
		{
			// Variable declaration
			uint i = (uint)0;
			Vo.Library.SQLQuery oQry = null;
			string cSQL = "";
			
			// The last field is appended after the loop, followed by cIdAttr. The id column is
			// read along with the shown fields so FillListView can store it.
			for (i = 1; i <= (VulcanRTFuncs.Functions.ALen(aListViewColumFields) - 1); i++)
			{
				cSQL = cSQL + aListViewColumFields[(int)(i - 1)] + ", ";
			}
			
			cSQL = cSQL + aListViewColumFields[(int)(i - 1)] + ", " + cIdAttr;
			cSQL = "SELECT " + cSQL + " FROM " + cTableName + cOrderField;
			oQry = new Vo.Library.SQLQuery(oProject.Connection, cSQL, null);
			
			// If the query fails, the list keeps its current rows.
			if (oQry.Success)
			{
				FillListView(__Usual.op_Implicit(oQry));
			}
			
			oQry.Close();
			
		}
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oQueryIn"})]
		public virtual Vulcan.__Usual FillListView(params Vulcan.__Usual[] a)
		{
			// Variable declaration
			Vulcan.__Usual oQueryIn = Vulcan.__Usual._NIL;
			Vulcan.__Usual ReturnValue;
			Vulcan.VO.ListViewItem oItem = null;
			
			if (a != null && a.Length > 0) oQueryIn = a[0];
			
			Vo.Library.SQLQuery oQry = (Vo.Library.SQLQuery)Vulcan.__Usual.ToObject(oQueryIn);
			this.oListView.DeleteAll();
			{
				uint i = (uint)0;
				// Fields are taken from each column's NameSym, so the list's columns, not the
				// arrays, decide what is read.
				int columns = (int)this.oListView.ColumnCount;
				while (!oQry.EOF)
				{
					oItem = new Vulcan.VO.ListViewItem();
					__Symbol cNameAttr = default(__Symbol);
					for (i = 1; i <= (uint)columns; i++)
					{
						cNameAttr = (Vulcan.__Symbol)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.oListView.GetColumn(i)), "NameSym");
						oItem.SetText(
                            Library.Functions.FromDBToString(oQry.FieldGetByName(VulcanRTFuncs.Functions.Symbol2String(cNameAttr))), cNameAttr);
						oItem.SetValue(Library.Functions.FromDBToString(oQry.FieldGetByName(VulcanRTFuncs.Functions.Symbol2String(cNameAttr))), cNameAttr);
						// aListViewColumType is optional: when it is empty or shorter than the
						// column count, values stay as strings. The types "N" and "Price" store a
						// float as the value, while the text stays a string.
						if (!VulcanRTFuncs.Functions.Empty(aListViewColumType) && VulcanRTFuncs.Functions.ALen(aListViewColumType) >= i && (aListViewColumType[(int)(i - 1)] == (Vulcan.__Usual)"N" || aListViewColumType[(int)(i - 1)] == (Vulcan.__Usual)"Price"))
						{
                            oItem.SetValue(Library.Functions.FromDBToFloat(
                                oQry.FieldGetByName(
                                VulcanRTFuncs.Functions.Symbol2String(cNameAttr))), cNameAttr);
						}
						// The first column's value is replaced by the row's id. Properties and
						// Remove read the id back from there to build their WHERE clause.
						if (i == (uint)1)
						{
							oItem.SetValue(oQry.FieldGetByName(cIdAttr), cNameAttr);
						}
						
						
					}
					oItem.ItemIndex = (int)i;
					this.oListView.AddItem(oItem);
					oQry.Skip(1);
				}
			}
			// After a fill, the first row is selected and focused, so Return or Delete act on it
			// without a click.
			if (this.oListView.ItemCount > (Vulcan.__Usual)0)
			{
				oItem = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(this.oListView.GetItemAttributes(1));
				oItem.Selected = true;
				oItem.Focused = true;
				oListView.SetItemAttributes(oItem);
			}
			ReturnValue = Vulcan.__Usual._NIL;
			return ReturnValue;
		}
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oListViewMouseEvent"})]
		public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual ReturnValue;
			
			Properties();
			
			ReturnValue = Vulcan.__Usual._NIL;
			return ReturnValue;
		}
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual Vulcan.__Usual OnReturnKeyDown(params Vulcan.__Usual[] a)
		{
			Properties();
			
			
			return Vulcan.__Usual._NIL;
		}
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void Properties(params Vulcan.__Usual[] a)
		{
			// Variable declaration
			string cSQL = "";
			Vo.Library.SQLQuery oQry = null;
			Vo.ProjectLibrary.DynamicGUIDialog oDialog = null;
			// With no row selected, nothing happens.
			Vulcan.VO.ListViewItem oItem = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(this.oListView.GetSelectedItem());
			if (VulcanRTFuncs.Functions.Empty(oItem))
			{
			}
			else
			{
				uint i = (uint)0;
				Vulcan.__Array aFields = new Vulcan.__Array();
				// The edit dialog starts from the row's shown text, one entry per field in field
				// order.
				for (i = 1; (i <= VulcanRTFuncs.Functions.ALen(aListViewColumFields)); i++)
				{
					VulcanRTFuncs.Functions.AAdd(aFields, oItem.GetText(VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields[(int)(i - 1)])));
				}
				
				oDialog = new Vo.ProjectLibrary.DynamicGUIDialog(this, 1, Languages.Language.GetLang("LANG_EDIT"), aListViewColumNames, aColumnTypes, aFields, true, aColumnWidth);
				
				// Show dialog modal
				oDialog.Show();
				if (oDialog.Result == 1)
				{
                    Vulcan.__Array laAttributten;
					Vulcan.__Array aValues = oDialog.Values;
                    // A copy of the entered values is kept so the row's text can be updated after
                    // the query without reloading the table.
                    laAttributten = VulcanRTFuncs.Functions.AClone(aValues);

					// With fields A and B this builds "A=?, B=?  WHERE id=?", where id stands for
					// cIdAttr. aParams is then the values followed by the row's id, so the last
					// placeholder gets the id.
					for (i = 1; i <= (VulcanRTFuncs.Functions.ALen(aListViewColumFields) - 1); i++)
					{
						cSQL = cSQL + aListViewColumFields[(int)(i - 1)] + "=?, ";
					}
					Vulcan.__Usual uId = oItem.GetValue(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oListView.GetColumn(1)), "NameSym"));
					cSQL = cSQL + aListViewColumFields[(int)(i - 1)] + "=?  WHERE " + cIdAttr + "=?";
					
					Vulcan.__Array aParams = VulcanRTFuncs.Functions.AClone(aValues);
					VulcanRTFuncs.Functions.AAdd(aParams, uId);
					
					oQry = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE " + cTableName + " SET " + cSQL, aParams);
					
					oQry.Close();
					
					// On success, only the edited row is patched in place and the list is not
					// requeried, so cOrderField sorting is not reapplied after an edit.
					if (oQry.Success)
					{
						for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aListViewColumFields); i++)
						{
							oItem.SetText(VulcanRTFuncs.Functions.AsString(laAttributten[(int)(i - 1)]), VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields[(int)(i - 1)]));
						}
						
						oListView.SetItemAttributes(oItem);
						
					}
					
				}
				
			}
			
		}
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oCon", "wKeyCode"})]
		public virtual void OnKey(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual wKeyCode = Vulcan.__Usual._NIL;
			
			// Grab passed parameter
			if (a != null && a.Length > 1) wKeyCode = a[1];

			// One key code calls Remove and another calls Add. Any other key does nothing here.
			if ((wKeyCode == (Vulcan.__Usual)46u))
			{
				Remove();
			}
			else
			{
				if ((wKeyCode == (Vulcan.__Usual)45u))
				{
					Add();
				}
			}
			
		}
		
		/// <summary>
		/// Overrides ModelessDialog
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void Remove(params Vulcan.__Usual[] a)
		{
			// Variable declaration
			string cSQL = "";
			
			Vulcan.VO.ListViewItem oItem = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(this.oListView.GetSelectedItem());
			if (VulcanRTFuncs.Functions.Empty(oItem))
			{
			}
			else
			{
				// The row is deleted only after the user confirms in the yes/no box.
				if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"),Languages.Language.GetLang("LANG_CONFIRM_DELETE_RECORD"), this))
				{
					Vulcan.__Array aParams = new Vulcan.__Array();
					// The id comes from the value of the first column, where FillListView stored
					// it.
					VulcanRTFuncs.Functions.AAdd(aParams, oItem.GetValue(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oListView.GetColumn(1)), "NameSym")));
					cSQL = "DELETE FROM " + cTableName + " WHERE " + cIdAttr + "=?";
					
					Vo.Library.SQLQuery oQry = new Vo.Library.SQLQuery(oProject.Connection, cSQL, aParams);
					
					// The index is read before the item is deleted so a neighbouring row can be
					// selected afterward.
					int nRecord = (int)oItem.ItemIndex;
					if (oQry.Success)
					{
						
						oListView.DeleteItem(nRecord);
						
						// The row that moves into the deleted row's place is selected. If the last
						// row was deleted, the one before it is selected instead. For example,
						// with 5 rows, deleting row 5 leaves 4 rows, so 5 > 4 and row 4 is
						// selected. If no rows remain, nothing is selected.
						if (nRecord <= oListView.ItemCount)
						{
							oListView.SelectItem(nRecord);
						}
						else
						{
							if (oListView.ItemCount > (Vulcan.__Usual)0)
							{
								oListView.SelectItem(nRecord - 1);
							}
							
						}
						
					}
				}
				
				oListView.SetFocus();
				
			}
			
		}
	}
}
