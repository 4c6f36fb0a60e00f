/*
 * Declares access to the PDF reports allowed for a permission and user name, and to each report's
 * design and XSL template files by integer report id. Templates are read as byte arrays, updated
 * from a file name plus bytes, copied from a source report id to a target, and removed through
 * RemoveTemplateFiles.
 */
namespace Domain.Services.Reports {
    using global::System.Collections.Generic;
    using global::Domain;

    public interface IReportService {
        IEnumerable<Report> GetPermittedPdfReports(IUserPermission permission, string userName);

        bool CopyDesignTemplateFile(int sourceReportId, int targetReportId);

        bool CopyXslTemplateFile(int sourceReportId, int targetReportId);

        byte[] GetDesignTemplateFile(int reportId);

        byte[] GetXslTemplateFile(int reportId);

        bool RemoveTemplateFiles(int reportId);

        bool UpdateDesignTemplateFile(int reportId, string fileName, byte[] fileData);

        bool UpdateXslTemplateFile(int reportId, string fileName, byte[] fileData);

        bool UpdateXslTemplateFileSetXslPathToNull(int reportId, string fileName, byte[] fileData);
    }
}
