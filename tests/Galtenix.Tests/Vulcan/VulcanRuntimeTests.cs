/*
 * Exercises the runtime functions that compiled code calls through RT: NIL and emptiness,
 * one-based arrays, late-bound member access, usual conversions, picture formatting and directory
 * creation. Each test calls the runtime directly and checks the results. Tests that change global
 * settings (SetExact, SetDateFormat) restore the old value in a finally block, so later tests see
 * the defaults. The nested Block, Sample and HidingSample types supply code blocks and objects
 * whose members are found by name, and Join renders arrays as comma lists.
 */
using Vulcan;
using Vulcan.Internal;
using Xunit;
using RT = VulcanRTFuncs.Functions;

namespace Galtenix.Tests.Vulcan
{
	// The runtime rules that the compiled VO code (060, 061, 021, 003...) rests on.
	public class VulcanRuntimeTests
	{
		[Fact]
		public void Nil_and_Empty_follow_the_language()
		{
			// default(__Usual) is NIL. Empty also counts blank strings, zeros, false, a zero date,
			// an empty array and a null object as empty, but an array holding even one NIL is not
			// empty.
			__Usual nil = default(__Usual);
			Assert.True(RT.IsNil(nil));
			Assert.True(RT.Empty(nil));
			Assert.True(RT.Empty("   "));
			Assert.True(RT.Empty(0));
			Assert.True(RT.Empty(0.0));
			Assert.True(RT.Empty(false));
			Assert.True(RT.Empty(new __VODate(0)));
			Assert.True(RT.Empty(new __Array()));
			Assert.True(RT.Empty(__Usual.op_Implicit((object)null)));
			Assert.False(RT.Empty(" x "));
			Assert.False(RT.Empty(-1));
			Assert.False(RT.Empty(new __Array(new __Usual[] { nil })));
			Assert.False(RT.Empty(__Usual.op_Implicit(new object())));

			__Usual u = nil;
			RT.Default(ref u, "dflt");
			Assert.Equal("dflt", (string)u);
			// Default only assigns when the usual is NIL, so this second call leaves "dflt" in
			// place.
			RT.Default(ref u, "other");
			Assert.Equal("dflt", (string)u);
			Assert.Equal("U", RT.ValType(nil));
			Assert.Null((string)nil);
			Assert.Equal(0, (int)nil);
		}

		[Fact]
		public void Arrays_count_from_one()
		{
			var a = new __Array();
			RT.AAdd(a, "b");
			RT.AAdd(a, "a");
			RT.AAdd(a, "c");
			// ALen and AScan count from one, and AScan returns 0 for no match, whereas
			// __GetElement takes a zero-based index.
			Assert.Equal(3u, RT.ALen(a));
			Assert.Equal(2u, RT.AScan(a, "a"));
			Assert.Equal(0u, RT.AScan(a, "x"));
			Assert.Equal("b", (string)a.__GetElement(0));

			RT.ASort(a);
			Assert.Equal("a,b,c", Join(a));

			// AIns at position 1 shifts the elements right and drops the last one, so the length
			// stays 3 and a,b,c becomes NIL,a,b.
			RT.AIns(a, 1);
			Assert.Equal(3u, RT.ALen(a));
			Assert.True(a.__GetElement(0).IsNil);
			Assert.Equal("NIL,a,b", Join(a));

			// ADel at position 2 removes a, moves b left and puts NIL at the end.
			RT.ADel(a, 2);
			Assert.Equal("NIL,b,NIL", Join(a));

			var nested = new __Array(new __Usual[] { new __Array(new __Usual[] { 1, 2 }) });
			// AClone copies inner arrays as well, so writing 9 into the copy leaves the original's
			// 1 unchanged.
			__Array copy = RT.AClone(nested);
			((__Array)copy.__GetElement(0)).__SetElement(9, 0);
			Assert.Equal(1, (int)nested.__GetElement(0, 0));

			// The CLIPPER form the lists' column setup calls (014 DemandListWindow: AFill({aTypes, "Price"})).
			var types = RT.ArrayCreate(3);
			RT.AFill(new __Usual[] { types, "Price" });
			Assert.Equal("Price,Price,Price", Join(types));
			// A start of 2 and a count of 1 overwrite only the second element.
			RT.AFill(new __Usual[] { types, 8, 2, 1 });
			Assert.Equal("Price,8,Price", Join(types));
		}

