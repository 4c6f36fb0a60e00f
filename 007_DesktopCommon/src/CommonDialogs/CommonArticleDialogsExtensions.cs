/*
 * Adds a shorter overload for selecting one article with limited permission; it passes
 * Maybe<DbFilter>.Nothing, meaning no filter.
 */
using System;
using System.ComponentModel;
using Infrastructure.ORM;
using Infrastructure.Syntax;

namespace Desktop.Common.CommonDialogs
{
    /// <summary>
    /// Hidden from editor member lists such as IntelliSense, but calls to it still compile.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class CommonArticleDialogsExtensions
    {
        public static void SelectSingleArticleWithLimitedPermission(this ICommonArticleDialogs me, Action<Domain.Article> callback)
        {
            me.SelectSingleArticleWithLimitedPermission(callback, Maybe<DbFilter>.Nothing);
        }
    }
}
