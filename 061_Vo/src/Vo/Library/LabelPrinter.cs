/*
 * Drives a label-printing automation document through late-bound calls. Start creates the
 * automation object and must run first, since every other method sends to oDoc. Open then loads a
 * template, SetText and SetBarCode fill it in, and NextLabel or Print sends it to the printer.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using global::Library;

namespace Vo.Library
{
	public class LabelPrinter 
	{
		protected Vulcan.VO.Window oOwner;
		protected __Usual oDoc;

		[ClipperCallingConvention()]
		public virtual void Close(params __Usual[] a)
		{
			__InternalSend(this.oDoc, "Close");
		}

		[ClipperCallingConvention("oOwner")]
		public LabelPrinter(params __Usual[] a)
		{
			__Usual env_oOwner = a != null && (a.Length > 0) ? a[0] : __Usual._NIL;
			this.oOwner = (Vulcan.VO.Window)env_oOwner.ToObject();
		}

		[ClipperCallingConvention()]
		public virtual bool Start(params __Usual[] a)
		{
			this.oDoc = new OleAutoObject("BrssCom.Document"); 
			// A false init flag from the automation object produces a message to the owner window
			// and a false result.
			if (!IVarGet(this.oDoc.ToObject(), "fInit"))
			{
				global::Library.Functions.InformationBox("Feil ved initialisering av Brother skriver komponent", "Klarte ikke å start klientkomponentet B-PAC for Brother skrivere. Sørg for at dette er installert eller last det ned fra http://www.brother.com/bpac/uk/bpacsdk_download.html", this.oOwner);
				return(false);
			}

			return(true);
		}

		[ClipperCallingConvention()]
		public virtual void NextLabel(params __Usual[] a)
		{
			// Prints with a different numeric option than Print and keeps the document open for
			// further labels.
			__InternalSend(this.oDoc, "DoPrint", (__Usual)1073742336u, (__Usual)"galtenix");
		}

		 [ClipperCallingConvention()]
		public virtual bool Open(params __Usual[] a)
		{
		    // label.lbx in the work directory is used when present; otherwise the user picks a
		    // file, and cancelling returns false.
		    string cPath=VulcanRTFuncs.Functions.WorkDir()+"label.lbx";
		    if (!VulcanRTFuncs.Functions.File(cPath))
		    {
			    StandardFileDialog oDialog = new OpenDialog(new __Usual[] {this.oOwner,"*.lbl;*.lbx"});
			    oDialog.Show();
			    if (Empty(oDialog.FileName))
			    {
				    return(false);
			    }			    
			    cPath=(string)oDialog.FileName;
		    }
			if (!__InternalSend(this.oDoc, "Open", cPath))
			{
				global::Library.Functions.InformationBox("Klarte ikke åpne filen: "+cPath, "",this.oOwner);
				return(false);
			}
			return(true);
		}

		[ClipperCallingConvention()]
		public virtual void Print(params __Usual[] a)
		{
			// Printing here is followed by closing the document, so Open is needed again before
			// the next label.
			__InternalSend(this.oDoc, "DoPrint", (__Usual)512u, (__Usual)"galtenix");
			__InternalSend(this.oDoc, "Close");
		}


		public virtual void SetBarCode(string cCode)
		{
			// The barcode data is always written to index 0.
			__InternalSend(this.oDoc, "SetBarcodeData", 0, cCode);
		}

		public virtual void SetText(string cField, string cText)
		{
			int nIndex = (int) __InternalSend(this.oDoc, "GetTextIndex", cField);
			// An index of -1 means the template has no field with that name, so the text is
			// dropped without any error.
			if (nIndex == -1)
			{
				return;
			}
			__InternalSend(this.oDoc, "SetText", nIndex, cText);
		}
	}
}
