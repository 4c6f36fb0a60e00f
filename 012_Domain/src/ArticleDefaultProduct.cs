/*
 * A product offered by default for an article, with supplier and manufacturer firms. Label joins
 * number and name, for example "P7 - Valve".
 */
using Infrastructure.ORM;

namespace Domain
{
	public class ArticleDefaultProduct : DbParametricItem, IProduct
	{
		public int Id { get; set; }
		public string Number { get; set; }
		public string Name { get; set; }

		public string Label => Number + " - " + Name;

		public Firm Supplier { get; set; }
		public Firm Manufacturer { get; set; }

		public int ArticleId { get; set; }
		public string ModelNumber { get; set; }
		public string Make { get; set; }
	}
}
