using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;

namespace Integration.Import
{
    /// <summary>
    /// Request to record that a modelled system component is in the model; the planned ids are
    /// empty when the planned items are created in the same run.
    /// </summary>
    public class SetSystemComponentAsInModel : CommandRequest
    {
        public string ModelledSystemId { get; set; } //id in model for the modelled system
        public string ModelledSystemComponentId { get; set; } //id in model for the modelled system component

        public Maybe<int> SystemId { get; set; } //id of the planned system
        public Maybe<int> SystemComponentOccurrenceId { get; set; } //id of the planned system component
    }
}
