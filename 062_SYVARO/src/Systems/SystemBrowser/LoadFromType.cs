/*
 * Lists the three kinds of source that a system browser can load from.
 */
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using SYVARO.ViewModels;

namespace SYVARO.Systems.SystemBrowser
{
    public enum LoadFromType
    {
        Articles,
        ArticleLevels,
        ClassificationEntries
    }
}
