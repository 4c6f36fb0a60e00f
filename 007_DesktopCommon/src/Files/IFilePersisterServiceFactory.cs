namespace Desktop.Common.Files
{
	using Domain;

	/// <summary>
	/// Resolve a <see cref="FilePersisterService"/>
	/// </summary>
	public interface IFilePersisterServiceFactory
	{
		/// <summary>
		/// Resolves a <see cref="FilePersisterService"/>
		/// </summary>
		/// <param name="file"><see cref="DataType"/> assigned to File</param>
		/// <param name="fileData"><see cref="FileData"/> to save</param>
		/// <returns>The <see cref="FilePersisterService"/> that was resolved</returns>
		FilePersisterService GetFor(File file,FileData fileData);
	}
}
