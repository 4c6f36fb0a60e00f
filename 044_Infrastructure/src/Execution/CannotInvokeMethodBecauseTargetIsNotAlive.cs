/*
 * ArgumentException for a method that cannot be invoked because its target has been garbage
 * collected; the message names the method.
 */
using System;
using System.Reflection;
using Infrastructure.Extensions;

namespace Infrastructure.Execution
{
	[Serializable]
	public class CannotInvokeMethodBecauseTargetIsNotAlive : ArgumentException
	{
		public CannotInvokeMethodBecauseTargetIsNotAlive(MethodInfo method)
			: base("Method '{0}' can't be invoked, since target has been collected by the garbage collector".FormatWith(method))
		{}
	}
}
