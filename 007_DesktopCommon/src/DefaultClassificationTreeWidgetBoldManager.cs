/*
 * A no-op bold manager: no classification entry is ever shown bold, and builders get no runtime
 * attributes added.
 */
using Domain;
using Infrastructure.ORM;
using Desktop.Common.Classification;

namespace Desktop.Common
{
    public class DefaultClassificationTreeWidgetBoldManager : IClassificationTreeWidgetBoldManager
    {
        public bool ShouldBold(ClassificationEntry ce)
        {
            return false;
        }

        public void AddRuntimeAttributes(DbItemBuilder<ClassificationEntry> builder)
        {
        }
    }
}
