/*
 * Row view model for a single external Revit instance that has no Galtenix counterpart, so its
 * Galtenix label is always the "not linked" text. The model label and instance id come from the
 * wrapped RevitExternalInstanceWrapper. The owner assigns the button callbacks and the two enable
 * flags, and from these the context menu is rebuilt each time it is read. Setting either flag
 * raises a ContextMenuItems change so bound menus refresh. Delete hands the wrapped instance to
 * the base class's DeleteExternalItem.
 */
using System;
using System.Collections.Generic;
using Frontend.Controls.WPF.ContextMenu;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Infrastructure.Syntax;
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public class OccurrenceRowModelInstanceViewModel : OccurrenceRowViewModel
    {
        #region fields
        private bool isLinkEnabled;
        private bool isAddToGaltenixEnabled;
        #endregion

        #region constructor
        public OccurrenceRowModelInstanceViewModel(RevitExternalInstanceWrapper dataModel)
        {
            DataModel = dataModel; 
        }
        #endregion

        #region properties

        /// <summary>
        /// The callbacks are write-only from outside. A callback left null removes its menu entry,
        /// whatever the enable flags say.
        /// </summary>
        public Action<OccurrenceRowModelInstanceViewModel> OnLinkButtonPressed
        {
            private get;
            set;
        }

        public Action<OccurrenceRowModelInstanceViewModel> OnDeleteButtonPressed
        {
            private get;
            set;
        }

        public Action<OccurrenceRowModelInstanceViewModel> OnAddToGaltenixButtonPressed
        {
            private get;
            set;
        }

        public bool IsLinkEnabled
        {
            get
            {
                return isLinkEnabled;
            }
            set
            {
                isLinkEnabled = value;
                // The menu contents depend on this flag, so the notice is raised for
                // ContextMenuItems.
                OnPropertyChanged("ContextMenuItems");
            }
        }

        public bool IsAddToGaltenixEnabled
        {
            get
            {
                return isAddToGaltenixEnabled;
            }
            set
            {
                isAddToGaltenixEnabled = value;
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// This is an iterator, so it is re-evaluated on every enumeration. Entries appear in the
        /// fixed order Link, Show in model, Delete, Add to Galtenix. For example, IsLinkEnabled
        /// true with OnLinkButtonPressed null yields no Link entry.
        /// </summary>
        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (IsLinkEnabled && OnLinkButtonPressed != null)
                {
                    // The lambda reads the callback property when the command runs, not when the
                    // menu is built.
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_LINK"), new DelegateCommand(o => OnLinkButtonPressed(this)));
                }

                // The show-in-model entry appears only when selecting a row does not already show
                // its instances in the model. It passes a one-element array holding this row's
                // UniqueId.
                if (OnInstancesToBeSelected != null && !ShowInstancesInModelOnSelection)
                {
                    yield return new ContextMenuItemViewModel(
                        Language.GetLang("LANG_SHOW_IN_MODEL"),
                        new RevitDelegateCommand(o => OnInstancesToBeSelected(new[] { DataModel.UniqueId })));
                }

                if (OnDeleteButtonPressed != null)
                {
                    yield return new ContextMenuItemViewModel(
                        Language.GetLang("LANG_IFC_DELETE"),
                        new RevitDelegateCommand(o => OnDeleteButtonPressed(this)));
                }

                if (IsAddToGaltenixEnabled && OnAddToGaltenixButtonPressed != null)
                {
                    yield return new ContextMenuItemViewModel(
                        Language.GetLang("LANG_ADD_TO_GALTENIX"),
                        new RevitDelegateCommand(o => OnAddToGaltenixButtonPressed(this)));
                }
            }
        }

        public override string GaltenixLabel
        {
            get
            {
                return Language.GetLang("LANG_NOT_LINKED");
            }
        }

        public override string ModelLabel
        {
            get
            {
                return DataModel.Label;
            }
        }
        
        /// <summary>
        /// This is the same UniqueId the show-in-model command passes on.
        /// </summary>
        public string ExternalInstanceId
        {
            get { return DataModel.UniqueId; }
        }
        #endregion

        #region protected properties

        protected RevitExternalInstanceWrapper DataModel
        {
            get;
            set;
        }

        /// <summary>
        /// A row of this kind holds exactly one instance, the wrapped DataModel.
        /// </summary>
        protected override IEnumerable<RevitExternalInstanceWrapper> InstancesInRow
        {
            get
            {
                yield return DataModel;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns the base class's result unchanged.
        /// </summary>
        public bool Delete(IRevitCommandData data)
        {
            return DeleteExternalItem(data, DataModel);
        }

        #endregion
    }
}
