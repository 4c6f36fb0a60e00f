/*
 * Describes an article offered for import by name and label, and wraps the Domain Article.
 */
using Domain;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportArticle
    {
        string Name { get; }
        string Label { get; }
        Article Article { get; }
    }
}
