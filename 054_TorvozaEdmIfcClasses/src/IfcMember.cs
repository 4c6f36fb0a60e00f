/*
 * Member element with no columns of its own; loading passes straight to the base.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcMember : IfcBuildingElement
	{
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
