/*
 * Holds one selectable responsibility for a list: its value, a display label, and a Selected flag
 * that notifies bound views when it changes.
 */
using System.Windows;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.ViewModel
{
    public class ArticleResponsibilityViewModel : ViewModelBase
    {

        private bool selected;

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                // The string must match the property name, or bindings on Selected will not
                // refresh.
                OnPropertyChanged("Selected");
            }
        }

        public string Responsibility { get; set; }
        public string Label { get; set; }
    }
}
