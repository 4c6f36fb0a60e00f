// Stand-in for the VO GUI classes' message boxes and standard dialogs (ErrorBox, InfoBox,
// WarningBox, TextBox, OpenDialog, SaveAsDialog, StandardFolderDialog): nothing is shown here;
// Show() answers as if the box were closed at once (OK for a message box, nothing chosen for a
// file dialog).
using Vulcan;

namespace Vulcan.VO
{
	public class TextBox : VObject
	{
		public object Owner { get; }
		public __Usual Caption { get; set; }
		public __Usual Message { get; set; }
		public __Usual TYPE { get; set; }
		public TextBox(params __Usual[] args) { Owner = Obj(args, 0); Caption = Arg(args, 1); Message = Arg(args, 2); TYPE = Arg(args, 3); }
		public const int BOXREPLYOKAY = 1;
		public virtual __Usual Show(params __Usual[] args) => BOXREPLYOKAY;
	}
	public class ErrorBox : TextBox
	{
		public ErrorBox(params __Usual[] args) : base(Arg(args, 0), "Error", Arg(args, 1)) { }
	}
	public class InfoBox : TextBox
	{
		public InfoBox(params __Usual[] args) : base(args) { }
	}
	public class WarningBox : TextBox
	{
		public WarningBox(params __Usual[] args) : base(args) { }
	}

	public class StandardFileDialog : VObject
	{
		public object Owner { get; }
		public __Usual FileName { get; set; }
		public __Usual Caption { get; set; }
		public __Usual InitialDirectory { get; set; }
		public __Usual DefExt { get; set; }
		public StandardFileDialog(params __Usual[] args) { Owner = Obj(args, 0); FileName = Arg(args, 1); }
		public virtual __Usual SetFilter(params __Usual[] args) => __Usual._NIL;
		/// <summary>The chosen filter (1-based); no dialog is shown here, so the first.</summary>
		public virtual int FilterIndex { get; set; } = 1;
		public virtual __Usual SetStyle(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Show(params __Usual[] args) => false;
	}
	public class OpenDialog : StandardFileDialog
	{
		public OpenDialog(params __Usual[] args) : base(args) { }
	}
	public class SaveAsDialog : StandardFileDialog
	{
		public SaveAsDialog(params __Usual[] args) : base(args) { }
	}
	public class StandardFolderDialog : VObject
	{
		public __Usual Result { get; private set; }
		public StandardFolderDialog(params __Usual[] args) { }
		/// <summary>The folder chosen: none, as no dialog is shown here.</summary>
		public virtual __Usual FolderName { get; set; } = "";
		public virtual __Usual DialogCallBack(params __Usual[] args) => 0;
		public virtual __Usual Show(params __Usual[] args) => false;
	}
}
