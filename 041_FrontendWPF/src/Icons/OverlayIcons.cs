/*
 * Collects icon names as public string constants, and each value is spelled exactly like its
 * identifier. Code can then pass an icon name as a compile-time symbol instead of a loose literal.
 * The class holds no state and no logic. Because the fields are const, each value is copied into
 * the calling assemblies at compile time, so changing one means rebuilding those callers.
 */
namespace Frontend.WPF.Icons
{
    public static class OverlayIcons
    {
        public const string AddIcon = "AddIcon";
        /// <summary>
        /// Keys ending in Bw are separate entries with their own strings, and only Add, Goto and
        /// Remove have one in this class.
        /// </summary>
        public const string AddIconBw = "AddIconBw";
        public const string ClearValueIcon = "ClearValueIcon";
        public const string CompareIcon = "CompareIcon";
        public const string CopyFromIcon = "CopyFromIcon";
        public const string CopyIcon = "CopyIcon";
        public const string CopyToIcon = "CopyToIcon";

        public const string DefaultIcon = "DefaultIcon";

        /// <summary>
        /// The delete, edit and save keys carry an Overlay suffix in both name and value, so the
        /// plain words are not keys here.
        /// </summary>
        public const string DeleteOverlayIcon = "DeleteOverlayIcon";
        public const string DerivedIcon = "DerivedIcon";
        public const string DownIcon = "DownIcon";
        public const string EditOverlayIcon = "EditOverlayIcon";
        public const string ExportIcon = "ExportIcon";
        public const string FromTemplateIcon = "FromTemplateIcon";
        public const string GotoIcon = "GotoIcon";
        public const string GotoIconBw = "GotoIconBw";
        public const string ImportIcon = "ImportIcon";
        public const string LinkIcon = "LinkIcon";
        public const string MatchIcon = "MatchIcon";
        public const string MergeIcon = "MergeIcon";
        public const string MoveIcon = "MoveIcon";
        public const string NotCreatedIcon = "NotCreatedIcon";
        public const string RemovePermanentlyIcon = "RemovePermanentlyIcon";
        public const string RotateIcon = "RotateIcon";
        public const string RotateClockWiseIcon = "RotateClockWiseIcon";
        public const string SharedIcon = "SharedIcon";
        public const string ShowDeletedIcon = "ShowDeletedIcon";
        public const string SplitIcon = "SplitIcon";
        public const string SwapIcon = "SwapIcon";
        public const string UndeleteIcon = "UndeleteIcon";
        public const string UniqueIcon = "UniqueIcon";
        public const string UnlinkIcon = "UnlinkIcon";
        public const string UpIcon = "UpIcon";
        public const string SynchronizeIcon = "SynchronizeIcon";
        public const string SaveOverlayIcon = "SaveOverlayIcon";

        public const string CloseIcon = "CloseIcon";
        /// <summary>
        /// This class defines no plain RemoveIcon key, only this Bw form.
        /// </summary>
        public const string RemoveIconBw = "RemoveIconBw";

        public const string RevitOverlayIcon = "RevitOverlayIcon";
        public const string ArchicadOverlayIcon = "ArchicadOverlayIcon";

        /// <summary>
        /// BigLinkIcon and BigUnlinkIcon are separate strings, not aliases of LinkIcon and
        /// UnlinkIcon.
        /// </summary>
        public const string BigLinkIcon = "BigLinkIcon";

        public const string BigUnlinkIcon = "BigUnlinkIcon";

        public const string PasteIcon = "PasteIcon";

        public const string DownloadIcon = "DownloadIcon";

        public const string ReportFavoriteIcon = "ReportFavoriteIcon";

    }
}
