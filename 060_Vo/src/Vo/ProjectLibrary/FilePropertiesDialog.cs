/*
 * Record dialog built on the dynamic drawer base. It holds a file record list window and save and
 * open buttons, and its constructor only forwards arguments.
 */
using System.Runtime.InteropServices;
using Vulcan.VO;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FilePropertiesDialog : DynamicDrawerDBRecordDialog
	{
		public FilePropertiesDialog(params Vulcan.__Usual[] args) : base(args) { }
		protected FileRecordListWindow oFileRecordListView;
		protected PushButton oSaveButton;
		protected PushButton oOpenButton;
	}
}