		[Fact]
		public void AScan_and_ASort_take_code_blocks_and_the_inexact_string_rule()
		{
			var a = new __Array(new __Usual[] { 5, 1, 4 });
			// The block receives each element as x[0]. Since 4 is third, AScan returns 3.
			Assert.Equal(3u, RT.AScan(a, new Block(x => (int)x[0] == 4)));
			// The block compares x[0] with x[1], and using > yields descending order.
			RT.ASort(a, default(__Usual), default(__Usual), new Block(x => (int)x[0] > (int)x[1]));
			Assert.Equal("5,4,1", Join(a));

			var names = new __Array(new __Usual[] { "Roomzone", "Room" });
			// With SetExact off, "Roomzone" matches because it begins with "Room". AScanExact and
			// SetExact(true) both require the whole string, giving 2.
			Assert.Equal(1u, RT.AScan(names, "Room"));
			Assert.Equal(2u, RT.AScanExact(names, "Room"));
			bool old = RT.SetExact(true);
			try { Assert.Equal(2u, RT.AScan(names, "Room")); }
			finally { RT.SetExact(old); }
		}

		[Fact]
		public void Late_bound_calls_find_members_by_name_in_any_case()
		{
			var o = new Sample();
			RT.IVarPut(o, "name", "Hall");
			// Member names match in any case, and a __Symbol also serves as a name for the public
			// field.
			Assert.Equal("Hall", (string)RT.IVarGet(o, "NAME"));
			RT.IVarPut(o, new __Symbol("Area"), 12);
			Assert.Equal(12.0, o.Area);

			// Send calls Add(3) by name with the Area of 12 set above, giving 15.
			Assert.Equal(15, (int)RT.Send(__Usual.op_Implicit(o), "add", 3));
			// The argument array passes straight into Describe's params array, so 2 arrives as
			// args[0].
			Assert.Equal("Hall/2", (string)RT.__InternalSend(__Usual.op_Implicit(o), "Describe", new __Usual[] { 2 }));
			Assert.True(RT.IsMethod(o, "ADD"));
			Assert.True(RT.IsAccess(o, "Name"));
			Assert.True(RT.IsInstanceOf(o, "SampleBase"));
			Assert.True(RT.IsInstanceOfUsual(__Usual.op_Implicit(o), "SAMPLE"));
			Assert.False(RT.IsInstanceOfUsual(default(__Usual), "SAMPLE"));
			Assert.Equal("SAMPLE", RT.ClassName(o).ToString());
			// Sending an unknown name raises Error rather than returning NIL.
			Assert.Throws<Error>(() => RT.Send(__Usual.op_Implicit(o), "Missing"));

			// A class that hides its parent's ACCESS with its own is read through its own.
			Assert.Equal("hidden", (string)RT.IVarGet(new HidingSample { Name = "Hall" }, "name"));
		}

