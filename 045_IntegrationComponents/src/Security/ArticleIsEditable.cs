/*
 * Predicate that decides from a command whether an article may be edited.
 */
using Infrastructure.Framework.Commands;

namespace Integration.Components.Security
{
    public delegate bool ArticleIsEditable(ICommand command);
}
