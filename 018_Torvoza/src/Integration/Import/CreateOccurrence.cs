/*
 * Command data holding an article id and a quantity, with no behaviour.
 */
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class CreateOccurrence : ICommand {
        public int ArticleId { get; set; }
        public int Quantity { get; set; }
    } 
}
