/*
 * Creates a project file tagged with classifications. Unlike the other factories shown, nothing
 * here rejects an empty classification list.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;

namespace Domain.Services.Files
{
	public class ProjectFileFactory : AbstractFileFactory, IProjectFileFactory
	{
		public ProjectFile Create(string name, string path, IEnumerable<FileClassification> fileClassifications)
		{
			ProjectFile file = Create<ProjectFile>(name, path);
			file.Classifications.AddRangeUnique(fileClassifications);
			return file;
		}
	}
}
