/*
 * Command holding an integer system id and a ClassificationEntry for it.
 */
using Infrastructure.Integration.Commands;
using Domain;


namespace Integration.Import {
    public class SetSystemClassification : ICommand {
        public int SystemId { get; set; }
        public ClassificationEntry Classification { get; set; }
    }
}
