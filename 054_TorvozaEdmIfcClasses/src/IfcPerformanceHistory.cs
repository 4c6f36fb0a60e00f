/*
 * Control that adds a LifeCyclePhase label, read as text after the base control columns load.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcPerformanceHistory : IfcControl
	{
		public IfcLabel LifeCyclePhase { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.LifeCyclePhase = (IfcLabel)row.Field<string>("LifeCyclePhase");
		}
	}
}
