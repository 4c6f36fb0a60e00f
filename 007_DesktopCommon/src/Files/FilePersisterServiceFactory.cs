using Frontend.Infrastructure.FileServices;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Desktop.Common.Files
{
    /// <summary>
    /// Describes a factory that creates a new <see cref="FilePersisterService" />.
    /// </summary>
    public class FilePersisterServiceFactory : IFilePersisterServiceFactory
    {
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
        private readonly IFileServicePreferences preferences;
        private readonly ISqlExecuter executer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilePersisterServiceFactory" /> class.
        /// </summary>
        /// <param name="dbItemMapperBuilderFactory">The database item mapper-builder factory.</param>
        /// <param name="preferences">The file service preferences.</param>
        /// <param name="executer">The SQL executer.</param>
        public FilePersisterServiceFactory(IDbItemBuilderFactory dbItemMapperBuilderFactory, IFileServicePreferences preferences, ISqlExecuter executer)
        {
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            this.preferences = preferences;
            this.executer = executer;
        }

        /// <summary>
        /// Creates a file persister for the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="fileData">The file data.</param>
        /// <returns>The generated file persister.</returns>
        public FilePersisterService GetFor(Domain.File file, FileData fileData)
        {
            return new FilePersisterService(file, fileData, this.dbItemMapperBuilderFactory, this.preferences, this.executer);
        }
    }
}
