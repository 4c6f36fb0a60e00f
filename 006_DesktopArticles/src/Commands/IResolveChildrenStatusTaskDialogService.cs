namespace Desktop.Articles.Commands
{
    using System.Collections.Generic;

    using Domain;
    using Domain.Services;

    /// <summary>
    /// What happens to the sub-items of articles about to be deleted.
    /// </summary>
    public enum ResolveChildrenStatusTaskDialogServiceResult
    {
        /// <summary>No article has children, or parents and children are deleted together.</summary>
        DoNothing,

        /// <summary>The children are detached from their parents first.</summary>
        DisconnectChildArticles,

        /// <summary>The deletion is cancelled.</summary>
        Cancel
    }

    /// <summary>
    /// Asks before a deletion what becomes of the selected articles' sub-items
    /// (bound to ResolveChildrenStatusTaskDialogService).
    /// </summary>
    public interface IResolveChildrenStatusTaskDialogService
    {
        IRemoveChildrenFromParentService RemoveFromParentService { get; }

        ResolveChildrenStatusTaskDialogServiceResult ShowDialog(IList<Article> articles);
    }
}
