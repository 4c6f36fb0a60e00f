/*
 * Wraps one IFC class name as a bindable value that raises a change notification when the name is
 * replaced.
 */
using Frontend.WPF.ViewModel;

namespace Integration.IFCImport.Systems.ViewModel
{
	public class IfcImportClassViewModel : ViewModelBase
	{
		private string selectedIfcClassName;

		public IfcImportClassViewModel(string selectedIfcClassName)
		{
			this.selectedIfcClassName = selectedIfcClassName;
		}

		public string SelectedIfcClassName
		{
			get => selectedIfcClassName;
			set
			{
				if (Equals(selectedIfcClassName, value)) return;
				selectedIfcClassName = value;
				Notify(nameof(SelectedIfcClassName));
			}
		}

		/// <summary>
		/// Returns the bare name, which string.Join in the component view model relies on.
		/// </summary>
		public override string ToString()
		{
			return selectedIfcClassName;
		}
	}
}
