/*
 * Holds an editable copy of a domain file's fields and linked items for a dialog, and works out
 * from that copy which file kind the edits describe and whether they are complete. The constructor
 * copies the scalar fields. Type tests on the file then copy whichever linked-item collection
 * matches its subtype into a new list, so edits do not alter the file's own collections, and the
 * other lists stay empty. CurrentFileType reads those lists in a fixed order. IsValid checks them
 * against the subtype of the original file. When Path is set, it names a local file whose length
 * overrides the stored size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain;
using Frontend.WPF.Icons;
using Infrastructure.Extensions;
using SYVARO.Files.ViewModels.Detail;
using File = Domain.File;

namespace SYVARO.Files.ViewModels.Dialog
{
    public class FileData
    {
        /// <summary>
        /// Kept so validation can test the original file's runtime subtype, which can differ from
        /// CurrentFileType after edits.
        /// </summary>
        private readonly File file;
        /// <summary>
        /// Full stored name including extension, used by Extension and Icon; the editable Name
        /// holds the name without extension.
        /// </summary>
        private readonly string fileName;

        public IList<Article> Articles = new List<Article>();
        public string Name;
        public IList<Occurrence> Occurrences = new List<Occurrence>();
        public string Path;
        public IList<Product> Products = new List<Product>();
        private readonly bool isNew;
        public IList<Room> Rooms = new List<Room>();
        public IList<Domain.System> Systems = new List<Domain.System>();
        public string Description;
        public string Type;
        public int Size;
        /// <summary>
        /// Not initialised here, but the constructor always sets it, to an empty list when the file
        /// has no classifications.
        /// </summary>
        public IList<FileClassification> Classifications;

        public FileData(File file)
        {
            this.file = file;

            Name = file.NameWithoutExtension;
            Description = file.Description ?? string.Empty;
            Type = file.Type;
            Size = file.Size;
            CompressedSize = file.CompressedSize;
            Classifications = file.Classifications != null ? file.Classifications.ToList() : new List<FileClassification>();
            Revision = file.Revision;
            fileName = file.Name;
            isNew = file.IsNew;

            var articleFile = file as ArticleFile;
            if (articleFile != null)
            {
                Articles = articleFile.Articles.ToList();
            }

            var occurrenceFile = file as OccurrenceFile;
            if (occurrenceFile != null)
            {
                Occurrences = occurrenceFile.Occurrences.ToList();
            }

            var productFile = file as ProductFile;
            if (productFile != null)
            {
                Products = productFile.Products.ToList();
            }

            var roomFile = file as RoomFile;
            if (roomFile != null)
            {
                Rooms = roomFile.Rooms.ToList();
            }

            var systemFile = file as SystemFile;
            if (systemFile != null)
            {
                Systems = systemFile.Systems.ToList();
            }
        }

        public int Revision { get; set; }
        public int CompressedSize { get; set; }

        public string TypeDescription
        {
            get { return TypeDescriptionHelper.GetFileTypeDescription(Extension); }
        }

        public string NameAndExtension
        {
            get { return Name + Extension; }
        }

        public string SizeAsString
        {
            get
            {
                // Stored files report Size; when Path is set the local file's length is read from
                // disk on every get, so the value follows the file as it changes.
                long size = Size;
                if (Path != null)
                {
                    //Offline file or newly uploading file
                    size = new FileInfo(Path).Length;
                }
                return Infrastructure.Utils.FormatByteSize(size);
            }
        }

        public string CompressedSizeAsString
        {
            // A compressed size exists only for stored content, so this is null while a local Path
            // is pending upload.
            get { return Path == null ? Infrastructure.Utils.FormatByteSize(CompressedSize) : null; }
        }

        public Type CurrentFileType
        {
            get
            {
                // The first non-empty list wins: a copy holding both articles and products reports
                // ArticleFile, and one with all lists empty reports ProjectFile.
                if (Articles.Any())
                    return typeof (ArticleFile);
                if (Occurrences.Any())
                    return typeof (OccurrenceFile);
                if (Products.Any())
                    return typeof (ProductFile);
                if (Rooms.Any())
                    return typeof (RoomFile);
                if (Systems.Any())
                    return typeof (SystemFile);
                return typeof (ProjectFile);
            }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                return DefaultIconLocator.FindIconForFilename(fileName, true);
            }
        }

        public bool IsValid
        {
            get
            {
                // New files get the extra classification rule below; existing files are only
                // checked for their required links.
                if (isNew)
                {
                    return ValidateNewFile();
                }
                return ValidateExistingFile();
            }
        }

        public string Extension
        {
            get { return System.IO.Path.GetExtension(fileName); }
        }

        private bool ValidateExistingFile()
        {
            return ValidateRequiredLinks(file);
        }

        private bool ValidateNewFile()
        {
            // A new file with no linked items is valid only with at least one classification, e.g.
            // no items and no classifications gives false.
            if (Articles.IsNullOrEmpty() &&
                Occurrences.IsNullOrEmpty() &&
                Products.IsNullOrEmpty() &&
                Rooms.IsNullOrEmpty() &&
                Systems.IsNullOrEmpty())
            {
                return Classifications.Any() && ValidateRequiredLinks(file);
            }
            return ValidateRequiredLinks(file);
        }

        /// <summary>
        /// Tests the original file's subtype, not CurrentFileType: an ArticleFile whose Articles
        /// list was emptied fails even if other lists or classifications are filled.
        /// </summary>
        private bool ValidateRequiredLinks(File file)
        {
            if (file is ArticleFile && !Articles.Any())
                return false;
            if (file is OccurrenceFile && !Occurrences.Any())
                return false;
            if (file is ProductFile && !Products.Any())
                return false;
            if (file is RoomFile && !Rooms.Any())
                return false;
            if (file is SystemFile && !Systems.Any())
                return false;
            return true;
        }
    }
}
