/*
 * Abstract base for a WPF link dialog's view model. It holds the commands, tree levels, item list,
 * filter and progress state that a view binds to, while subclasses supply the searchable
 * attributes, the selected item and the reload of the item list. Choosing a level through
 * SelectedLevel marks that tree node selected, calls the subclass's RefreshDbItemList, announces
 * the change and re-evaluates whether LinkCommand and NewCommand can run. Setting ProgressText
 * drives InProgress and pumps pending UI events so the text appears during long work.
 */
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Excel;
using Torvoza.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Xaml;
using WpfUtil = Torvoza.Wpf.WpfUtil;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.ViewModel
{
    public abstract class LinkViewModelBase : ViewModelBase
    {
        public abstract List<DbAttributeDefinition> SearcheableAttributes { get; }
        public abstract string AttributeConfigurationName { get; }

        /// <summary>
        /// Called by the SelectedLevel setter after the new level is stored and before the change
        /// is announced, so implementations can read SelectedLevel to decide which items to load.
        /// </summary>
        protected abstract void RefreshDbItemList();

        #region Textfor Header
        public string DialogTitle { get; protected set; }
        #endregion Textfor Header


        #region Command zum Verlinken
        public DelegateCommand LinkCommand { get; protected set; }
        #endregion Command zum Verlinken




        #region Command zum Lösen des Links
        public DelegateCommand UnlinkCommand { get; protected set; }
        #endregion Command zum Lösen des Verweises

        #region Command zum Konfigurieren der Attribute
        public DelegateCommand SelectAttributeConfigurationCommand { get; protected set; }
        #endregion Command zum Konfigurieren der Attribute

        #region Command zum Neuanlegen
        public DelegateCommand NewCommand { get; protected set; }
        #endregion Command zum Neuanlegen

        #region ViewModelSchließen-Command
        public DelegateCommand ViewModelCloseCommand { get; protected set; }
        #endregion ViewModelSchließen-Command

        #region Schließen-Command
        public DelegateCommand WindowCloseCommand { get; protected set; }
        #endregion Schließen-Command


        #region verlinktes DBItem
        public string CurrentLinkInformation { get; protected set; }
        #endregion verlinktes DBItem


        #region List der Levels im TreeView
        public IList<TreeViewItemViewModel> Levels { get; protected set; }
        #endregion List der Levels im TreeView

        #region SelectedLevel
        private TreeViewItemViewModel selectedLevel;

        public TreeViewItemViewModel SelectedLevel
        {
            get { return this.selectedLevel; }
            set
            {
                // Assigning the level that is already selected does nothing, so there is no reload
                // and no notification; assigning null still triggers a reload and the
                // notifications.
                if (this.selectedLevel != value)
                {
                    this.selectedLevel = value;
                    if (null != this.selectedLevel)
                    {
                        // Pushes the selection into the tree node, so the tree also shows it when
                        // the level is set from code rather than by a click.
                        this.selectedLevel.IsSelected = true;
                    }
                    // Reloads before raising the change, so bindings and command states that react
                    // to SelectedLevel already see the new level's items.
                    this.RefreshDbItemList();
                    this.OnPropertyChanged("SelectedLevel");
                    // The null checks let the setter run before the commands have been assigned,
                    // which happens outside this class.
                    if (null != this.LinkCommand) this.LinkCommand.RaiseCanExecuteChanged();
                    if (null != this.NewCommand) this.NewCommand.RaiseCanExecuteChanged();

                }
            }
        }
        #endregion SelectedLevel




        #region Filter für die Dbitems
        /// <summary>
        /// Plain auto property: changing it raises no notification, so the view only picks it up
        /// when it reads it again.
        /// </summary>
        public DbAttributeDefinition SelectedDbItemsFilterAttribute { get; set; }
        private string dbItemsFilter;

        public string DbItemsFilter
        {
            get { return this.dbItemsFilter; }
            // Raises the change on every assignment, even for an unchanged value; it only stores
            // the text and does no filtering itself.
            set { this.dbItemsFilter = value; this.OnPropertyChanged("DbItemsFilter"); }
        }
        #endregion Filter für die Dbitems



        #region InProgress
        /// <summary>
        /// Muss gesetzt werden, wenn langwierige Aktionen im MainView durchgeführt werden müssen.
        /// </summary>
        public bool InProgress { get; private set; }
        #endregion InProgress


        #region ProgressText
        private string progressText;
        /// <summary>
        /// Wird der Wert von Progress verändert, wird auch die Eigenschaft InProgress verändert. Wird der Text gesetzt,
        /// dann ist InProgress = true. Wird der Text auf Empty gesetzt, dann wird auch InProgress = false.
        /// </summary>
        public string ProgressText
        {
            get
            {
                return this.progressText;
            }
            set
            {
                this.progressText = value;
                // For example, "Loading" gives InProgress = true, while null or an empty string
                // gives false; InProgress has a private setter, so it changes only here.
                this.InProgress = !string.IsNullOrEmpty(this.progressText);
                this.OnPropertyChanged("ProgressText");
                this.OnPropertyChanged("InProgress");
                // Processes pending UI events, so the new text is drawn even when the caller keeps
                // the UI thread busy with the long-running action.
                WpfUtil.DoEvents();
            }
        }
        #endregion ProgressText

        #region UpdateGaltenixData
        /// <summary>
        /// Plain flag without change notification.
        /// </summary>
        public bool UpdateGaltenixData { get; set; }
        #endregion UpdateGaltenixData

        #region UserHasGaltenixWriteAccess
        public bool UserHasGaltenixWriteAccess { get; protected set; }
        #endregion UserHasGaltenixWriteAccess

        /// <summary>
        /// Subclasses decide whether the dialog should write back; UserHasGaltenixWriteAccess says
        /// whether the user may.
        /// </summary>
        public abstract bool IsWriteToGaltenixExpected { get; }

        #region Command zum Aktualisieren der DbItemlist
        /// <summary>
        /// Command zum Aktualisieren der Dbitem-Liste.
        /// </summary>
        public DelegateCommand RefreshDbItemsCommand { get; set; }
        #endregion Command zum Aktualisieren der DbItemlist

        #region Listen für die angezeigten DbItems auf dem Dialog
        public IList<IDbItem> DbItemsOnSelectedLevel { get; protected set; }
        #endregion Listen für die angezeigten DbItems auf dem Dialog

        #region DbItemsListColumns

        public GridListViewColumnDefinitionsManager DbItemsListColumns{get;protected set;}

        public IGridListViewSaver GridListViewSaver { get; protected set; }

        #endregion DbItemsListColumns


        #region Command zum Aufbauen der Liste der angezeigten DbItems
        /// <summary>
        /// Command zum Aufbauen der Liste der angezeigten DbItems.
        /// </summary>
        public DelegateCommand BuildDbItemsOnSelectedLevelCommand { get; set; }
        #endregion Command zum Aufbauen der Liste der angezeigten DbItems


        /// <summary>
        /// Abstract, so each subclass decides where the selected item is stored and whether
        /// changing it notifies the view.
        /// </summary>
        public abstract IDbItem SelectedDbItem { get; set; }
    }
}
