/*
 * Dialog action that opens the modal property editor for the bound occurrences and then puts the
 * list back as it was. OnShow loads a PropertyDialog's view model from an
 * OccurrencePropertyDialogProvider over Occurrences and shows it. After that it refreshes each
 * occurrence's change flag and the List, and returns focus to where it was. Occurrences and List
 * must be set before OnShow runs.
 */
using System.Collections.ObjectModel;
using Desktop.Common.Property;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Values;
using Infrastructure.Framework.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infrastructure.Extensions;

namespace SYVARO.Finishes.View
{
    public class ShowPropertyDialog : Dialog
    {
        public static DependencyProperty<ShowPropertyDialog, ObservableCollection<IOccurrenceViewModel>> OccurrencesProperty =
            DependencyProperty<ShowPropertyDialog, ObservableCollection<IOccurrenceViewModel>>.Register(s => s.Occurrences);

        public static DependencyProperty<ShowPropertyDialog, GridListView> ListProperty =
            DependencyProperty<ShowPropertyDialog, GridListView>.Register(s => s.List);

        public ObservableCollection<IOccurrenceViewModel> Occurrences
        {
            get { return OccurrencesProperty.GetValue(this); }
            set { OccurrencesProperty.SetValue(this, value); }
        }

        public GridListView List
        {
            get { return ListProperty.GetValue(this); }
            set { ListProperty.SetValue(this, value); }
        }

        public override void OnShow()
        {
            // One read-only occurrence blocks the whole edit, because the provider edits all the
            // occurrences together.
            if (Occurrences.Count == 0 || Occurrences.Any(o => o.IsReadOnly))
            {
                return;
            }

            var dialog = new PropertyDialog
            {
                WindowStyle = WindowStyle.SingleBorderWindow,
                SizeToContent = SizeToContent.Manual,
                SaveSize = true
            };

            // Both the logical focus inside the list's scope and the keyboard focus are saved
            // before the modal dialog takes focus.
            var listFocus = FocusManager.GetFocusedElement(List);
            var keyboardFocus = Keyboard.FocusedElement;

            // The view model comes from the dialog's DataContext, so the dialog has to exist
            // before it is loaded.
            var model = (PropertyDialogViewModel)dialog.DataContext;
            var provider = new OccurrencePropertyDialogProvider(Configure.Instance.Container.Get<IRoomOccurrences>(), Occurrences);
            model.Load(provider, null);

            DialogHelper.ShowDialog(dialog, model, true);

            // After the modal dialog closes, the change flags and the grid are refreshed so that
            // the edits show up.
            Occurrences.ForEach(o => o.RefreshHasChanges());
            
            List.ForceRefresh();

            if (listFocus != null)
            {
                listFocus.Focus();
            }

            // Keyboard focus goes back after the list's logical focus; the element gets logical
            // focus itself only when the list had none.
            if (keyboardFocus != null)
            {
                Keyboard.Focus(keyboardFocus);

                if (listFocus == null)
                {
                    keyboardFocus.Focus();
                }
            }
        }
    }
}
