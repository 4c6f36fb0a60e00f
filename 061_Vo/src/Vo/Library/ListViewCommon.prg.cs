/*
 * Adds a Cargo property to a VO HyperLabel that can hold any value alongside the label.
 * Constructor arguments go unchanged to the base.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class HyperLabelWithCargo : Vulcan.VO.HyperLabel
	{
		public HyperLabelWithCargo(params __Usual[] args) : base(args) { }

		protected __Usual oCargo;

		public virtual __Usual Cargo
		{
			get
			{
				return this.oCargo;
			}
			set
			{
				this.oCargo = value;
			}
		}
	}
}
