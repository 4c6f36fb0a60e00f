/*
 * Static helpers that map file types and entity types to localised labels and that identify which
 * types count as supporting files or as unassigned files. The two label methods use the same
 * language key for each file type and its owning entity type, so both are shown with the same
 * name.
 */
using Languages;
using System;
using Infrastructure.Helpers;

namespace Domain.Services.Files
{
    public static class GenericFileHelpers
    {
        /// <summary>
        /// True for any type that implements ISupportFile, but false for the interface itself.
        /// </summary>
        public static bool IsSupportFileType(Type type)
        {
            return typeof(ISupportFile).IsAssignableFrom(type) && type != typeof(ISupportFile);
        }

        /// <summary>
        /// Switches on the runtime type of the file. Types not listed get an empty string.
        /// </summary>
        public static string EntityFileTranslated(File file)
        {
            return new SimpleTypeSwitch<string>()
                .Case<ArticleFile>(() => Language.GetLang("LANG_ARTICLE"))
                .Case<OccurrenceFile>(() => Language.GetLang("LANG_OCCURRENCE"))
                .Case<ProductFile>(() => Language.GetLang("LANG_PRODUCT"))
                .Case<ProjectFile>(() => Language.GetLang("LANG_PROJECT"))
                .Case<SystemFile>(() => Language.GetLang("LANG_SYSTEM"))
                .Case<RoomFile>(() => Language.GetLang("LANG_ROOM"))
                .Case<RoomTemplateFile>(() => Language.GetLang("LANG_STANDARD_ROOM"))
                .Case<RoomLevelFile>(() => Language.GetLang("LANG_ROOM_FUNCTION"))
                .Case<ResponsibilityFile>(() => Language.GetLang("LANG_RESPONSIBILITY"))
                .CaseDefault(() => string.Empty)
                .Switch(file.GetType());
        }

        /// <summary>
        /// RoomTemplate and RoomLevel use the keys LANG_STANDARD_ROOM and LANG_ROOM_FUNCTION, the
        /// same as their file types.
        /// </summary>
        public static string EntityTypeTranslated(Type entityType)
        {
            return new SimpleTypeSwitch<string>()
                .Case<Article>(() => Language.GetLang("LANG_ARTICLE"))
                .Case<Occurrence>(() => Language.GetLang("LANG_OCCURRENCE"))
                .Case<Product>(() => Language.GetLang("LANG_PRODUCT"))
                .Case<ProjectEntity>(() => Language.GetLang("LANG_PROJECT"))
                .Case<Domain.System>(() => Language.GetLang("LANG_SYSTEM"))
                .Case<Room>(() => Language.GetLang("LANG_ROOM"))
                .Case<RoomTemplate>(() => Language.GetLang("LANG_STANDARD_ROOM"))
                .Case<RoomLevel>(() => Language.GetLang("LANG_ROOM_FUNCTION"))
                .Case<Responsibility>(() => Language.GetLang("LANG_RESPONSIBILITY"))
                .CaseDefault(() => string.Empty)
                .Switch(entityType);
        }

        /// <summary>
        /// ResponsibilityFile is the one type treated as unassigned. This must agree with
        /// UnassignedFileType below.
        /// </summary>
        public static bool IsUnassignedFile(Type fileType)
        {
            return fileType == typeof(ResponsibilityFile);
        }

        public static Type UnassignedFileType => typeof(ResponsibilityFile);
    }
}
