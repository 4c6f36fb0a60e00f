/*
 * Copies an occurrence through the database function copy_occurrence and loads the new row back as
 * an Occurrence with its article, room and sub article category included. Returns null if the
 * query fails or yields no row.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Systems
{
	public class CopyOccurrenceService
	{
		private readonly ISqlExecuter executer;
		private readonly IProject project;

		public CopyOccurrenceService(ISqlExecuter executer, IProject project)
		{
			this.executer = executer;
			this.project = project;
		}

		public Occurrence CopyOccurrence(Occurrence originalOccurrence)
		{
			// Passes -1 for both quantity arguments; how copy_occurrence treats them is decided in
			// the database function.
			return CopyOccurrence(originalOccurrence, -1, -1);
		}

		public Occurrence CopyOccurrence(Occurrence originalOccurrence, int copyQuantity, int copyExistingQuantity)
		{
			var sqlEnumerableResult = executer	.Query("SELECT * FROM copy_occurrence(:occurrence_id, :quantity, :existing_quantity);")
												.Arg("occurrence_id", originalOccurrence.Id)
												.Arg("quantity", copyQuantity)
												.Arg("existing_quantity", copyExistingQuantity)
												.ExecuteQuery();

			if (!sqlEnumerableResult.Success || sqlEnumerableResult.EOF)
			{
				return null;
			}

			// The function's scalar result is read from the column named after the function.
			var newOccurrenceId = sqlEnumerableResult.FieldGetIntByName("copy_occurrence");

			return new OccurrenceMapperBuilder(new OccurrenceMapper(), executer, project)
				.Including(x => x.Article)
				.Including(x => x.Room)
				.Including(x => x.SubArticleCategory)
				.GetItem(newOccurrenceId);
		}
	}
}
