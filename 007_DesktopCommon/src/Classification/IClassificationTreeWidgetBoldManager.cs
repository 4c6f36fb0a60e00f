/*
 * Contract for deciding whether a classification entry is bold and for adding runtime attributes
 * to its item builder.
 */
namespace Desktop.Common.Classification
{
	using Domain;
	using Infrastructure.Data;
	using Infrastructure.ORM;

	public interface IClassificationTreeWidgetBoldManager
	{
		bool ShouldBold(ClassificationEntry ce);
		void AddRuntimeAttributes(DbItemBuilder<ClassificationEntry> builder);
	}
}
