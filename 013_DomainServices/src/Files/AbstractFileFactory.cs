/*
 * Shared creation step for the file factories. It checks the name and the temporary path, then
 * makes a new file at revision 1 whose Type comes from the name's extension. Subclasses call
 * Create and then attach their own linked items.
 */
using System;
using System.IO;
using Infrastructure.Extensions;

namespace Domain.Services.Files
{
	public abstract class AbstractFileFactory
	{
		protected TFile Create<TFile>(string name, string path) where TFile : Domain.File, new()
		{
			// The null and empty checks run first, so missing values raise ArgumentException, not
			// the extension or file-name errors. Example: name "plan" fails for having no
			// extension; a path ending in a separator fails for having no file name.
			ThrowIfNoName(name);
			ThrowIfNoPath(path);
			ThrowIfExtensionIsMissing(name);
			ThrowIfFileNameIsMissing(path);
			ThrowIfExtensionIsMissing(path);

			var file = new TFile
			           {
				           Revision = 1,
				           Name = name,
				           Type = name.GetExtensionWithoutPunctuation(),
				           TempPath = path
			           };
			return file;
		}

		private static void ThrowIfFileNameIsMissing(string path)
		{
			if (string.Empty.Equals(Path.GetFileName(path)))
				throw new InvalidOperationException("File name is missing from path");
		}

		private static void ThrowIfExtensionIsMissing(string name)
		{
			if (!Path.HasExtension(name)) throw new InvalidOperationException("File extension is missing.");
		}

		private static void ThrowIfNoName(string name)
		{
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("name");
		}

		private static void ThrowIfNoPath(string path)
		{
			if (string.IsNullOrEmpty(path)) throw new ArgumentException("path");
		}
	}
}
