/*
 * Supplies ProjectProcessor with a controller for the project whose progress and item-display
 * callbacks do nothing.
 */
using Evrevel.Enterprise.Manager.Plugin;
using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager
{
	internal class ConverterProcessController : ProcessController
	{
		public ConverterProcessController(Project project) : base(project, null)
		{
		}

		public override void UpdateProgress()
		{	
		}

		public override void IncrementProgress()
		{
		}

		public override void ShowItem(InputData item)
		{
		}
	}
}
