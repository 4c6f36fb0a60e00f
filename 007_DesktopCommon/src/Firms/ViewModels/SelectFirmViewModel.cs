/*
 * Backs the firm-picking dialog: it holds the firms sorted by name and filters them by a name
 * prefix as the search text changes. Choosing a firm closes the dialog with a true result. When a
 * create service is supplied, the view's create request opens the create dialog. A confirmed and
 * saved firm is then added to the list, selected, and recorded in NewFirm. CanCreateNew reports
 * creation as available only when write rights are present and a create service exists. Cancel and
 * close requests close the view without setting DialogResult here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.Firms.ViewModels
{
    public class SelectFirmViewModel : ViewModelBase<SelectFirmView>
    {
        public SelectFirmViewModel(
            SelectFirmView view,
            IEnumerable<Firm> firms,
            ICreateFirmDialogService createFirmService,
            DbItemPersisterBase<Firm> firmPersister,
            IUserPermission userPermission)
            : base(view)
        {
            this.createFirmService = createFirmService;
            this.firmPersister = firmPersister;
            this.userPermission = userPermission;


            // A null firm sequence yields an empty list instead of failing. Sorting happens once
            // here, so firms added later are appended at the end.
            var items = (firms ?? Enumerable.Empty<Firm>()).OrderBy(x => x.Name);
            Firms = new ObservableCollection<Firm>(items);
            view.FirmSelected += SelectFirm;

            if (createFirmService != null)
            {
                view.FirmWillBeCreated += () =>
                {
                    Firm firm;

                    // The && keeps Save from running after a cancelled dialog, so a firm is added
                    // only when the dialog was confirmed and the save succeeded.
                    if (this.createFirmService.InitiateCreating(out firm) && this.firmPersister.Save(firm))
                    {
                        this.Firms.Add(firm);
                        SelectedFirm = firm;
                        // SelectFirm sets a true result and closes, and NewFirm is assigned after
                        // that call returns.
                        SelectFirm();
                        NewFirm = firm;
                    }
                };
            }

            CancelCommand = new DelegateCommand(o =>
            {
                Close();
            });

            // Close requests raised through the base class are forwarded to the view.
            RequestCloseAction += () => view.Close();
        }

        public DelegateCommand CancelCommand { get; private set; }

        public ObservableCollection<Firm> Firms { get; private set; }

        public Firm NewFirm { get; private set; }

        public string SearchString
        {
            get
            {
                return searchString;
            }
            set
            {
                // An unchanged value returns early, so setting the same text does not reset the
                // filter or the selection.
                if (searchString == value)
                {
                    return;
                }

                searchString = value;

                // The filter is set on the default collection view of Firms, which WPF bindings to
                // that collection use, so the displayed list follows it.
                ICollectionView view = CollectionViewSource.GetDefaultView(this.Firms);

                // The lambda reads the field when it is evaluated. Blank text shows every firm;
                // otherwise the match is a case-insensitive prefix match under the current
                // culture, so "al" keeps "Alpha" but not "Salt". Firms with a null Name are
                // hidden.
                view.Filter = firm =>
                {
                    return string.IsNullOrWhiteSpace(this.searchString)
                        || ((Firm)firm).Name?.StartsWith(this.searchString, StringComparison.CurrentCultureIgnoreCase) == true;
                };

                // The first firm still visible after filtering becomes selected, or null when
                // nothing matches.
                this.SelectedFirm = view.OfType<Firm>().FirstOrDefault();

                Notify(() => this.SelectedFirm);
            }
        }

        public Firm SelectedFirm
        {
            get => this.selectedFirm;
            set
            {
                this.selectedFirm = value;
                this.Notify(() => this.SelectedFirm);
                // Every assignment, including the same firm or null, raises the notification and
                // passes the value to the view.
                this.View.SelectionChanged(value);
            }
        }

        public bool CanCreateNew
        {
            get
            {
                // Write permission on firms is checked first, and without a create service the
                // option stays off regardless.
                if (!userPermission.FirmRights.HasWritePermission())
                {
                    return false;
                }

                return this.createFirmService != null;
            }
        }

        private void SelectFirm()
        {
            // DialogResult is set before Close, so the dialog ends as confirmed.
            DialogResult = true;
            Close();
        }

        private readonly ICreateFirmDialogService createFirmService;
        private readonly DbItemPersisterBase<Firm> firmPersister;
        private readonly IUserPermission userPermission;
        private Firm selectedFirm;
        private string searchString;
    }
}
