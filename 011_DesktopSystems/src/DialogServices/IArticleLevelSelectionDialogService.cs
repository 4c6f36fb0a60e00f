/*
 * Contract for letting the user pick an article level, reported through a callback.
 */
using System;
using Domain;

namespace Desktop.Systems.DialogServices
{
    public interface IArticleLevelSelectionDialogService
    {
        void SelectArticleLevel(Action<ArticleLevel> onSelectedCallback);
    }
}
