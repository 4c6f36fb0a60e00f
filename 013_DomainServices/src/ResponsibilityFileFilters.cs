/*
 * Builds a database filter that keeps only files mapped to a given responsibility code in
 * article_responsibility_file_map.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services
{
    public static class ResponsibilityFileFilters
    {
        public static DbFilter FilterByResponsibility(this Responsibility responsibility)
        {
            // This extension overload passes on the responsibility's Code, so both forms build the
            // same filter.
            return FilterByResponsibility(responsibility.Code);
        }

        public static DbFilter FilterByResponsibility(string responsibilityCode)
        {
            const string sqlFormat = "fileid IN (SELECT fileid from article_responsibility_file_map WHERE responsibility = :id)";
            const string paramName = "id";
            return new DbFilter(sqlFormat, new ParamDictionary {{paramName, responsibilityCode}});
        }
    }
}
