/*
 * Base view model for a synchronize-with-IFC dialog that also reports progress. Subclasses
 * implement Execute, which OkCommand runs. CanOk is true when at least one of UpdateGaltenix or
 * UpdateModel is set, and each setter raises a change for CanOk. StartProgress must be called
 * before Step so that the total is known.
 */
using System;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure;

namespace Desktop.Ifc.Dialogs
{
    public abstract class SynchronizeWithIfcViewModel : ViewModelBase<SynchronizeWithIfcView>, IProgressNotifier
    {
        private bool updateGaltenix;
        private bool updateModel;
        private int currentStep;
        private int totalSteps;

        protected abstract void Execute();

        protected SynchronizeWithIfcViewModel(SynchronizeWithIfcView view) : base(view)
        {
            OkCommand = new DelegateCommand(Execute);
        }

        public bool CanOk => UpdateGaltenix || UpdateModel;
        public string ConfigName { get; set; }
        public DelegateCommand OkCommand { get; }

        /// <summary>
        /// The setter raises no change notification; SetProgress sends it instead.
        /// </summary>
        public int Progress { get; set; }

        public bool UpdateGaltenix
        {
            get { return updateGaltenix; }
            set
            {
                updateGaltenix = value;
                Notify(nameof(CanOk));
            }
        }

        public bool UpdateModel
        {
            get { return updateModel; }
            set
            {
                updateModel = value;
                Notify(nameof(CanOk));
            }
        }

        public void StartProgress(int numberOfSteps)
        {
            totalSteps = numberOfSteps;
            currentStep = 0;
            SetProgress();
        }

        public void Step()
        {
            currentStep++;
            SetProgress();
        }

        /// <summary>
        /// Convert.ToInt32 rounds halves to even, so step 1 of 8 gives 12.5, which becomes 12. A
        /// zero total returns early, which avoids converting the NaN produced by 0/0.
        /// </summary>
        private void SetProgress()
        {
            if(totalSteps == 0)
                return;

            Progress = Convert.ToInt32(currentStep*100.0/totalSteps);
            Notify(nameof(Progress));

            WpfUtil.DoEvents();
        }
    }
}
