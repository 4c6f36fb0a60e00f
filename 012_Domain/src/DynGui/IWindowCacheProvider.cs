/*
 * Hands out one WindowCache per area. Articles have three: a plain one plus separate type and
 * instance caches, so callers pick by both area and kind.
 */
namespace Domain.DynGui
{
    public interface IWindowCacheProvider
    {
        WindowCache RdsWindowCache { get; }
        WindowCache ArticleTypeWindowCache { get; }
        WindowCache ArticleWindowCache { get; }
        WindowCache ArticleInstanceWindowCache { get; }
        WindowCache FunctionProgramWindowCache { get; }
        WindowCache SystemWindowCache { get; }
        WindowCache TenderWindowCache { get; }
        WindowCache ReportWindowCache { get; }
        WindowCache MidafenWindowCache { get; }
        WindowCache RoomSurfaceTreatmentWindowCache { get; }
    }
}
