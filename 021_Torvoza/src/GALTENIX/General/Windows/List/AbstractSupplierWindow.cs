using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;

namespace Galtenix.General.Windows.List
{
	[StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
	public class AbstractSupplierWindow : DBItemDetailWindow
	{
		public AbstractSupplierWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected GUIElementDBItemContainer oContactContainer;

		/// <summary>
		/// Contacts are saved before the base save; the contact result is ignored and only the base
		/// result is returned.
		/// </summary>
		[ ClipperCallingConvention( new string[] { } ) ]
		public override bool Save( params __Usual[] a )
		{
			oContactContainer.Save( );
			return ( base.Save( ) );
		}
	}
}
