/*
 * Builds a web URI for a selected parametric item in a project. CanCompose tells whether composing
 * is possible.
 */
using Infrastructure.ORM;

namespace Domain.Services
{
    public interface IWebUriComposer
    {
        string BuildWebUriFromSelection<TDbItem>(IProject project, TDbItem selection, string uriPostfix) where TDbItem : DbParametricItem;
        bool CanCompose();
    }
}
