/*
 * Abstract base joining SimpleModelCommand with IAmAggregatable; it adds no members.
 */
namespace Integration.Components
{
	public abstract class AggregatableSimpleModelCommand : SimpleModelCommand, IAmAggregatable
	{
		protected AggregatableSimpleModelCommand()
		{
			
		}
	}
}
