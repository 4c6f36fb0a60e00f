/*
 * Runs a firm-picking dialog whose firms sit in an observable list, filtered through its default
 * collection view by a case-insensitive name prefix as the search text changes. Each selection
 * change is pushed to the view. FirmSelected accepts the current selection by setting DialogResult
 * to true and closing. With a create service, FirmWillBeCreated creates and saves a firm, appends
 * and selects it, closes the dialog and exposes it through NewFirm.
 */
namespace SYVARO.Firms.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    using Domain;

    using Frontend.Controls.WPF;
    using Frontend.Infrastructure.Commands;
    using Frontend.WPF.ViewModel;


    using SYVARO.Firms.Services;

    #endregion

    public class SelectFirmViewModel : ViewModelBase<SelectFirmView>
    {
        private readonly ICreateFirmDialogService createFirmService;

        private Firm selectedFirm;

        private string searchString;

        public SelectFirmViewModel(
            SelectFirmView view,
            IEnumerable<Firm> firms,
            ICreateFirmDialogService createFirmService = null)
            : base(view)
        {
            this.createFirmService = createFirmService;
            // A null firms argument yields an empty list.
            this.Firms = new ObservableCollection<Firm>((firms ?? Enumerable.Empty<Firm>().OrderBy(x => x.Name)));

            this.View.FirmSelected += () => this.SelectFirm();

            // Without a create service the creation handler is never attached, and CanCreateNew
            // reports false.
            if (createFirmService != null)
            {
                this.View.FirmWillBeCreated += () =>
                    {
                        Firm newFirm;
                        if (this.createFirmService.InitiateCreating(out newFirm))
                        {
                            // The new firm is added only when both the creation dialog and the
                            // save report success; otherwise the list and selection stay
                            // unchanged.
                            if (new DbItemPersister<Firm>(null).Save(newFirm))
                            {
                                this.Firms.Add(newFirm);
                                this.SelectedFirm = newFirm;
                                this.SelectFirm();
                                this.NewFirm = newFirm;
                            }
                        }
                    };
            }

            this.CancelCommand = new DelegateCommand(o => this.Close());

            this.RequestCloseAction += view.Close;
        }

        public DelegateCommand CancelCommand { get; private set; }
        public ObservableCollection<Firm> Firms { get; private set; }

        public Firm NewFirm { get; private set; }

        public string SearchString
        {
            set
            {
                if (this.searchString == value)
                {
                    return;
                }

                this.searchString = value;
                var collectionView = CollectionViewSource.GetDefaultView(this.Firms);
                // Matching ignores case by upper-casing both sides: the text ab keeps Abacus but
                // hides Cab. Null or whitespace text shows every firm, and firms without a name
                // are hidden while a search is active.
                collectionView.Filter = firm => string.IsNullOrWhiteSpace(this.searchString)
                                                || (((Firm)firm).Name != null && ((Firm)firm).Name.ToUpper().StartsWith(this.searchString.ToUpper()));

                // The first firm left visible becomes the selection, or null when the filter hides
                // every firm.
                this.SelectedFirm = collectionView.OfType<Firm>().FirstOrDefault();
                this.Notify<Firm>(() => this.SelectedFirm);
            }
        }

        public Firm SelectedFirm
        {
            get
            {
                return this.selectedFirm;
            }

            set
            {
                this.selectedFirm = value;
                this.Notify(() => this.SelectedFirm);
                this.View.SelectionChanged(value);
            }
        }

        public bool CanCreateNew => this.createFirmService != null;

        private void SelectFirm()
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
