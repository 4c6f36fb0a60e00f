/*
 * Manages a list of TDB file records under the current level item held in oItem. _GetFiles and New
 * both turn a file argument into an array of paths, taking either an array or a single string. New
 * goes through that array and matches each path against aItems by file name. A matching record is
 * replaced after the user confirms, and an unmatched path gets a new TdbFileRecord;
 * TdbFilePropertiesDialog then finishes each file. Properties opens the same dialog for one
 * existing record. New and MenuDisableEnable both allow new files only in leaf folders of a window
 * that is not read-only.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;

using Library;
using static Library.Functions;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Languages;

namespace Vo.ProjectLibrary
{
	public class TdbFileRecordListWindow : FileRecordListWindow
	{
		public TdbFileRecordListWindow(params Vulcan.__Usual[] args) : base(args) { }

		
		/// <summary>
		/// Returns null when no file is chosen or the argument has an unknown type. An array is
		/// returned as it is, and a string is wrapped, so "a.txt" becomes a one-element array.
		/// </summary>
		public virtual __Array _GetFiles(__Usual uFileName)
		{
			__Array uReturn;
			if (Empty(uFileName))
				{
					// The open dialog is shown only when no name was passed. Its FileName then
					// goes through the same type checks as a passed argument.
					OpenDialog oDialog = new OpenDialog(new __Usual[] { __Usual.op_Implicit(this) , ""  });
					
					((StandardFileDialog)(oDialog)).SetStyle(0x00000200, true );
					((StandardFileDialog)(oDialog)).SetStyle(0x00000010, false );
					((StandardFileDialog)(oDialog)).SetStyle(0x00800000, true );
					((StandardFileDialog)(oDialog)).Show(3);
					
					uFileName = ((StandardFileDialog)(oDialog)).FileName;
				}
			
			// Checked a second time because the dialog can leave FileName empty.
			if (Empty(uFileName))
				uReturn = null;
			
			else if (IsArray(uFileName))
				uReturn = (__Array)uFileName;
			
			else if (IsString(uFileName))
				uReturn = new  __Array(new __Usual[]{(string)uFileName});
			
			else
				{
				// An unknown type is only logged, and the caller gets null.
				DebugOutput(new __Usual[]{ "ERROR: unknown type to upload", uFileName});
				uReturn = null;
				}
			
			return uReturn;
		}
			
		[ClipperCallingConvention()]
		public override void SaveAs(params __Usual[] args)
		{
			__Array aFiles = new  __Array();
			__Array aItems = GetSelectedDBRecords();
			// VO arrays are counted from 1, while __GetElement counts from 0, so each index is i -
			// 1.
			for (uint i = 1 ; (i <= ALen(aItems)) ; i++)
				{
				// only filerecords allowed
				if (IsInstanceOfUsual(aItems.__GetElement((int)i - 1), "FILERECORD"))
					AAdd(aFiles,aItems.__GetElement((int)i - 1));
					
				}
			
			// Only FILERECORD instances are passed on; folders and other selected records are
			// dropped. If none are left, _DoSaveAs gets an empty array.
			_DoSaveAs(aFiles);
		}
				
			
		public override void DoOpen(DBRecord oItem)
		{
			// A folder is not opened as a file. The owner selects it as a level item instead.
			if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBFOLDER"))
				__InternalSend(Owner, "SelectLevelItem", new __Usual[] { __Usual.op_Implicit(oItem) });
			
			else
				base.DoOpen(oItem);
		}
	

		
	
		public override DBRecord Properties(DBRecord oItem)
		{
			DBRecord uReturn;
			// Without an argument, the current selection is used. The method returns null when
			// nothing is selected or the item is a folder.
			if (Empty(__Usual.op_Implicit(oItem)))
				oItem = (DBRecord)(GetSelectedDBRecord());  
			
			if (Empty(__Usual.op_Implicit(oItem)))
				{
				uReturn = null;
				}
			
			else if (IsInstanceOfUsual(__Usual.op_Implicit(oItem),"TDBFOLDER"))
				{
				uReturn = null;
				
				}
			else
				{
				FileRecord oFile = (FileRecord)(oItem);
			
				if (!IsInstanceOfUsual(__Usual.op_Implicit(oFile), "TDBFILERECORD"))
					{
				
					DebugOutput(new __Usual[] { "ERROR: File is not of type TdbFileRecord",__Usual.op_Implicit(oFile)});
					uReturn = null;
				
					}
				else
					{
					TdbFileRecord oFileCopy = (TdbFileRecord)(oFile);
					
					// A file that no longer exists is removed from the list view, and no dialog
					// opens.
					if (!oFileCopy.AssertFileExists())
						{
							// Update ListView
							_UpdateItem(oFileCopy, new __Symbol("REMOVE"));
							uReturn = null;
						}
					else
						{
						
						TdbFilePropertiesDialog oDialog = new TdbFilePropertiesDialog(new __Usual[] {__Usual.op_Implicit(this) ,
								Vulcan.__Usual.op_Implicit(oProject) ,
								__Usual.op_Implicit(oFileCopy),
								false});			
					
						if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(this.oItem), "TDBGROUPBYFOLDER"))
							oDialog.TdbGroupByFolder = (TdbGroupByFolder)(this.oItem);
					
						
						oDialog.Show(3);
					
						// Only a Result of 1 updates the list item and returns the record. Any
						// other result returns null and leaves the list unchanged.
						if ((__Usual)(oDialog.Result) == (__Usual)1)
							{
							
							// Update ListView
							_UpdateItem(oFile, new __Symbol("UPDATE"));
							
							
							uReturn = oFile;
							
							}
						else
							uReturn = null;
					
						}
					}
				}// end isfolder
			return uReturn;
		}
	
		[ClipperCallingConvention()]
		public override void MenuDisableEnable(params __Usual[] args)
		{
			
			base.MenuDisableEnable();
			
			if (!Empty(oListView) && IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(this.oItem), "TDBFOLDER"))
				{
				_Menu oMenu;
				oMenu = (_Menu)(__Usual.ToObject(oListView.ContextMenu));
				if (!Empty(oMenu) && !Empty(Vulcan.__Usual.op_Implicit(oItem)))
					{
					TdbFolder	oFolder =(TdbFolder)(oItem);
			
					// Item 1279 is enabled only for a leaf folder in a writable window. This
					// matches the rule New uses.
					if (!oFolder.HasChildren && !this.lReadOnly)
						{
				
							oMenu.EnableItem(1279);
		
						}
					else
						{
					
							oMenu.DisableItem(1279);
				
						}
					}
				}
			
		}// menudisable

		
		
		/// <summary>
		/// Nothing happens without a current item or in read-only mode. A folder that has children
		/// stops with a message; non-folder items go on.
		/// </summary>
		public override void New(__Usual uFileName)
		{
		
			
			string cFileName = "";
			TdbFileRecord oFile;
			TdbManager oTdbManager = (TdbManager)(oProject.TdbManager);
		
			if (!Empty(Vulcan.__Usual.op_Implicit(oItem)) && !lReadOnly)
				{
				if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "TDBFOLDER"))
					{
					TdbFolder oClone = (TdbFolder)(this.oItem);
							
					if (oClone.HasChildren)						{
						InformationBox(Language.GetLang("LANG_SELECT_FOLDER"),  Language.GetLang("LANG_MIDAFEN_CHOOSE_A_LEAF_FOLDER"),this);
						return;
						}
		
					
					}
				
				__Array	aFiles;
				if (IsArray(uFileName))
					aFiles = (__Array)(uFileName);
				else if (IsString(uFileName))
					aFiles = new __Array(new __Usual[]{(string)uFileName});
				else if (Empty(uFileName))
					aFiles = new __Array(new __Usual[]{""});
				else
					{
					DebugOutput(new __Usual[]{ "ERROR: Wrong file types ",uFileName});
					return;
					}
				
				uint nMAX = ALen(aFiles);

				for (uint i = 1; i <= nMAX; i++)
					{
					cFileName = (string)aFiles.__GetElement((int)i - 1);
					// AScan gives the 1-based position of the first item whose Name equals the
					// file-name part of the path, or 0 if none matches. For example,
					// "x\report.pdf" matches an item named "report.pdf".
					uint nScan = AScan(new __Usual[]{
							this.aItems, 
							new FileNameCodeblock(cFileName)
							});
					
					if (nScan != 0)
						{
						// Declining the overwrite skips only this file, and the loop goes on with
						// the next one.
						if (!YesNoBox(Language.GetLang("LANG_FILE_EXISTS"), global::Library.Functions.StringMerge(Language.GetLang("LANG_OVERWRITE_FILE"), System.IO.Path.GetFileName(cFileName)),this))
							continue;
						
						oFile = (TdbFileRecord)(__Usual.ToObject(this.aItems.__GetElement((int)nScan -1)));
						
						// A read-only record is never replaced. A message is shown and the next
						// file follows.
						if (((FileRecord)(oFile)).ReadOnly)
							{
							InformationBox(Language.GetLang("LANG_FILE_EXISTS"), Language.GetLang("LANG_MIDAFEN_ERROR_DELETE_FILE_NO_RIGHTS"), oProject.ShellWindow);
							continue;
							}
						
						((FileRecord)(oFile)).ReplaceFile(cFileName);
						
						}
					else
						{
				
						oFile = new TdbFileRecord(new __Usual[]{0 ,Vulcan.__Usual.op_Implicit(oItem),Vulcan.__Usual.op_Implicit(oProject)});
				
						oFile.FileServiceManager = oProject.FileServiceManager;
				
							// Dateinamen setzen, falls schon bekannt
						if (!Empty(aFiles.__GetElement((int)i - 1)))
							oFile.UploadFilePath = (string)aFiles.__GetElement((int)i - 1);
						
				
						}
					
					// The contract number comes from the item's CONTRACTNO when the item has that
					// access. Otherwise GetContractNo receives an empty string.
					if (IsAccess(oItem,"CONTRACTNO"))
						oFile.ContractNo = oTdbManager.GetContractNo((string)(IVarGet(oItem, "CONTRACTNO")));
					else
						
						oFile.ContractNo = oTdbManager.GetContractNo("");
						
					TdbFilePropertiesDialog oDialog = new TdbFilePropertiesDialog(new __Usual[] { oProject.ShellWindow,
							Vulcan.__Usual.op_Implicit(oProject),
							__Usual.op_Implicit(oFile),
							false});			
				
					// A folder is given to the dialog as a folder, and any other item as a TDB
					// item.
					if (IsInstanceOf(oItem, "TDBFOLDER"))
						oDialog.SetFolders(new __Array(new __Usual[]{Vulcan.__Usual.op_Implicit(oItem)})); 
					else
						oDialog.SetTdbItems(new __Array(new __Usual[]{Vulcan.__Usual.op_Implicit(oItem)})); 
					
					oDialog.SetFocus();
					oDialog.Show(3);
					
					if ((__Usual)(oDialog.Result) == (__Usual)1)
						{
						// Aktualisierung der Anzeige nur sehr umstaendlich zu machen
						// deshalb alles refreshen lassen
						RefreshListView();
						
						}
				
					}// next file
			
				}// if empty
			
			}// new


		// Matches list items whose name equals the file name of the given path
		private sealed class FileNameCodeblock : Codeblock
		{
			private string cFileName;

			internal FileNameCodeblock(string cFileName) : base(1)
			{
				this.cFileName = cFileName;
			}

			/// <summary>
			/// Called once for each element of aItems during the AScan in New. A non-zero result
			/// there means the file name already exists.
			/// </summary>
			public override __Usual Eval(params __Usual[] args)
			{
				__Usual x = Codeblock._BlockArg(args, 0);
				return StrEquals((string)IVarGet(__Usual.ToObject(x), "Name"), System.IO.Path.GetFileName(cFileName));
			}
		}

	}// Class TdbFileRecordListWindow
}// Namespace
