using System.Windows;

namespace AddIns.Frontend.WPF.ModelEquipment
{
    /// <summary>
    /// The Revit plug-in's model equipment window (a level's or the model's FF&amp;E list).
    /// </summary>
    public partial class ModelEquipmentListView : Window
    {
        public ModelEquipmentListView()
        {
            InitializeComponent();
        }
    }
}