		[Fact]
		public void Conversions_between_usual_and_the_language_types()
		{
			__Usual n = 42;
			Assert.Equal("N", RT.ValType(n));
			Assert.Equal(42u, (uint)n);
			Assert.Equal(42.0, (double)n);
			Assert.Equal("42", RT.AsString(n));
			Assert.True((bool)(__Usual)true);
			// Numbers compare by value across int and double.
			Assert.Equal(n, (__Usual)42.0);
			Assert.Equal(5, (int)((__Usual)2 + 3));
			Assert.Equal("ab", (string)((__Usual)"a" + "b"));
			// Casting a numeric usual to string throws, while AsString converts.
			Assert.Throws<Error>(() => (string)n);
			// Any object passes as a usual through its constructor (the form the program uses for
			// objects): a boxed usual is unwrapped, numbers and strings keep their type, other
			// objects come back as themselves.
			Assert.Equal("C", RT.ValType(new __Usual((object)(__Usual)"Hall")));
			Assert.Equal("N", RT.ValType(new __Usual((object)7)));
			var oSample = new Sample();
			Assert.Same(oSample, __Usual.op_Implicit(oSample).ToObject());
			Assert.True(new __Usual((object)null).IsNil);
			var aObjects = new __Array();
			RT.AAdd(aObjects, oSample);
			Assert.Same(oSample, aObjects[0].ToObject());
			Assert.False(RT.Empty(oSample));
			Assert.True(RT.Empty((object)null));

			var d = new __VODate(2024, 2, 28);
			__Usual ud = d;
			// Adding 2 days to 28 February 2024 crosses the leap day to 1 March. DToS writes
			// YYYYMMDD.
			Assert.Equal("20240301", RT.DToS((__VODate)(ud + 2)));
			Assert.Equal(d, RT.SToD("20240228"));
			Assert.True(RT.SToD("").IsEmpty);
			// An empty date renders as eight blanks.
			Assert.Equal("        ", RT.DToS(default(__VODate)));
			string oldFormat = RT.SetDateFormat("DD.MM.YYYY");
			try
			{
				Assert.Equal(d, RT.CToD("28.02.2024"));
				Assert.Equal("28.02.2024", RT.DToC(d));
				// An impossible day yields an empty date instead of throwing.
				Assert.True(RT.CToD("31.02.2024").IsEmpty);
			}
			finally { RT.SetDateFormat(oldFormat); }

			// Str pads to width 10 by default and rounds to the given decimals. A number wider
			// than its width comes out as asterisks.
			Assert.Equal("        12", RT.Str(12));
			Assert.Equal("  3.14", RT.Str(3.14159, 6, 2));
			Assert.Equal("***", RT.Str(12345, 3));
			Assert.Equal("0042", RT.StrZero(42, 4));
			Assert.Equal(12.5, (double)RT.Val("12.5"));
			// After skipping blanks, Val reads the leading number and stops at the first character
			// that is not a digit.
			Assert.Equal(12, (int)RT.Val(" 12abc"));
			// A FLOAT keeps its decimals through Val and arithmetic, and Str shows them.
			Assert.Equal("12.5", RT.NTrim(RT.Val("12.5")));
			// The float's 2 decimals survive the addition, so 1.5 + 2 shows as 3.50.
			Assert.Equal("3.50", RT.NTrim((__Usual)new __VOFloat(1.5, 2) + 2));
			Assert.Equal("oom", RT.SubStr("Room", 2));
			Assert.Equal("oo", RT.SubStr("Room", 2, 2));
			// A negative start counts from the end, and a start past the end yields "".
			Assert.Equal("om", RT.SubStr("Room", -2));
			Assert.Equal("", RT.SubStr("Room", 9));
			Assert.Equal("Room 1", RT.AllTrim("  Room 1 "));
			Assert.Equal(3u, RT.At("om", "Room"));
			Assert.Equal("  7", RT.PadL(7, 3));
			Assert.Equal("a-b-c", RT.StrTran("a b c", " ", "-"));
			// Replacement starts at the second occurrence and replaces one, so only the middle
			// blank changes.
			Assert.Equal("a b-c", RT.StrTran("a b c", " ", "-", 2, 1));
			Assert.Equal("abc", RT.StrTran("a b c", " "));
		}

