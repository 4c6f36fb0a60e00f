// Stand-in for the VO system classes that the GUI code uses (HyperLabel, FieldSpec, DataField, OleAutoObject):
// they keep their names, captions, descriptions and field types for the code to read back. FileSpec looks
// its file up on the file system.
using Vulcan;

namespace Vulcan.VO
{
	public class HyperLabel : VObject
	{
		public __Symbol NameSym { get; set; }
		public string Name => NameSym.ToString();
		public __Usual Caption { get; set; }
		public __Usual Description { get; set; }
		public __Usual HelpContext { get; set; }
		public HyperLabel(params __Usual[] args)
		{
			var n = Arg(args, 0);
			NameSym = n.ToObject() is __Symbol s ? s : new __Symbol(Str(args, 0));
			Caption = Arg(args, 1); Description = Arg(args, 2); HelpContext = Arg(args, 3);
		}
		public static implicit operator HyperLabel(__Usual u) => (HyperLabel)u.ToObject();
	}

	/// <summary>VO's FileSpec: a file by its path; Find tells whether the file is there.</summary>
	public class FileSpec : VObject
	{
		readonly string _path;
		public FileSpec(params __Usual[] args) { _path = Str(args, 0); }
		public virtual bool Find() => System.IO.File.Exists(_path);
	}

	public class FieldSpec : VObject
	{
		public HyperLabel HyperLabel { get; set; }
		public __Usual ValType { get; set; }
		public __Usual Length { get; set; }
		public __Usual Decimals { get; set; }
		public __Usual Picture { get; set; }
		public __Usual Required { get; set; }
		public FieldSpec(params __Usual[] args)
		{
			HyperLabel = Obj(args, 0) as HyperLabel; ValType = Arg(args, 1); Length = Arg(args, 2); Decimals = Arg(args, 3);
		}
		public __Symbol NameSym => HyperLabel != null ? HyperLabel.NameSym : default(__Symbol);
		public static implicit operator FieldSpec(__Usual u) => (FieldSpec)u.ToObject();
	}

	public class DataField : VObject
	{
		public HyperLabel HyperLabel { get; set; }
		public FieldSpec FieldSpec { get; set; }
		public DataField(params __Usual[] args) { HyperLabel = Obj(args, 0) as HyperLabel; FieldSpec = Obj(args, 1) as FieldSpec; }
		public __Symbol NameSym => HyperLabel != null ? HyperLabel.NameSym : default(__Symbol);
	}

	/// <summary>An OLE automation object by ProgID. There is no COM here: no server is started, fInit stays false
	/// (the callers check it and report the missing component), and a method sent to it answers NIL.</summary>
	public class OleAutoObject : VObject
	{
		public bool fInit;
		public OleAutoObject(params __Usual[] args) { }
		public virtual __Usual NoMethod(params __Usual[] args) => __Usual._NIL;
	}
}
