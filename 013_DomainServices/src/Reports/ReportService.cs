/*
 * Lists the PDF reports a user may see, and reads, copies, replaces or clears the design and XSL
 * template files stored on report rows. Report listing goes through the ORM item builder. Every
 * template operation runs parameterized SQL through ISqlExecuter, with named colon placeholders
 * filled from a dictionary. Each template kind uses a data column plus a filename column, and some
 * XSL writes also clear xsl_path.
 */
using Infrastructure.Data;
using Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Domain.Services.Reports
{
    public sealed class ReportService : IReportService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IDbItemBuilderFactory builderFactory;

        public ReportService(ISqlExecuter sqlExecuter, IDbItemBuilderFactory builderFactory)
        {
            this.sqlExecuter = sqlExecuter;
            this.builderFactory = builderFactory;
        }

        public IEnumerable<Report> GetPermittedPdfReports(IUserPermission permission, string userName)
        {
            var permittedModules = ReportPermissionModuleValidator.GetPermittedModules(permission);

            // With no permitted modules, including the case of a null permission, the method
            // returns before building a filter, so permission.IsAdmin below is never read on null.
            if (permittedModules.IsNullOrEmpty())
            {
                return Enumerable.Empty<Report>();
            }

            var dbFilter = DbFilter.For<Report>(f => f.Where(r => r.Module).In(permittedModules));

            // Non-admins are limited to reports that are shared or that they created. Example: a
            // non-admin with room rights sees room reports that are shared or whose CreatedBy
            // equals userName, while an admin sees every room report.
            if (!permission.IsAdmin)
            {
                var permissionFilter = DbFilter.For<Report>(f => f
                    .Where(r => r.Shared)
                    .IsTrue()
                    .Or(r => r.CreatedBy)
                    .IsEqualTo(userName));

                dbFilter = dbFilter.And(permissionFilter);
            }

            return builderFactory.Get<Report>()
                .Filter(dbFilter)
                .SortBy(r => r.Name)
                .Get();
        }
        
        public bool CopyDesignTemplateFile(int sourceReportId, int targetReportId)
        {
            // The CTE reads the source row's design template and filename, and UPDATE ... FROM
            // writes them onto the target row. If no row has sourceReportId, the CTE is empty and
            // no row is updated.
            var commandText =
                "WITH source AS (SELECT design_template, design_template_filename " +
                "FROM report " +
                "WHERE report_id = :sourceReportId" +
                ") UPDATE report SET design_template = s.design_template, design_template_filename = s.design_template_filename " +
                "FROM source s " +
                "WHERE report_id = :targetReportId;";

            var parameters = new Dictionary<string, object>
            {
                { "sourceReportId", sourceReportId },
                { "targetReportId", targetReportId }
            };

            return sqlExecuter.ExecuteNonQuery(commandText, parameters);
        }
        
        public bool CopyXslTemplateFile(int sourceReportId, int targetReportId)
        {
            // Performs the same copy as the design template, but also sets xsl_path on the target
            // to NULL, so the target keeps no xsl_path after the copy.
            const string commandText =
                "WITH source AS (SELECT xsl_template, xsl_template_filename " +
                "FROM report " +
                "WHERE report_id = :sourceReportId" +
                ") UPDATE report SET xsl_template = s.xsl_template, xsl_template_filename = s.xsl_template_filename, xsl_path = NULL " +
                "FROM source s " +
                "WHERE report_id = :targetReportId;";

            var parameters = new Dictionary<string, object>
            {
                { "sourceReportId", sourceReportId },
                { "targetReportId", targetReportId }
            };

            return sqlExecuter.ExecuteNonQuery(commandText, parameters);
        }

        public byte[] GetDesignTemplateFile(int reportId)
        {
            const string commandText = "SELECT design_template FROM report WHERE report_id = :reportId;";

            var parameters = new Dictionary<string, object>
            {
                { "reportId", reportId }
            };

            // Reads the design_template column of the matching row as a byte array.
            var designTemplateFile = sqlExecuter
                .ExecuteScalar<byte[]>(commandText, parameters);

            return designTemplateFile;
        }
        
        public byte[] GetXslTemplateFile(int reportId)
        {
            const string commandText = "SELECT xsl_template FROM report WHERE report_id = :reportId;";

            var parameters = new Dictionary<string, object>
            {
                { "reportId", reportId }
            };

            var xslTemplateFile = sqlExecuter
                .ExecuteScalar<byte[]>(commandText, parameters);

            return xslTemplateFile;
        }

        public bool RemoveTemplateFiles(int reportId)
		{
			// Clears both template files and their filenames but leaves xsl_path unchanged.
			const string commandText =
				"UPDATE report SET design_template_filename = NULL, design_template = NULL, xsl_template_filename = NULL, xsl_template = NULL WHERE report_id = :reportId;";

			var parameters = new Dictionary<string, object>
			{
				{"reportId", reportId}
			};

			return sqlExecuter.ExecuteNonQuery(commandText, parameters);
		}

		public bool UpdateDesignTemplateFile(int reportId, string fileName, byte[] fileData)
		{
			const string commandText =
				"UPDATE report SET design_template_filename = :fileName, design_template = :fileData WHERE report_id = :reportId;";

			var parameters = new Dictionary<string, object>
			{
				{"fileName", fileName},
				{"fileData", fileData},
				{"reportId", reportId}
			};

			return sqlExecuter.ExecuteNonQuery(commandText, parameters);
		}

		public bool UpdateXslTemplateFile(int reportId, string fileName, byte[] fileData)
		{
			// Unlike UpdateXslTemplateFileSetXslPathToNull, this statement leaves xsl_path
			// unchanged.
			const string commandText =
				"UPDATE report SET xsl_template_filename = :fileName, xsl_template = :fileData WHERE report_id = :reportId;";

			var parameters = new Dictionary<string, object>
			{
				{"fileName", fileName},
				{"fileData", fileData},
				{"reportId", reportId}
			};

			return sqlExecuter.ExecuteNonQuery(commandText, parameters);
		}

        public bool UpdateXslTemplateFileSetXslPathToNull(int reportId, string fileName, byte[] fileData)
        {
            // Writes the same columns as UpdateXslTemplateFile and also sets xsl_path to NULL in
            // the same statement.
            const string commandText = 
                "UPDATE report SET xsl_template_filename = :fileName, xsl_template = :fileData, xsl_path = NULL " +
				"WHERE report_id = :reportId;";
            
            var parameters = new Dictionary<string, object>
            {
                {"fileName", fileName},
                {"fileData", fileData},
                {"reportId", reportId}
            };
            
            return sqlExecuter.ExecuteNonQuery(commandText, parameters);
        }
    }
}
