/*
 * Backs a window that asks whether to generate views for all instances. The upload command passes
 * the DoForAllInstances flag to the registered callback and then closes the window.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using System;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    public class GenerateInstanceViewsViewModel : ViewModelBase<GenerateInstanceViewsWindow>
    {
        public GenerateInstanceViewsViewModel()
            : base(new GenerateInstanceViewsWindow())
        {
            // Lets the base class's close request close the window.
            RequestCloseAction += new Action(View.Close);
        }

        /// <summary>
        /// Must be set before UploadViews executes, since the command calls it directly.
        /// </summary>
        public Action<Options> OnButtonPressed { private get; set; }

        public bool DoForAllInstances { get; set; }

        public class Options
        {
            public bool DoForAllInstances { get; set; }
        }

        public DelegateCommand UploadViews
        {
            get
            {
                return new DelegateCommand(o =>
                {
                    OnButtonPressed(new Options() { DoForAllInstances = this.DoForAllInstances });
                    Close();
                });
            }
        }
    }
}
