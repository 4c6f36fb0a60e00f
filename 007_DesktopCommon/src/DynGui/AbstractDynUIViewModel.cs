using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Domain.DynGui;
using Infrastructure.DynGUI;
using IViewFilter = Domain.IViewFilter;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// Base of the dynamic form screens (tabbed or flat): holds the window definition, the flag
    /// view models drawn so far, the enabled state and the style overrides, and raises the flag
    /// selection and help text events the controls and the field data binder listen to.
    /// </summary>
    public abstract class AbstractDynUIViewModel
    {
        private readonly Dictionary<string, Style> styleOverrides = new Dictionary<string, Style>(StringComparer.Ordinal);
        private Control contentElement;

        protected AbstractDynUIViewModel(IDynGui definition, bool multiEditMode)
        {
            Definition = definition;
            MultiEditMode = multiEditMode;
            FlagViewModels = new List<FlagViewModel>();
        }

        /// <summary>
        /// Raised when a flag is shown (drawn the first time or selected again).
        /// </summary>
        public event FlagSelectedEventHandler FlagSelected;

        /// <summary>
        /// Raised with the help text of the element that got the focus.
        /// </summary>
        public event Action<string> ShowElementHelpText;

        public IDynGui Definition { get; }

        public bool MultiEditMode { get; }

        /// <summary>
        /// The flags drawn so far; a flag is drawn when it is first shown.
        /// </summary>
        public List<FlagViewModel> FlagViewModels { get; }

        public bool IsDisabled { get; private set; }

        /// <summary>
        /// The control the screen is drawn into. The registered style overrides go into its
        /// resources, so the elements drawn below it find them by key.
        /// </summary>
        public Control ContentElement
        {
            get { return contentElement; }
            protected set
            {
                contentElement = value;
                foreach (var styleOverride in styleOverrides)
                {
                    contentElement.Resources[styleOverride.Key] = styleOverride.Value;
                }
            }
        }

        public abstract void Draw(Control control, int insertTabsAtIndex = -1);

        public abstract void ApplyViewFilter(IViewFilter viewFilter);

        public abstract void ClearViewFilter();

        public abstract void MarkFlag(IFlagDefinition flag, MarkType markType);

        /// <summary>
        /// Registers a style that replaces the one of the same key (e.g. "Flag", "GroupGrid",
        /// "ElementLabel") for this screen; call it before Draw.
        /// </summary>
        public void RegisterStyleOverride(string key, Style style)
        {
            styleOverrides[key] = style;
        }

        public virtual void Disable()
        {
            IsDisabled = true;
        }

        public virtual void Enable()
        {
            IsDisabled = false;
        }

        protected void OnFlagSelected(FlagSelectedEventArgs args)
        {
            FlagSelected?.Invoke(this, args);
        }

        /// <summary>
        /// Shows the help text of an element (else of its group) while the focus is in it.
        /// </summary>
        protected void ApplyShowHelpTextEvent(AbstractFlagViewModel flag)
        {
            foreach (var group in flag.Groups)
            {
                var groupHelpText = (group.Definition as GroupCache)?.HelpText;
                foreach (var element in group.Elements)
                {
                    var elementHelpText = (element.Definition as GroupElementCache)?.HelpText;
                    var helpText = string.IsNullOrEmpty(elementHelpText) ? groupHelpText : elementHelpText;
                    foreach (var rowElement in element.RowElements)
                    {
                        rowElement.GotFocus += (sender, args) => ShowElementHelpText?.Invoke(helpText);
                    }
                }
            }
        }

        /// <summary>
        /// Binds the elements that bind their control to their value (e.g. the rich text fields).
        /// </summary>
        protected void BindUi(AbstractFlagViewModel flag)
        {
            flag.GuiElements.Where(e => e != null).ToList().ForEach(e => e.Bind());
        }
    }
}
