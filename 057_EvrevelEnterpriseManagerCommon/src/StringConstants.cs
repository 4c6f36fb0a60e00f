namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// Names shared by the converter's steps.
    /// </summary>
    public static class StringConstants
    {
        /// <summary>Sub-folders of a project's output folder.</summary>
        public static class DirectoryNames
        {
            public const string Appearance = "appearance";
            public const string Geometry = "geometry";
        }
    }
}
