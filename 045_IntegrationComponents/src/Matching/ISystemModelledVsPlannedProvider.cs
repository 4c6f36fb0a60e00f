using System.Collections.Generic;

namespace Integration.Components.Matching
{
    public interface ISystemModelledVsPlannedProvider<out TOut>
    {
        /// <summary>
        /// Compares the selected systems on the modelled side with the planned side.
        /// </summary>
        IEnumerable<TOut> GetSelectedSystemLink();
    }
}

namespace Integration.Components.Matching
{
    /// <summary>
    /// The provider of the selected systems, modelled against planned, as the program binds it.
    /// </summary>
    public interface ISystemModelledVsPlannedProvider : ISystemModelledVsPlannedProvider<SystemModelledVsPlanned>, IProvideWithMany<SystemModelledVsPlanned>
    {
    }
}
