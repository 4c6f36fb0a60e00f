namespace Desktop.Common.Files
{
	using System.Collections.Generic;
	using Frontend.Infrastructure.Notification;


	/// <summary>
	/// This service is responsible for managing files and their handling.
	/// </summary>
	/// <seealso cref="IVulcanDialog" />
	public interface IFileService
	{
        /// <summary>
        /// Assign files to relevant articles,instances,rooms based on the extension
        /// </summary>
        /// <param name="scope">The scope<see cref="Mediator"/></param>
        /// <returns><see cref="bool"/></returns>
        bool AddFiles(IReadOnlyCollection<Domain.File> files, Mediator scope);

		/// <summary>
		/// Download <see cref="Domain.File"/> from Server to Client
		/// </summary>
        /// <param name="scope">The sscope<see cref="Mediator"/></param>
		void DownloadFiles(IList<Domain.File> files, Mediator scope);		

        /// <summary>
        /// Download files to the specified path.
        /// </summary>
        void DownloadFiles(IList<Domain.File> files, string downloadFolderPath);

        /// <summary>
        /// Download  <see cref="Domain.File"/>
        /// </summary>
        /// <param name="scope">The scope<see cref="Mediator"/></param>
        void DownloadFile(Domain.File file, Mediator scope);

        /// <summary>
        /// Preparation to prepare saving the file 
        /// indicates the dialog mode <see cref="DialogContext"/>
        /// sets the dialogs <see cref="DataType"/>
        /// Performs <see cref="FilePersisterService.Save"/> with the passed <see cref="FileData"/>
        /// </summary>
        /// <param name="fileData">The fileData<see cref="FileData"/></param>
        Domain.File PrepareSaveFile(Domain.File file, FileData fileData);

        /// <summary>
        /// The OpenFile
        /// </summary>
        /// <param name="file">The file<see cref="Domain.File"/></param>
        void OpenFile(Domain.File file, Mediator scope);
	}
}
