/*
 * Invalidates the cached window definitions one area at a time, with a separate method for each
 * area, so clearing one area leaves the others untouched.
 */
namespace Domain.DynGui
{
    public interface IWindowCacheManager
    {
        void InvalidateArticleWindowCache();
        void InvalidateTenderWindowCache();
        void InvalidateFunctionProgramWindowCache();
        void InvalidateRdsWindowCache();
        void InvalidateReportWindowCache();
        void InvalidateSystemWindowCache();
        void InvalidateMidafenWindowCache();
        void InvalidateRoomSurfaceTreatmentWindowCache();
    }
}
