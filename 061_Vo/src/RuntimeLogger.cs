/*
 * Writes log messages to debug output through LogMsg, while LogMsg2 and Toggle do nothing, Visible
 * always reports false, and each of the three methods returns the logger itself.
 */
using System.Runtime.InteropServices;
using Vulcan;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RuntimeLogger
{
	public RuntimeLogger(params Vulcan.__Usual[] args)
	{
	}

	public virtual Vulcan.__Usual LogMsg(Vulcan.__Usual uSender, Vulcan.__Usual uLocation, string cMsg)
	{
		// The line is formed as sender, colon, location, dash and message.
		Library.Functions.DebugOutput(VulcanRTFuncs.Functions.AsString(uSender) + ":" + uLocation + " - " + cMsg);

		return __Usual.op_Implicit(this);
	}

	public virtual Vulcan.__Usual LogMsg2(string cMsg)
	{
		return __Usual.op_Implicit(this);
	}

	public virtual Vulcan.__Usual Toggle(bool lShow)
	{
		return __Usual.op_Implicit(this);
	}

	public virtual bool Visible
	{
		get
		{
			return false;
		}
	}
}
