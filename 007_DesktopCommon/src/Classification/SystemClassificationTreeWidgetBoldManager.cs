/*
 * Marks a classification entry bold in the tree when its system count is above zero. ShouldBold
 * reads the runtime attribute that AddRuntimeAttributes adds to the entry query.
 */
using Desktop.Common.Classification.ViewModels;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Common.Classification
{
    public class SystemClassificationTreeWidgetBoldManager : IClassificationTreeWidgetBoldManager
    {
        public bool ShouldBold(ClassificationEntry classificationEntry)
        {
            return (int)classificationEntry.GetValue(systemCountAttribute) > 0;
        }

        public void AddRuntimeAttributes(DbItemBuilder<ClassificationEntry> builder)
        {
            builder.WithRuntimeAttribute(systemCountAttribute);
        }

        private readonly Infrastructure.ORM.Attribute.DbContextSelectAttributeDefinition systemCountAttribute = new ClassificationEntryMapper().GetSystemCount();
    }
}
