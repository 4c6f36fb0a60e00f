/*
 * Builds one LevelKeyAttributeSelectorViewModel per project function level and manages them as a
 * stack: levels up to the current top are enabled and the rest disabled, and add or remove on the
 * top level moves the top by one. It keeps each level's key attribute distinct. It first gives
 * each new level the first attribute that earlier levels do not use. It then swaps attributes when
 * the user picks one already held by another level. Settings changes in any level are forwarded
 * through OnLevelSettingsChanged.
 */
using Desktop.Common;
using Infrastructure.Extensions;
using Desktop.Rooms.ImportRooms.Model;
using Desktop.Rooms.ImportRooms.View;
using Domain;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.ImportRooms.ViewModel
{
    public class LevelsImportSettingsViewModel : ViewModelBase<LevelsImportSettingsView>
    {
        public event NotifyEventDelegate OnLevelSettingsChanged;

        private readonly IList<LevelKeyAttributeSelectorViewModel> keyAttributeSelectors;
        private readonly IList<IExternalAttributeDefinition> allRoomAttributes;

        public LevelsImportSettingsViewModel(LevelsImportSettingsView view, IList<RoomFunctionStructureName> roomLevelsInProject,
            IEnumerable<IExternalAttributeDefinition> externalRoomsAttributes)
            : base(view)
        {
            // Sorted by label, so each level's default is the alphabetically first attribute still
            // free.
            this.allRoomAttributes = externalRoomsAttributes.OrderBy(x => x.Label).AsList();
            this.keyAttributeSelectors = new List<LevelKeyAttributeSelectorViewModel>();
            foreach (RoomFunctionStructureName level in roomLevelsInProject)
            {
                // With positions running from 1 to Count, only the deepest level is marked last.
                var levelConfigurator = new LevelKeyAttributeSelectorViewModel(level, this.allRoomAttributes, level.Position == roomLevelsInProject.Count);
                levelConfigurator.OnAddButtonPressed += (int currentId) =>
                {
                    this.MoveToFunctionLevel(currentId + 1);
                };

                levelConfigurator.OnRemoveButtonPressed += (int currentId) =>
                {
                    this.MoveToFunctionLevel(currentId - 1);
                };

                levelConfigurator.OnSelectedAttributeChanged += this.SwitchSelectedAttributesIfNeeded;

                levelConfigurator.OnSettingsChanged += () => this.OnLevelSettingsChanged();

                //select a default attribute for each level's key attribute
                levelConfigurator.SelectAnotherAttribute(this.AvailableRoomAttributes.FirstOrDefault());

                // Added only after its default is chosen, so AvailableRoomAttributes excludes just
                // the earlier levels' attributes; with attributes A and B and three levels, the
                // levels get A, B and null.
                this.keyAttributeSelectors.Add(levelConfigurator);
            }

            // Start with only the first level enabled and on top.
            this.MoveToFunctionLevel(0);
        }

        /// <summary>
        /// Returns a list for each unique function level from the DB - each with its
        /// complementary setting that will help in connecting the level to a property
        /// of the imported room
        /// </summary>
        public IEnumerable<IFunctionLevelAttributeContainer> LevelImportDefinitions
        {
            get
            {
                // Disabled levels read SelectedRoomAttribute as null, so only enabled levels that
                // have an attribute are returned.
                return this.keyAttributeSelectors.Where(row => row.SelectedRoomAttribute != null);
            }
        }

        public IEnumerable<RoomLevelPropertySelectorView> KeyAttributeSelectorViews
        {
            get
            {
                return this.keyAttributeSelectors.Select(vm => vm.View);
            }
        }

        private IEnumerable<IExternalAttributeDefinition> AvailableRoomAttributes
        {
            get
            {
                //NOTE: don't return NULL attribute as this might mess up functionality
                return this.allRoomAttributes.Except(this.keyAttributeSelectors.IgnoreNulls().Select(row => row.KeyAttribute));
            }
        }

        /// <summary>
        /// With three levels, MoveToFunctionLevel(1) leaves level 0 enabled below the top, makes
        /// level 1 enabled on top, and disables level 2. The index is not range-checked; the
        /// missing add button on the last level and remove button on the first keep it within 0 to
        /// Count - 1.
        /// </summary>
        private void MoveToFunctionLevel(int nextFunctionLevelIndex)
        {
            for (int levelBelowIndex = 0; levelBelowIndex < nextFunctionLevelIndex; levelBelowIndex++)
            {
                this.keyAttributeSelectors[levelBelowIndex].IsEnabled = true;
                this.keyAttributeSelectors[levelBelowIndex].IsOnTop = false;
            }
            //current level gets to the top
            this.keyAttributeSelectors[nextFunctionLevelIndex].IsEnabled = true;
            this.keyAttributeSelectors[nextFunctionLevelIndex].IsOnTop = true;

            // the rest below are not enabled for user settings
            for (int levelAbove = nextFunctionLevelIndex + 1; levelAbove < this.keyAttributeSelectors.Count; levelAbove++)
            {
                this.keyAttributeSelectors[levelAbove].IsOnTop = false;
                this.keyAttributeSelectors[levelAbove].IsEnabled = false;
            }
        }

        private void SwitchSelectedAttributesIfNeeded(IExternalAttributeDefinition from, IExternalAttributeDefinition to)
        {
            if (to == null)
            {
                throw new ArgumentException("The attribute that identifies a room function level should never be set to NULL.");
            }

            // This runs before the changing selector stores its new value, so a match is another
            // level holding the same attribute; SingleOrDefault relies on attributes staying
            // distinct across levels.
            var conflictingSelector = keyAttributeSelectors.SingleOrDefault(fl => to.Equals(fl.KeyAttribute));
            if (conflictingSelector != null)
            {
                // The other level takes the changing level's old attribute, which swaps the two.
                // SelectAnotherAttribute raises no event, so this handler is not re-entered.
                conflictingSelector.SelectAnotherAttribute(from);
            }
        }
    }
}
