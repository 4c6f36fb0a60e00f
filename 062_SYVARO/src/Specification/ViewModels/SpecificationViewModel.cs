/*
 * Base for the pane's specification models. It holds the binder, field-data managers, view filter,
 * item list and flag numbers the pane binds to, and declares Load, Save, AskToSave, IsReadOnly and
 * Label for subclasses. The article and product subclasses fill FieldDataManagers, ViewFilter and
 * VOItems in Load.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui;
using SYVARO.Managers;
using Frontend.WPF.ViewModel;
using System.Diagnostics.CodeAnalysis;

namespace SYVARO.Specification.ViewModels
{
    public abstract class SpecificationViewModel : ViewModelBase
    {
        protected SpecificationViewModel()
        {
            // Each instance reads the current project and user at construction. The cast requires
            // the current instance to be a Project, and FlagNumbers comes from the user's article
            // specification flags.
            Project = (Project)ProjectBase.CurrentInstance;
            FieldDataManagers = new List<FieldDataManager>();
            FilterManager = ArticleLevelInheritedPropertiesManager.Instance;
            FlagNumbers = ProjectBase.CurrentInstance.CurrentUser.ArticleSpecificationFlags;
            VOItems = new ObservableCollection<DBItem>();
        }

        public FieldDataBinder FieldDataBinder { get; set; }

        public IList<FieldDataManager> FieldDataManagers { get; protected set; }

        public ArticleLevelInheritedPropertiesManager FilterManager { get; private set; }

        public abstract bool IsReadOnly { get; }

        public IArticleViewFilter ViewFilter { get; protected set; }

        public abstract string Label { get; }

        public IList<DBItem> VOItems { get; set; }

        protected IList<string> FlagNumbers { get; private set; }

        protected Project Project { get; private set; }

        public abstract void Save();

        public abstract void Load();

        public abstract void AskToSave();
    }
}
