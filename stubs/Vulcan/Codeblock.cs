// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's CODEBLOCK. The
// compiled code derives one class per block and overrides Eval.
using System;

namespace Vulcan
{
	public class Codeblock : Runtime.ICodeblock
	{
		private readonly int _pcount;
		private readonly Func<__Usual[], __Usual> _body;

		protected Codeblock(int pcount) { _pcount = pcount; }
		public Codeblock(Func<__Usual, __Usual> body) : this(1) { _body = a => body(_BlockArg(a, 0)); }
		public Codeblock(Func<__Usual, __Usual, __Usual> body) : this(2) { _body = a => body(_BlockArg(a, 0), _BlockArg(a, 1)); }

		public virtual int PCount() => _pcount;
		public virtual __Usual Eval(params __Usual[] args) => _body(args);
		object Runtime.ICodeblock.EvalBlock(params object[] args)
		{
			var a = new __Usual[args?.Length ?? 0];
			for (int i = 0; i < a.Length; i++) a[i] = new __Usual(args[i]);
			return __Usual.ToObject(Eval(a));
		}

		/// <summary>The i-th (0-based) block argument, NIL when the caller passed fewer.</summary>
		public static __Usual _BlockArg(__Usual[] args, int i) => args != null && i < args.Length ? args[i] : __Usual._NIL;

		public override string ToString() => "{|| ... }";
	}

	/// <summary>The base of code blocks written out as classes, which read their own parameters.</summary>
	public abstract class CodeblockImplementation : Codeblock
	{
		protected CodeblockImplementation() : base(0) { }
		public abstract override __Usual Eval(params __Usual[] args);
	}
}

namespace Vulcan.Runtime
{
	public interface ICodeblock
	{
		object EvalBlock(params object[] args);
		int PCount();
	}

	/// <summary>Compiles a macro (a string of code) into a code block; the program registers its own.</summary>
	public interface IMacroCompiler
	{
		ICodeblock Compile(string cMacro, bool lOldStyle, System.Reflection.Module module, ref bool lIsBlock);
	}
}
