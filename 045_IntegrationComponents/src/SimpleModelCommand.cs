/*
 * Abstract simple command that updates the model; subclasses must supply a Ranking.
 */
using Infrastructure.Framework.Commands;

namespace Integration.Components
{
	public abstract class SimpleModelCommand : Command, IAmSimple, IUpdateTheModel
	{
		public abstract int Ranking { get; }

		protected SimpleModelCommand()
		{

		}
	}
}
