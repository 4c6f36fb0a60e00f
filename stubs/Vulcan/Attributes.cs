// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: the attributes the
// compiled code carries (parameter names of CLIPPER methods, default values of parameters).
using System;

namespace Vulcan.Internal
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class ClipperCallingConventionAttribute : Attribute
	{
		public ClipperCallingConventionAttribute(params string[] parameterNames) { ParameterNames = parameterNames; }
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
