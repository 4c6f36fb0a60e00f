/*
 * Declares a menu subclass whose only addition is a protected oStdRoom menu field; the read-only
 * StdRoomMenu property returns whatever that field holds.
 */
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary {
	///<summary>
	///StandardRoomMenu
	///</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class StandardRoomMenu : _Menu
	{
		public StandardRoomMenu(params Vulcan.__Usual[] args) : base(args) { }

		// Properties
		#region Properties
		public virtual _Menu StdRoomMenu
		{
			get
			{
				return this.oStdRoom;	
			}
		}
		#endregion Properties 
		
		// Fields
		#region Fields
		protected _Menu oStdRoom;
		#endregion Fields 
		
	}
}
