using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A tendon anchor is an end fitting device used to hold the ends of one or more pre or posttensioned tendon cables together.
    /// </summary>
    /// <remarks>
    /// Tendon anchors are typically positioned at either end of a post-tensioned tendon and use a variety of wedges or grips in order to
    /// transmit the tendon force to the concrete member (and in turn place the concrete member in compression against the
    /// tendon anchor). For rebar tendons or with pre-stressed members, the use of tendon anchors is less common.
    /// A tendon anchor takes the form of a vertical load carrying member that is used to anchor tendon cables
    /// to structures. Tendon Anchors can be used to either anchor pre- or post-tensioned tendon cables.
    /// </remarks>
    public class IfcTendonAnchor : IfcReinforcingElement
    {
        /// <summary>
        /// Adds no values of its own; it loads only what IfcReinforcingElement loads.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
