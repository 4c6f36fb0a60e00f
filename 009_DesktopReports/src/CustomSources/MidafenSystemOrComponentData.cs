/*
 * One dynamic field row, linked back to its system or component by string id.
 */
using Domain.DynGui;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    internal class MidafenSystemOrComponentData : DynGuiData
        {
        public MidafenSystemOrComponent MidafenSystemOrComponent { get; set; }
        }
    }
}
