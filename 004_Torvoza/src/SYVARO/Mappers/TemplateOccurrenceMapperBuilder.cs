/*
 * Builds template occurrence mappers on the shared TemplateOccurrence item mapper instance and a
 * SQL executer created with UI error handling.
 */
using Domain;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Classes;
using Infrastructure.ORM;
using Infrastructure.Data;

namespace SYVARO.Mappers {
    public class TemplateOccurrenceMapperBuilder : TemplateOccurrenceMapperBuilderBase {
        public TemplateOccurrenceMapperBuilder() : base(DbItemMapperManager.GetInstance<TemplateOccurrence>(), new SqlExecuter(ErrorHandling.UI))
        {
        }
    }
}
