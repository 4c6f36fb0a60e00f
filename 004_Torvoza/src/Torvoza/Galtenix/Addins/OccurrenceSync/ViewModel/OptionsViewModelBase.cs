/*
 * Holds the shared state of a synchronization options panel. Boolean settings are read lazily from
 * registry keys and written back when they change, and three attribute configurations are created
 * lazily by the derived class. A ChangedOptions bit mask collects a bit from the setters and from
 * the responsibility dialog. Derived classes supply the registry keys, the available options, the
 * configuration commands and the initial configurations. SynchronizeNotLinked and
 * ResolveConflictsRandomly are coupled: turning the first off forces the second to false, both in
 * memory and in its registry key.
 */
using System;
using Desktop.Common.Registry;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using System.Runtime.CompilerServices;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    public abstract class OptionsViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Built on the first get of OpenResponsibilityDialogCommand and reused after that.
        /// </summary>
        private DelegateCommand openResponsibilityDialogCommand;
        private bool hideSubFFE;
        private bool hideNotToBeModeled;
        private IAttributeConfigurationExtended selectedInstanceConfig;
        private IAttributeConfigurationExtended selectedArticleConfig;
        private IAttributeConfigurationExtended selectedRoomConfig;
        /// <summary>
        /// These nullable fields are null until first read; the first get loads the value from the
        /// setting's registry key, and because null differs from any bool, a set before any get
        /// always counts as a change.
        /// </summary>
        private bool? synchronizeNotLinked;
        private bool? resolveConflictsRandomly;
        private bool? linkMatchedInstances;

        /// <summary>
        /// Reads both hide flags eagerly through the abstract key properties, so derived overrides
        /// of those keys run here, before any derived constructor body, and must not depend on
        /// fields that body sets.
        /// </summary>
        protected OptionsViewModelBase(Action<Object> onToogleOptions, ViewModelBase ownerViewModel)
        {
            this.OwnerViewModel = ownerViewModel;
            ToggleOptionsCommand = new DelegateCommand(onToogleOptions);
            this.hideSubFFE = Registry.ReadBoolean(RegistryKeyHideSubFFE);
            this.hideNotToBeModeled = Registry.ReadBoolean(RegistryKeyHideNotToBeModeled);
            // No option counts as changed at the start; after this, the class only ORs bits in.
            this.ChangedOptions = OptionMask.None;
        }

        public abstract OptionMask AvailableOptions { get; }

        public abstract DelegateCommand SelectUniqueRoomAttributeConfigurationCommand { get; }

        public abstract DelegateCommand SelectArticleAttributeConfigurationCommand { get; }

        public abstract DelegateCommand SelectInstanceAttributeConfigurationCommand { get; }

        public abstract DelegateCommand OpenCategoryDialogCommand { get; }

        public DelegateCommand OpenResponsibilityDialogCommand
        {
            get
            {
                // The command is created once, but each run builds a fresh selector on the article
                // responsibility key.
                return this.openResponsibilityDialogCommand ??
                       (this.openResponsibilityDialogCommand = new DelegateCommand(o =>
                                                                                   {
                                                                                       var selector =
                                                                                           new
                                                                                               ResponsibilitySelectorViewModel
                                                                                               (
                                                                                               this.
                                                                                                   RegistryKeyArticleResponsibility
                                                                                               );
                                                                                       // The dialog is modal with OwnerViewModel as owner,
                                                                                       // so the check below runs only after the window
                                                                                       // closes.
                                                                                       DialogServiceBase
                                                                                           .CommonDialogService
                                                                                           .ShowDialog
                                                                                           <MultipleSelectorWindow>(
                                                                                           this.OwnerViewModel,
                                                                                           selector);
                                                                                       // An unmodified selector leaves ChangedOptions as it
                                                                                       // was; only a modification adds the
                                                                                       // ArticleResponsibilities bit.
                                                                                       if (selector.IsModified)
                                                                                       {
                                                                                           this
                                                                                               .ChangedOptions
                                                                                               |=
                                                                                               OptionMask.
                                                                                                   ArticleResponsibilities;
                                                                                       }
                                                                                   }));
            }
        }

        public DelegateCommand ToggleOptionsCommand { get; private set; }

        public OptionMask ChangedOptions { get; set; }

        public bool SynchronizeNotLinked
        {
            get
            {
                // A missing registry value reads as true, so syncing items that are not linked is
                // on by default.
                if (!this.synchronizeNotLinked.HasValue)
                {
                    this.synchronizeNotLinked =
                        Registry.ReadBooleanDefaultTrue(this.RegKeySynchronizeNotLinked);
                }

                return (bool) this.synchronizeNotLinked;
            }
            set
            {
                if (this.synchronizeNotLinked != value)
                {
                    this.ChangedOptions |= OptionMask.SyncNotLinked;
                    Registry.WriteBoolean(this.RegKeySynchronizeNotLinked, value);
                    // The field must be updated before the next line, because the
                    // ResolveConflictsRandomly getter checks SynchronizeNotLinked; with the old
                    // false value still in place, turning sync on would clear random resolution.
                    this.synchronizeNotLinked = value;
                    // Example: random resolution is stored true and sync is set to false, so false
                    // && … gives false; that differs from the cached true, so false is written to
                    // its key and SyncRandomly is marked too. Setting sync to true assigns back
                    // the value just read, so nothing changes.
                    this.ResolveConflictsRandomly = value && this.ResolveConflictsRandomly;
                    OnPropertyChanged("SynchronizeNotLinked");
                }
            }
        }

        public bool ResolveConflictsRandomly
        {
            get
            {
                // While not-linked syncing is off, this returns false without reading its registry
                // key or touching the cached field.
                if (this.SynchronizeNotLinked)
                {
                    if (!this.resolveConflictsRandomly.HasValue)
                    {
                        // Here a missing value reads as false, unlike the two default-true
                        // settings.
                        this.resolveConflictsRandomly =
                            Registry.ReadBoolean(this.RegKeyRandomMatching);
                    }

                    return (bool) this.resolveConflictsRandomly;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // The comparison uses the cached field rather than the getter, so a change is
                // detected even while SynchronizeNotLinked masks the value.
                if (this.resolveConflictsRandomly != value)
                {
                    this.ChangedOptions |= OptionMask.SyncRandomly;
                    Registry.WriteBoolean(this.RegKeyRandomMatching, value);
                    this.resolveConflictsRandomly = value;
                    OnPropertyChanged("ResolveConflictsRandomly");
                }
            }
        }

        public bool LinkMatchedInstances
        {
            get
            {
                // Null means not read yet; the stored value is loaded from the registry on first get,
                // and a missing value counts as true, as for SynchronizeNotLinked.
                if (!this.linkMatchedInstances.HasValue)
                {
                    this.linkMatchedInstances = Registry.ReadBooleanDefaultTrue(this.RegKeyLinkMatched);
                }

                return (bool) this.linkMatchedInstances;
            }
            set
            {
                // This setter writes the key and raises notification, but it adds no
                // ChangedOptions bit.
                if (this.linkMatchedInstances != value)
                {
                    Registry.WriteBoolean(this.RegKeyLinkMatched, value);
                    this.linkMatchedInstances = value;
                    OnPropertyChanged("LinkMatchedInstances");
                }
            }
        }

        public IAttributeConfigurationExtended SelectedRoomConfig
        {
            // Asks the derived class for the initial configuration on first get. A null result is
            // not cached, so InitializeRoomConfig runs again on each later get until it returns an
            // object.
            get { return selectedRoomConfig ?? (selectedRoomConfig = InitializeRoomConfig()); }
            set
            {
                // Uses reference comparison. The new choice is kept only in memory, and the
                // notification is raised for RoomConfigName rather than for this property.
                if (selectedRoomConfig != value)
                {
                    this.ChangedOptions |= OptionMask.RoomConfig;
                    selectedRoomConfig = value;
                    OnPropertyChanged("RoomConfigName");
                }
            }
        }

        public IAttributeConfigurationExtended SelectedArticleConfig
        {
            // Follows the same lazy pattern as SelectedRoomConfig, with a null result from
            // InitializeArticleConfig retried on the next get.
            get { return this.selectedArticleConfig ?? (this.selectedArticleConfig = this.InitializeArticleConfig()); }
            set
            {
                if (this.selectedArticleConfig != value)
                {
                    this.ChangedOptions |= OptionMask.ArticleConfig;
                    selectedArticleConfig = value;
                    OnPropertyChanged("ArticleConfigName");
                }
            }
        }

        public IAttributeConfigurationExtended SelectedInstanceConfig
        {
            // Follows the same lazy pattern, with a null result from InitializeInstanceConfig
            // retried on the next get.
            get { return this.selectedInstanceConfig ?? (this.selectedInstanceConfig = this.InitializeInstanceConfig()); }
            set
            {
                if (this.selectedInstanceConfig != value)
                {
                    this.ChangedOptions |= OptionMask.InstanceConfig;
                    selectedInstanceConfig = value;
                    OnPropertyChanged("InstanceConfigName");
                }
            }
        }

        public string RoomConfigName
        {
            get
            {
                // Reading the name may run the lazy initializer, and an absent configuration shows
                // as an empty string.
                if (this.SelectedRoomConfig == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.SelectedRoomConfig.Name;
                }
            }
        }

        public string ArticleConfigName
        {
            get
            {
                if (this.SelectedArticleConfig == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.SelectedArticleConfig.Name;
                }
            }
        }

        public string InstanceConfigName
        {
            get
            {
                if (this.SelectedInstanceConfig == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.SelectedInstanceConfig.Name;
                }
            }
        }

        public bool HideSubFFE
        {
            get
            {
                return hideSubFFE;
            }
            set
            {
                // The bit is set and the key written on every assignment, even when the value is
                // unchanged, and no property change is raised.
                this.ChangedOptions |= OptionMask.HideSubFFE;
                this.hideSubFFE = value;
                Registry.WriteBoolean(this.RegistryKeyHideSubFFE, value);
            }
        }

        public bool HideNotToBeModeled
        {
            get
            {
                return hideNotToBeModeled;
            }
            set
            {
                // Behaves as HideSubFFE does: it marks the bit and writes the key on every set,
                // with no notification.
                this.ChangedOptions |= OptionMask.HideNotToBeModeled;
                this.hideNotToBeModeled = value;
                Registry.WriteBoolean(this.RegistryKeyHideNotToBeModeled, value);
            }
        }

        /// <summary>
        /// This is an in-memory flag only: it is not persisted, not tracked in ChangedOptions and
        /// raises no change notification.
        /// </summary>
        public bool LookForFamiliesInLinkedModels { get; set; }

        public string[] ArticleResponsibilities
        {
            // Read from the registry on every get with no caching, so it always reflects the key's
            // current contents.
            get { return Registry.ReadStringArray(this.RegistryKeyArticleResponsibility); }
        }

        public virtual DelegateCommand SelectStandardRoomAttributeConfigurationCommand
        {
            // A default for derived classes that have no standard room configuration: each get
            // returns a new command that does nothing.
            get { return new DelegateCommand(o => { }); }
        }

        public virtual string StandardRoomConfigName
        {
            get { return string.Empty; }
        }

        protected ViewModelBase OwnerViewModel { get; private set; }

        /// <summary>
        /// Key properties are read on demand by the getters and setters; the two hide keys are also
        /// read in the constructor.
        /// </summary>
        protected abstract Registry.IKey RegistryKeyHideSubFFE { get; }

        protected abstract Registry.IKey RegistryKeyHideNotToBeModeled { get; }

        protected abstract Registry.IKey RegistryKeyArticleResponsibility { get; }

        protected abstract Registry.IKey RegKeySynchronizeNotLinked { get; }

        protected abstract Registry.IKey RegKeyRandomMatching { get; }
        protected abstract Registry.IKey RegKeyLinkMatched { get; }

        protected abstract IAttributeConfigurationExtended InitializeRoomConfig();

        protected abstract IAttributeConfigurationExtended InitializeArticleConfig();

        protected abstract IAttributeConfigurationExtended InitializeInstanceConfig();
    }
}
