/*
 * Plain data for one welcome-window button: its label, normal and hover icons, click action, and
 * the grid-edge flags that SetButtons fills in.
 */
using System;
using System.Windows.Media;

namespace SYVARO.WelcomeWindow.ViewModels
{
    public class WelcomeWindowButtonContext
    {
        public bool IsLastColumn { get; set; }
        public bool IsLastRow { get; set; }

        public string Text { get; set; }

        public ImageSource Icon { get; set; }

        public ImageSource HoveredIcon { get; set; }

        public Action Action { get; set; }
    }
}
