/*
 * Option dialog on DynamicGUIDialog; its constructor ignores any passed arguments.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanVOGUIClasses;

public class OfficeWriterOptionDialog : DynamicGUIDialog
{

	[ClipperCallingConvention(new string[] { })]
	public OfficeWriterOptionDialog(params __Usual[] _)  : base()
	{
	}
}
