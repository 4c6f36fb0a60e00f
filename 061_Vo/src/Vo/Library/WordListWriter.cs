/*
 * Exports a list window to Word through WordWrapper. Start creates the wrapper and begins a range.
 * WriteListWindow adds one tab-separated paragraph for the header and one per row, then converts
 * the range into a table. FillGeneratedInfo writes the header and footer at most once, and Show
 * appends closing progress, shows the document and cleans up the wrapper.
 */
using System;
using Languages;
using System.Windows;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using global::Library;


namespace Vo.Library
{
	public class WordListWriter : OfficeWriter
	{
		protected bool lDrawAsTable = false;

		protected WordWrapper oWW;

		public virtual void AppendHeader(string c, int nStyle)
		{
			this.oWW.AppendHeader(c, nStyle);
		}

		public override void Show()
		{
			if (!Empty(__Usual.op_Implicit(this.oWW)))
			{
				this.oWW.AppendProgress(global::Languages.Language.GetLang("LANG_ENDING"));
				this.oWW.Show();
				this.oWW.CleanUp();
			}
		}

		public virtual bool DrawAsTable { set { this.lDrawAsTable = value; } }

		public virtual void WriteListWindow(ListWindowCommon oListWindowIn)
		{
			string cHeader = "";
			if (Empty(__Usual.op_Implicit(this.oWW)))
			{
				throw new System.ApplicationException("Unable to write to word - empty writer");
			}
			this.oWW.AppendProgress(global::Languages.Language.GetLang("LANG_FILLING_TEXT"));
			FastSortListView oLV = oListWindowIn.ListView;
			__Array aFields, aFieldsTitles;
			aFields = new __Array(new __Usual[] {  });
			aFieldsTitles = new __Array(new __Usual[] {  });
			__Array aFieldOrder = (__Array)oLV.ColumnOrderArray;
			uint nOrderCount = (uint)aFieldOrder.Length;
			cHeader = "";
			// Columns are taken in display order, and columns with an empty caption are left out;
			// a tab goes before every title after the first.
			for (uint i = 1u; i <= nOrderCount; i++)
			{
			    ListViewColumn oColumn=(ListViewColumn)oLV.GetColumn(aFieldOrder[(int)i - 1]).ToObject();
				if (!Empty(oColumn.Caption))
				{
					aFields.AAdd(aFieldOrder[(int)i-1]);
					aFieldsTitles.AAdd(oColumn.Caption);
					if (aFieldsTitles.ALen() > 1u)
					{
						cHeader=cHeader+"\t";
					}
					cHeader=(string)(cHeader+oColumn.Caption);
				}
			}
			// With no captioned columns nothing is written, although the progress text has already
			// been appended.
			if (aFieldsTitles.ALen() == 0u)
			{
				return;
			}
			this.oWW.AddParagraphToRange(cHeader);
			uint nNumFields = aFields.ALen();
			// The header paragraph has already been written when this limit throws for 60 or more
			// fields.
			if (nNumFields >= 60u)
			{
				throw new System.ArgumentException(string.Format(global::Languages.Language.GetLang("LANG_TOO_MANY_FIELDS_SELECTED_FOR_WORD_EXPORT"), nNumFields));
			}
			uint nItemCount = (uint)oLV.ItemCount;
			for (uint i = 1u; i <= nItemCount; i++)
			{
				cHeader="";
				// Items are fetched 1-based; empty items are skipped, and each written row reuses
				// cHeader as its text buffer.
				ListViewItem oRecord = (ListViewItem)oLV.GetItemAttributes(i).ToObject();

				if (Empty(oRecord))
				{
					continue;
				}
				for (uint j = 1u; j <= nNumFields; j++)
				{
					if (j > 1u)
					{
						cHeader=cHeader+"\t";
					}
					cHeader=cHeader+(string)oRecord.GetText(aFields[(int)j - 1]);
				}
				this.oWW.AddParagraphToRange(cHeader);
			}
		    this.oWW.AppendProgress(global::Languages.Language.GetLang("LANG_CREATING_TABLE"));
            try
			{
				this.oWW.RangeToTable("\t",16,true);
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				// The wrapper is cleaned up before the COM error is thrown on.
				this.oWW.CleanUp();
				throw ex;
			}
		}
		
		public virtual void FillGeneratedInfo()
		{
			this.FillGeneratedInfo("", "");
		}

		public override void FillGeneratedInfo(string cName, string cConstructorName)
		{
			string cName_ = "";
			string cDate = "";
			// The flag stops a second call from writing the header and footer again.
			if (this.lGeneratedInfoFilled)
			{
				return;
			}
			cName_ = cConstructorName;
			cDate=global::Languages.Language.GetLang("LANG_GENERATED_BY_GALTENIX");
			if (!Empty(cName))
			{
				// With a name, the text becomes the generated text, ".", the "by" text, the name
				// and a space; the current time follows in the thread culture's "f" format.
				cDate=cDate+"."+global::Languages.Language.GetLang("LANG_BY")+cName+" ";
			}
			cDate += DateTime.Now.ToString("f", System.Threading.Thread.CurrentThread.CurrentCulture);
			this.oWW.FillHeaderFooter(cName_, cDate);
			this.lGeneratedInfoFilled = true;
		}

		public override bool Start()
		{
			try
			{
				// oWW is assigned before Start and BeginRange run, so after a failure there it
				// still refers to that wrapper while this method returns false.
				this.oWW = new WordWrapper();
				this.oWW.Start();
				this.oWW.BeginRange();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

	}

}
