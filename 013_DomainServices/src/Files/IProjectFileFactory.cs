/*
 * Creates a project file from a name, a temporary path and its classifications.
 */
using System.Collections.Generic;

namespace Domain.Services.Files
{
	public interface IProjectFileFactory
	{
		ProjectFile Create(string name, string path, IEnumerable<FileClassification> fileClassifications);
	}
}
