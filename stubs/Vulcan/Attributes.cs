// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: the attributes the
// compiled code carries (parameter names of CLIPPER methods, default values of parameters).
using System;

namespace Vulcan
{
	public enum CallingConvention { Clipper }
}

namespace Vulcan.Design
{
	/// <summary>Names the source (.prg) file a class came from.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PRGAttribute : Attribute
	{
		public PRGAttribute(string fileName) { FileName = fileName; }
		public string FileName { get; }
	}
}

namespace Vulcan.Internal
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class ClipperCallingConventionAttribute : Attribute
	{
		public ClipperCallingConventionAttribute(params string[] parameterNames) { ParameterNames = parameterNames; }
		public ClipperCallingConventionAttribute(CallingConvention convention) { ParameterNames = new string[0]; }
		public string[] ParameterNames { get; }
	}

	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class DefaultParameterValueAttribute : Attribute
	{
		public DefaultParameterValueAttribute(object value, int flag) { Value = value; Flag = flag; }
		public object Value { get; }
		public int Flag { get; }
	}
}

namespace Vulcan.Internal
{
	/// <summary>The VO type of a parameter that .NET sees as another (e.g. a PSZ passed as a pointer).</summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field)]
	public sealed class ActualTypeAttribute : Attribute
	{
		public ActualTypeAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}
}

namespace Vulcan.Internal
{
	/// <summary>Marks a class written by the user (not one of the runtime's own).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class UserDefinedAttribute : Attribute { }

	/// <summary>What the compiled code calls to pass strings to native functions as PSZ.</summary>
	public static class CompilerServices
	{
		/// <summary>An unmanaged ANSI copy of the string, remembered in the list to be freed later.</summary>
		public static IntPtr String2Psz(string s, System.Collections.Generic.List<IntPtr> allocated)
		{
			if (s == null) return IntPtr.Zero;
			IntPtr p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(s);
			allocated?.Add(p);
			return p;
		}

		public static void String2PszRelease(System.Collections.Generic.List<IntPtr> allocated)
		{
			if (allocated == null) return;
			foreach (IntPtr p in allocated) System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
			allocated.Clear();
		}
	}
}
