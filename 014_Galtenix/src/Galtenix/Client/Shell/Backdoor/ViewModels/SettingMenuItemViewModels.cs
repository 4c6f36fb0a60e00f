using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Preferences;
using Integration.Office;
using Languages;

namespace Galtenix.Client.Shell.Backdoor.ViewModels
{
    /// <summary>
    /// The entries of the settings menu (SettingsMenuViewModel builds them): group, title, tool tip
    /// and static permission checks as the menu sets them; the command the entry runs.
    /// </summary>
    internal abstract class SettingMenuItemViewModelBase : ViewModelBase, ISettingsMenuItemViewModel
    {
        public string GroupTitle { get; set; }
        public string Title { get; set; }
        public string ToolTip { get; set; }
        public StaticPermissionChecks StaticPermissionChecks { get; } = new StaticPermissionChecks();
        public ICommand Command { get; protected set; }
    }

    /// <summary>
    /// An entry that runs an action (or a given command) when clicked.
    /// </summary>
    internal class ClickableSettingMenuItemViewModel : SettingMenuItemViewModelBase
    {
        public ClickableSettingMenuItemViewModel(Action<object> execute)
        {
            Command = new DelegateCommand(execute);
        }

        public ClickableSettingMenuItemViewModel(ICommand command)
        {
            Command = command;
        }
    }

    /// <summary>
    /// A check box: its state is read once; each change is written at once. The command toggles it.
    /// </summary>
    internal class CheckBoxSettingMenuItemViewModel : SettingMenuItemViewModelBase
    {
        private readonly Action<bool> write;
        private bool isChecked;

        public CheckBoxSettingMenuItemViewModel(Func<bool> read, Action<bool> write)
        {
            this.write = write;
            this.isChecked = read();
            Command = new DelegateCommand(o => IsChecked = !IsChecked);
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                write(value);
                Notify();
            }
        }
    }

    /// <summary>
    /// A number (e.g. the largest height of imported images), handed to the setter on each change.
    /// </summary>
    internal class NumericValueSettingMenuItemViewModel : SettingMenuItemViewModelBase
    {
        private readonly Action<int> write;
        private int value;

        public NumericValueSettingMenuItemViewModel(Action<int> write, int value)
        {
            this.write = write;
            this.value = value;
            Command = new DelegateCommand(o => { if (o is int i) Value = i; });
        }

        public int Value
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                write(value);
                Notify();
            }
        }
    }

    /// <summary>
    /// A choice among items: the current one is found by the read value, a new choice is written.
    /// The command takes the chosen item.
    /// </summary>
    internal abstract class ChoiceSettingMenuItemViewModel<TItem> : SettingMenuItemViewModelBase where TItem : class
    {
        private readonly Action<object> write;
        private TItem selected;

        protected ChoiceSettingMenuItemViewModel(IList<TItem> items, Func<TItem, bool> isCurrent, Action<object> write)
        {
            this.write = write;
            Items = items;
            selected = items.FirstOrDefault(isCurrent);
            Command = new DelegateCommand(o => { if (o is TItem item) Selected = item; });
        }

        public IList<TItem> Items { get; }

        public TItem Selected
        {
            get { return selected; }
            set
            {
                if (value == null || ReferenceEquals(selected, value))
                    return;
                selected = value;
                write(value);
                Notify();
            }
        }
    }

    /// <summary>
    /// The client's languages (code to culture); the current one is the stored language code.
    /// </summary>
    internal class ChooseLanguageSettingMenuItemViewModel : ChoiceSettingMenuItemViewModel<LanguageMenuItem>
    {
        public ChooseLanguageSettingMenuItemViewModel(IDictionary<string, CultureInfo> languages, Func<object> read, Action<object> write)
            : base(languages.Select(l => new LanguageMenuItem(l.Value, l.Key)).ToList(), IsCode(read()), write)
        {
        }

        private static Func<LanguageMenuItem, bool> IsCode(object code)
        {
            return item => string.Equals(item.LanguageCode, code as string, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Whether reports are sent by e-mail: not set (null, the default), yes or no.
    /// </summary>
    internal class ChooseSendReportByEmailSettingMenuItemViewModel : ChoiceSettingMenuItemViewModel<SendReportByEmailMenuItem>
    {
        public ChooseSendReportByEmailSettingMenuItemViewModel(Func<object> read, Action<object> write)
            : base(new List<SendReportByEmailMenuItem>
                {
                    new SendReportByEmailMenuItem(null, Language.GetLang("LANG_DEFAULT")),
                    new SendReportByEmailMenuItem(true, Language.GetLang("LANG_YES")),
                    new SendReportByEmailMenuItem(false, Language.GetLang("LANG_NO"))
                }, IsValue(read()), write)
        {
        }

        private static Func<SendReportByEmailMenuItem, bool> IsValue(object value)
        {
            return item => Equals(item.RegistryValue, value as bool?);
        }
    }

    /// <summary>
    /// The spreadsheet writer Excel exports use (SpreadSheetTarget): the current one is the
    /// wrapper's; a choice sets it and is stored as the SpreadSheetTarget preference, which the
    /// wrapper reads at start.
    /// </summary>
    internal class SetTargetExcelWriterSettingViewModel : SettingMenuItemViewModelBase
    {
        private readonly IUserPreferenceService userPreferenceService;
        private readonly ICurrentSpreadSheetWrapper currentSpreadSheetWrapper;

        public SetTargetExcelWriterSettingViewModel(IUserPreferenceService userPreferenceService, ICurrentSpreadSheetWrapper currentSpreadSheetWrapper)
        {
            this.userPreferenceService = userPreferenceService;
            this.currentSpreadSheetWrapper = currentSpreadSheetWrapper;
            Command = new DelegateCommand(o => { if (o is SpreadSheetTarget target) Target = target; });
        }

        public IEnumerable<SpreadSheetTarget> Targets => Enum.GetValues(typeof(SpreadSheetTarget)).Cast<SpreadSheetTarget>();

        public SpreadSheetTarget Target
        {
            get { return currentSpreadSheetWrapper.CurrentTarget; }
            set
            {
                if (currentSpreadSheetWrapper.CurrentTarget == value)
                    return;
                currentSpreadSheetWrapper.CurrentTarget = value;
                userPreferenceService.SetUserPreferenceValue("SpreadSheetTarget", value.ToString());
                Notify();
            }
        }
    }
}
