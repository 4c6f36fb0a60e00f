/*
 * Enumerates three load sources: articles, article levels and classification entries.
 */
namespace Desktop.Common.Systems.SystemBrowser
{
    public enum LoadFromType
    {
        Articles,

        ArticleLevels,

        ClassificationEntries,
    }
}
