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