		[Fact]
		public void Transform_lays_numbers_into_the_picture()
		{
			// The forms the program shows amounts and weights in (003 AbstractRoom's equipment
			// costs, 061 ListWindow's number columns, 021's evaluation weights).
			Assert.Equal("  1,234,567", RT.Transform((__Usual)1234567, "999,999,999"));
			// Digits fill from the right, and unused positions, commas included, become blanks,
			// keeping the full 11-character width.
			Assert.Equal("        950", RT.Transform((__Usual)950, "999,999,999"));
			Assert.Equal("50", RT.Transform((__Usual)(0.5 * 100), "99"));
			Assert.Equal("50", RT.Transform(0.5 * 100, "99"));
			// Too many digits for the picture give asterisks as wide as the picture.
			Assert.Equal("**", RT.Transform((__Usual)1234, "99"));
			Assert.Equal(" 12.35", RT.Transform((__Usual)12.345, "999.99"));
			// The minus sign takes the place of a leading digit.
			Assert.Equal(" -12", RT.Transform((__Usual)(-12), "9999"));
			Assert.Equal("YES", RT.Transform("yes", "@!"));
			// NIL transforms to an empty string whatever the picture.
			Assert.Equal("", RT.Transform(default(__Usual), "999"));
		}

		[Fact]
		public void Transform_with_R_and_another_flag_inserts_the_literals()
		{
			// R keeps the literal dash while ! upper-cases, even when both flags are combined.
			Assert.Equal("AB-CD", RT.Transform("abcd", "@R! XX-XX"));
		}

		[Fact]
		public void Val_reads_hex_after_leading_blanks()
		{
			Assert.Equal(31, (int)RT.Val(" 0x1F"));
		}

		[Fact]
		public void DirMake_makes_one_directory_and_reports_the_dos_error()
		{
			// 021 TdbFolderAndMetaFolderTreeWindow's document download makes each folder in turn and stops at
			// the first that DirMake refuses, showing DosErrString(FError()).
			string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dirmake-" + System.Guid.NewGuid().ToString("N"));
			try
			{
				Assert.Equal(0, RT.DirMake(root));
				Assert.True(System.IO.Directory.Exists(root));
				// A repeat call on the now existing path returns 183, and FError holds the same
				// code. A missing parent gives 3, and success resets FError to 0.
				Assert.Equal(183, RT.DirMake(root));
				Assert.Equal(183u, RT.FError());
				Assert.Equal(3, RT.DirMake(System.IO.Path.Combine(root, "a", "b")));
				Assert.Equal(0, RT.DirMake(System.IO.Path.Combine(root, "a")));
				Assert.Equal(0u, RT.FError());
			}
			finally { System.IO.Directory.Delete(root, true); }
		}

		private static string Join(__Array a)
		{
			var parts = new System.Collections.Generic.List<string>();
			// NIL prints as "NIL" so that AIns and ADel shifts are visible.
			foreach (__Usual u in a) parts.Add(u.IsNil ? "NIL" : RT.AsString(u));
			return string.Join(",", parts);
		}

		private sealed class Block : Codeblock
		{
			private readonly System.Func<__Usual[], bool> _f;
			/// <summary>
			/// Eval hands every argument to the function, whose bool becomes the usual that the
			/// runtime reads.
			/// </summary>
			public Block(System.Func<__Usual[], bool> f) : base(2) { _f = f; }
			public override __Usual Eval(params __Usual[] args) => _f(args);
		}

		public class SampleBase
		{
			public string Name { get; set; }
		}

		public class Sample : SampleBase
		{
			public double Area;
			public int Add(int n) => (int)Area + n;

			[ClipperCallingConvention(new[] { "nCount" })]
			public __Usual Describe(params __Usual[] args) => Name + "/" + RT.AsString(args[0]);
		}

		public class HidingSample : Sample
		{
			/// <summary>
			/// The getter always returns "hidden" and the setter stores into the base property,
			/// which lets the test show that a late-bound read picks this hiding property.
			/// </summary>
			public new string Name { get => "hidden"; set => base.Name = value; }
		}
	}
}
