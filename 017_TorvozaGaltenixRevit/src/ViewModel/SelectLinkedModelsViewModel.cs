/*
 * Backs the linked-model picker. The IsIncluded flag on each LinkedModelInfo decides which models
 * are chosen, CreateRoomsCommand marks a result before closing, and CancelCommand only closes.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SelectLinkedModelsViewModel : Torvoza.MVVM.ViewModelBase
    {
        public IList<LinkedModelInfo> AllModels { get; private set; }
        public bool HasResult { get; private set; }
        public string AttributeConfigurationName { get; private set; }

        public SelectLinkedModelsViewModel(IList<LinkedModelInfo> allModels, string configurationName)
        {
            this.AllModels = allModels;
            this.AttributeConfigurationName = configurationName;

            this.CreateRoomsCommand = new DelegateCommand(this.CreateRooms);
            this.CancelCommand = new DelegateCommand(this.Cancel);
        }

        /// <summary>
        /// Null until CreateRooms has run, which lets callers tell a cancel from a confirm. After
        /// that, each read builds a new list of the models whose IsIncluded is true at that moment.
        /// </summary>
        public IList<LinkedModelInfo> SelectedModels
        {
            get
            {
                if (HasResult)
                {
                    return AllModels.Where(lm => lm.IsIncluded).ToList();
                }

                return null;
            }
        }

        #region Commands
        public DelegateCommand CreateRoomsCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        #endregion

        #region Methods
        private void CreateRooms(object param)
        {
            this.HasResult = true;
            this.Close();
        }

        private void Cancel(object param)
        {
            this.Close();
        }
        #endregion
    }
}
