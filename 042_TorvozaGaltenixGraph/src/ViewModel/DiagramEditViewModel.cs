/*
 * Dialog model for listing, creating, deleting and editing the diagrams of one owner. Name,
 * description and scale are edited as strings and copied onto the selected diagram only by Save.
 * Create and delete persist at once, adjust the owner's diagram count and, on delete, move the
 * main view off a removed diagram.
 */
using System;
using System.Collections.ObjectModel;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Frontend.Infrastructure.Commands;
using Diagram = Torvoza.Galtenix.Graph.Model.Diagram;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class DiagramEditViewModel : ViewModelBase
    {
        #region ctors

        public DiagramEditViewModel(Project p, MainViewModel mainVM, EditorContext editorContext, string ownerName, ObservableCollection<Diagram> diagrams)
        {
            project = p;
            this.mainVM = mainVM;
            this.editorContext = editorContext;

            this.DiagramOwnerName = ownerName;
            this.Diagrams = diagrams;

            // The passed collection must hold at least one diagram, or indexing it throws.
            this.SelectedDiagram = this.Diagrams[0];


            this.CloseCommand = new DelegateCommand(base.Close);
            this.DeleteCommand = new DelegateCommand(DeleteDiagram);
            this.NewCommand = new DelegateCommand(CreateDiagram);
            this.SaveCommand = new DelegateCommand(SaveDiagram);
        }

        #endregion ctors

        #region props

        public string DiagramOwnerName { get; private set; }

        public ObservableCollection<Diagram> Diagrams { get; private set; }

        public Diagram SelectedDiagram
        {
            get { return selectedDiagram; }
            set 
            { 
                // Selecting copies the diagram's values into the editable strings, so switching
                // selection discards unsaved edits.
                selectedDiagram = value;
                if (selectedDiagram == null)
                {
                    SelectedDiagramName = null;
                    SelectedDiagramDescription = null;
                    SelectedDiagramScale = null;
                }
                else
                {
                    SelectedDiagramName = selectedDiagram.Name;
                    SelectedDiagramDescription = selectedDiagram.Description;
                    SelectedDiagramScale = selectedDiagram.Scale.ToString();
                }

                OnPropertyChanged("SelectedDiagram");
                OnPropertyChanged("SelectedDiagramName");
                OnPropertyChanged("SelectedDiagramDescription");
                OnPropertyChanged("SelectedDiagramScale");
            }
        }

        public string SelectedDiagramDescription { get; set; }

        public string SelectedDiagramName { get; set; }

        public string SelectedDiagramScale { get; set; }

        #endregion props

        #region commands

        public DelegateCommand CloseCommand { get; private set; }

        public DelegateCommand DeleteCommand { get; private set; }

        public DelegateCommand NewCommand { get; private set; }

        public DelegateCommand SaveCommand { get; private set; }

        #endregion commands

        /// <summary>
        /// The new diagram is saved before the count changes and before it joins the list, then it
        /// is selected for editing.
        /// </summary>
        private void CreateDiagram(object param)
        {
            Diagram d = editorContext.CreateDiagram(project);
            d.Save();
            editorContext.ChangeDiagramCountForCurrentObject(1);
            Diagrams.Add(d);
            SelectedDiagram = d;
        }

        private void DeleteDiagram(object param)
        {
            if (SelectedDiagram == null)
                return;

            // The sole remaining diagram cannot be deleted while it is still new.
            if (Diagrams.Count == 1 && SelectedDiagram.IsNew)
                return;

            Diagram d = SelectedDiagram;

            // Remove it from the list and delete it
            SelectedDiagram = null;
            // Checked before removal, so the main view can be moved off the deleted diagram
            // afterwards.
            bool selectedDiagramDeleted = mainVM.SelectedDiagram == d;

            Diagrams.Remove(d);
            // Delete marks the diagram and Save then persists that removal.
            d.Delete();
            d.Save();
            editorContext.ChangeDiagramCountForCurrentObject(-1);

            mainVM.TreeViewVM.RootItem.ResetPropertiesOnContextChange();
            // If the deleted diagram was shown, the main view switches to its first remaining
            // diagram, provided one exists.
            if (selectedDiagramDeleted && mainVM.CurrentDiagrams.Count > 0)
                mainVM.SelectedDiagram = mainVM.CurrentDiagrams[0];
        }

        private void SaveDiagram(object param)
        {
            if (SelectedDiagram == null)
                return;

            SelectedDiagram.Name = SelectedDiagramName;
            SelectedDiagram.Description = SelectedDiagramDescription;

            int scale;
            // A blank or non-numeric scale and "0" all become 100, while "150" stays 150.
            if (Int32.TryParse(SelectedDiagramScale, out scale))
                SelectedDiagram.Scale = (scale == 0 ? 100 : scale);
            else
                SelectedDiagram.Scale = 100;

            SelectedDiagram.Save();
        }

        private Project project;

        private MainViewModel mainVM;

        private EditorContext editorContext;

        private Diagram selectedDiagram;
    }
}
