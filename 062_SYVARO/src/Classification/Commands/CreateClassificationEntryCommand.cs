/*
 * Creates a new classification entry under the selected entry or classification type, lets the
 * user fill in its code and name in a property dialog, and saves it. The command is enabled when
 * either an entry or a type is selected. Execute takes the first selected entry as parent and, if
 * the entry has no type yet, the first selected type, returning quietly when neither yields one.
 * ValidateRules and DialogProperties are handed to the dialog as delegates; after the user
 * confirms, the entry is saved through the scope's Add operation and then focused and selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using SYVARO.Classification.ViewModels;
using SYVARO.PropertyPane.Provider.DbParametricItem;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;

namespace SYVARO.Classification.Commands
{
    public class CreateClassificationEntryCommand : MidafenCommand
    {
        private readonly string title;

        public CreateClassificationEntryCommand(Mediator scope, string title = null)
            : base(scope)
        {
            // Without an explicit title, the localized LANG_NEW text is used.
            this.title = title ?? Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW");
        }

        public override string Title
        {
            get { return title; }
        }

        public override bool CanExecute(object parameter)
        {
            // Enabling on a selected type alone allows creating an entry with no parent; Execute
            // still returns without effect if no type can be found.
            return Scope.For<Domain.ClassificationEntry>().Selection.Get().Any() || Scope.For<Domain.ClassificationType>().Selection.Get().Any();
        }

        public override void Execute(object parameter)
        {
            // With only a type selected, FirstOrDefault yields null, so the new entry has no
            // parent.
            var entry = new Domain.ClassificationEntry
            {
                Parent = Scope.For<Domain.ClassificationEntry>().Selection.Get().FirstOrDefault()
            };

            if (entry.ClassificationType == null)
            {
                entry.ClassificationType = Scope.For<Domain.ClassificationType>().Selection.Get().FirstOrDefault();
                if (entry.ClassificationType == null)
                {
                    // The dialog title needs the type's name, so an entry without a type is
                    // dropped before any dialog is shown.
                    return;
                }
            }

            var dialog = new PropertyDialog();
            // The dialog's data context is cast to the view model that receives the data provider
            // and validator below.
            var dataContext = (PropertyDialogViewModel)dialog.DataContext;
            IPropertyDialogDataProvider dataProvider = new SimpleDialogDataProvider<Domain.ClassificationEntry>(
                entry,
                new ClassificationEntryDisplayablePropertiesProvider(entry),
                DialogProperties,
                new SqlExecuter())
            {
                Title = string.Format("{0} {1}", Language.GetLang("LANG_NEW"), entry.ClassificationType.Name)
            };

            dataContext.Load(dataProvider, new PropertyValidator<Domain.ClassificationEntry>(ValidateRules));

            // A cancelled dialog leaves the new entry unsaved and unselected.
            if (!new WpfUtilWrapper(Scope.Views.DialogOwner).ShowDialog(dialog, dataContext))
            {
                return;
            }

            // The scope's Add operation runs the save delegate for the entry; focus and selection
            // are only moved to the new entry when it reports success, with the pane focused
            // before the entry is selected.
            if (Scope.For<Domain.ClassificationEntry>().Add.Execute(new[] {entry}, a => new DbItemPersister<Domain.ClassificationEntry>(null).Save(a)))
            {
                Scope.Focus.Set<ClassificationEntryViewModel, Domain.ClassificationEntry>();
                Scope.For<Domain.ClassificationEntry>().Selection.Set(entry);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // The admin check runs against the current user cast to the permission interface.
            return new List<IStaticPermissionCheck> { new HasAdminRole((Domain.IUserPermission)ProjectBase.CurrentInstance.CurrentUser) };
        }

        /// <summary>
        /// Each rule maps a dialog property to a predicate; Code and Name fail when their value is
        /// null or an empty string.
        /// </summary>
        private Dictionary<Infrastructure.Property.Model.IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(ItemPropertyMapper<Domain.ClassificationEntry> mapper)
        {
            return new Dictionary<Infrastructure.Property.Model.IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
            {
                { mapper.GetProperty(x => x.Code), model => !string.IsNullOrEmpty((string)model.Value) },
                { mapper.GetProperty(x => x.Name), model => !string.IsNullOrEmpty((string)model.Value) }
            };
        }

        /// <summary>
        /// The dialog shows exactly the two validated fields, Code and Name, in that order.
        /// </summary>
        private IDisplayablePropertiesGroupCollection DialogProperties(ItemPropertyMapper<Domain.ClassificationEntry> mapper)
        {
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(new[]
            {
                mapper.GetProperty(x => x.Code),
                mapper.GetProperty(x => x.Name)
            });
        }
    }
}
