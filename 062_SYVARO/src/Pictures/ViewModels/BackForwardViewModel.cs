/*
 * Tracks a picture list and the selected picture to show a 1-based "n of total" position and
 * back/forward buttons. The owner pushes state in through SetPictureInfos and SetSelected, and
 * both re-raise every derived property. The view's Back and Forward events pick the neighbouring
 * picture, announce it on SelectionChanged and make it the mediator's PictureInfo selection. The
 * local selection only changes when the owner calls SetSelected again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using SYVARO.Pictures.Models;
using Language = Torvoza.Galtenix.Language.Language;
using SYVARO.Pictures.Views;
using Infrastructure.Extensions;

namespace SYVARO.Pictures.ViewModels
{
    public class BackForwardViewModel : ViewModelBase<BackForwardView>
    {
        private readonly Mediator scope;
        private PictureInfo selected;
        private IList<PictureInfo> pictureInfos = new List<PictureInfo>();

        public WeakEvent<PictureInfo> SelectionChanged = new WeakEvent<PictureInfo>();

        public BackForwardViewModel(BackForwardView view, Mediator scope)
            : base(view)
        {
            this.scope = scope;
            View.Back += OnBack;
            View.Forward += OnForward;
        }

        /// <summary>
        /// Current is 1 when nothing is selected, so Back stays hidden for the first picture, for
        /// an empty list and for a selection not in the list.
        /// </summary>
        public bool CanBack { get { return Current != 1; } }
        public bool CanForward { get { return Current < pictureInfos.Count(); } }

        public Visibility CanBackVisibility
        {
            get
            {
                if (!CanBack)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Visibility CanForwardVisibility
        {
            get
            {
                if (!CanForward)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public int TotalCount { get { return pictureInfos.Count(); } }

        /// <summary>
        /// Matches the selection by Id rather than by reference, so an equal picture from a
        /// reloaded list still counts. Example: with three pictures and the second selected,
        /// IndexOf gives 1 and Current gives 2, so Status reads 2, the LANG_OF text, then 3.
        /// </summary>
        public int Current
        {
            get
            {
                if (selected == null)
                    return 1;
                var pic = pictureInfos.FirstOrDefault(x => x.Id == selected.Id);
                if (pic == null)
                    return 1;
                return pictureInfos.IndexOf(pic) + 1;
            }
            set { }
        }

        public string Status
        {
            get { return "{0} {1} {2}".FormatWith(Current, Language.GetLang("LANG_OF"), TotalCount); }
        }

        public void SetPictureInfos(IList<PictureInfo> pictureInfos)
        {
            this.pictureInfos = pictureInfos;
            Refresh();
        }

        public void SetSelected(PictureInfo pictureInfo)
        {
            selected = pictureInfo;
            Refresh();
        }

        private void OnBack()
        {
            // Current is 1-based, so the previous picture sits at index Current - 2. From Current
            // 2 this is index 0, and Math.Max keeps Current 1 at index 0 instead of -1.
            var newIndex = Math.Max(Current - 2, 0);
            var selectedPicture = pictureInfos[newIndex];
            SelectionChanged.Fire(selectedPicture);
            scope.For<PictureInfo>().Selection.Set(selectedPicture);
        }

        private void OnForward()
        {
            // Because Current is 1-based, index Current is the next picture: with Current 2 of 3
            // this takes index 2, the third one.
            var pi = pictureInfos[Current];
            SelectionChanged.Fire(pi);
            scope.For<PictureInfo>().Selection.Set(pi);
        }

        /// <summary>
        /// Every bound property derives from pictureInfos and selected, so all of them are
        /// re-raised after either one changes.
        /// </summary>
        private void Refresh()
        {
            Notify(() => TotalCount);
            Notify(() => Current);
            Notify(() => CanBack);
            Notify(() => CanForward);
            Notify(() => CanBackVisibility);
            Notify(() => CanForwardVisibility);
            Notify(() => Status);
        }
    }
}
