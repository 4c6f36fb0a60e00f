/*
 * Abstract simple command that updates the plan; subclasses must supply a Ranking.
 */
using Infrastructure.Framework.Commands;

namespace Integration.Components
{
	public abstract class SimplePlanCommand : Command, IAmSimple, IUpdateThePlan
	{
		public abstract int Ranking { get; }

		protected SimplePlanCommand()
		{
			
		}
	}
}
