/*
 * Manages ArchiCAD favorites named after article numbers. The Can checks query the current
 * favorites directly. Creation and deletion are queued on the ArchiCAD context proxy and run on
 * its next context entry, so both return true at once and report the real outcome only through the
 * callback.
 */
using System;
using System.Linq;
using System.Windows;
using Domain;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Native;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using Torvoza.Galtenix.View;
using static Torvoza.Galtenix.ArchiCAD.NativeCodeProxy;

namespace Torvoza.Galtenix.ArchiCAD
{
    public class FavoriteService : IFavoriteService
    {
        private readonly ICanGetFavorites getFavoritesMethod;
        private readonly IArchiCADContextProxy acContext;
        private readonly ICanCreateFavoriteFromInstance createFavoriteMethod;
        private readonly ICanDeleteFavorite deleteFavoriteMethod;

        public FavoriteService(ICanGetFavorites getFavoritesMethod, IArchiCADContextProxy acContext,
                               ICanCreateFavoriteFromInstance createFavoriteMethod,
                               ICanDeleteFavorite deleteFavoriteMethod)
        {
            this.getFavoritesMethod = getFavoritesMethod;
            this.acContext = acContext;
            this.createFavoriteMethod = createFavoriteMethod;
            this.deleteFavoriteMethod = deleteFavoriteMethod;
        }

        public bool CanDeleteFavoriteFor(Article article)
            => getFavoritesMethod.GetFavorites().Any(x => x.Name == article.Number);

        public bool DeleteFavoriteFor(Article article, Action callback)
        {
            // The callback fires only if the native deletion succeeds; nothing signals a failure.
            acContext.ExecuteOnNextContextEntry(() =>
            {
                if (!deleteFavoriteMethod.DeleteFavorite(article.Number))
                    return;
                callback.Invoke();
            });

            return true;
        }

        /// <summary>
        /// acObject is not consulted: creation is allowed whenever no favorite already carries the
        /// article number.
        /// </summary>
        public bool CanCreateFavoriteFor(Article article, ACObjectItem acObject)
            => getFavoritesMethod.GetFavorites().All(x => x.Name != article.Number);

        public bool CreateFavoriteFor(Article article, ACObjectItem acObject, Action<ACFavorite> callback)
        {
            acContext.ExecuteOnNextContextEntry(() =>
            {
                if (!createFavoriteMethod.CreateFavoriteFromInstance(acObject.Id, article.Number))
                    return;

                // After creation, the new favorite is found again by name. A null Name means no
                // match, and then the callback is not invoked.
                var newFavorite = getFavoritesMethod.GetFavorites().FirstOrDefault(x => x.Name == article.Number);
                if (newFavorite.Name != null)
                    callback.Invoke(newFavorite);
            });

            return true;
        }
    }
}
