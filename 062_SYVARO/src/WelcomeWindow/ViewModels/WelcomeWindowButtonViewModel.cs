/*
 * Adapts one button context for binding. The icon and the text colour both depend on a hovered
 * flag. The view's FocusChanged event sets that flag and raises a change for Icon. The view's
 * Clicked event runs the action passed to the constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Frontend.WPF.ViewModel;
using SYVARO.WelcomeWindow.Views;

namespace SYVARO.WelcomeWindow.ViewModels
{
    public class WelcomeWindowButtonViewModel : ViewModelBase<WelcomeWindowButtonView>
    {
        private readonly WelcomeWindowButtonContext model;
        private bool hovered;

        public WelcomeWindowButtonViewModel(WelcomeWindowButtonView view, WelcomeWindowButtonContext model,
            Action onClicked)
            : base(view)
        {
            this.model = model;

            View.FocusChanged += OnFocusChanged;
            this.View.Clicked += onClicked;
        }

        public ImageSource Icon => hovered ? model.HoveredIcon : model.Icon;

        /// <summary>
        /// Upper-cases using the current culture; a null Text throws when this is read.
        /// </summary>
        public string ButtonText => model.Text.ToUpper();

        public Thickness BorderThickness
        {
            get
            {
                var verticalOffset = 0;
                var horizontalOffset = 0;

                if (!model.IsLastColumn)
                {
                    horizontalOffset = 2;
                }

                if (!model.IsLastRow)
                {
                    verticalOffset = 2;
                }

                // The right edge is 2 unless the button is in the last column, and the bottom edge
                // is 2 unless it is in the last row. With four buttons, button 0 gets (0,0,2,2)
                // and button 3 gets (0,0,2,0).
                return new Thickness(0, 0, horizontalOffset, verticalOffset);
            }
        }

        public string ButtonTextColor
        {
            get
            {
                return hovered ? "#F16126" : "#000000";
            }
        }

        private void Refresh()
        {
            Notify(() => Icon);
        }

        private void OnFocusChanged(bool isHovered)
        {
            hovered = isHovered;
            Refresh();
        }
    }
}
