/*
 * Fluent helpers adjust how an attribute definition is displayed. Each helper resolves its input
 * to a DisplayableAttributeDefinitionProxy through AsProxy, sets display properties on it and
 * returns it for chaining. AsProxy hands back an existing proxy unchanged, so one chain keeps
 * changing one object. A plain AttributeDefinition is wrapped in a new proxy on every call that
 * starts from it. Callers must therefore keep the returned value: calling two setters separately
 * on the same AttributeDefinition produces two separate proxies.
 */
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.Property.Model
{
    public static class DisplayableAttributeDefinitionExtensions
    {
        public static IDisplayableAttributeDefinition AsMultiline(this IDisplayableAttributeDefinition def)
        {
            return AsControlType(def, ControlType.MultiLineText);
        }

        public static IDisplayableAttributeDefinition AsColor(this IDisplayableAttributeDefinition def)
        {
            return AsControlType(def, ControlType.Color);
        }

        public static IDisplayableAttributeDefinition AsText(this IDisplayableAttributeDefinition def)
        {
            return AsControlType(def, ControlType.Text);
        }

        /// <summary>
        /// Shared by AsMultiline, AsColor and AsText; it replaces whatever control type the proxy
        /// had before.
        /// </summary>
        public static IDisplayableAttributeDefinition AsControlType(this IDisplayableAttributeDefinition def,
            ControlType controlType)
        {
            var define = def.AsProxy();
            define.ControlType = controlType;
            return define;
        }

        /// <summary>
        /// Sets a fixed combo box and stores the choices, converted by AsList, as its value list;
        /// AsComboBoxEditable differs only in using the editable control type.
        /// </summary>
        public static IDisplayableAttributeDefinition AsComboBox(this IDisplayableAttributeDefinition def,
    System.Collections.Generic.IEnumerable<object> choices)
        {
            var define = def.AsProxy();
            define.ControlType = ControlType.ComboBox;
            define.ValueChoices = choices.AsList();
            return define;
        }

        public static IDisplayableAttributeDefinition AsComboBoxEditable(this IDisplayableAttributeDefinition def,
            System.Collections.Generic.IEnumerable<object> choices)
        {
            var define = def.AsProxy();
            define.ControlType = ControlType.ComboBoxEditable;
            define.ValueChoices = choices.AsList();
            return define;
        }

        /// <summary>
        /// Resolves a definition to a proxy. An existing proxy is returned as the same instance, an
        /// AttributeDefinition gets a new proxy wrapped around it, and null is handled by
        /// ThrowIfNull before the switch.
        /// </summary>
        public static DisplayableAttributeDefinitionProxy AsProxy(this IDisplayableAttributeDefinition def)
        {
            def.ThrowIfNull("def");
            switch (def)
            {
                case DisplayableAttributeDefinitionProxy _:
                    return def as DisplayableAttributeDefinitionProxy;
                case AttributeDefinition _:
                    return new DisplayableAttributeDefinitionProxy(def as AttributeDefinition);
            }
            // Any other IDisplayableAttributeDefinition implementation cannot be wrapped, so this
            // throws InvalidOperationException naming the definition's Id and its runtime type.
            throw new System.InvalidOperationException(string.Format("{0} is neither {1} nor {2} but a '{3}",
                def.Id, nameof(DisplayableAttributeDefinitionProxy), nameof(AttributeDefinition), def.GetType()));
        }

        /// <summary>
        /// Lets a caller set several properties in one step. The action runs once on the resolved
        /// proxy, and a null action throws NullReferenceException when it is invoked.
        /// </summary>
        public static DisplayableAttributeDefinitionProxy AsProxy(this IDisplayableAttributeDefinition def,
            System.Action<DisplayableAttributeDefinitionProxy> propertyOverrides)
        {
            var proxy = def.AsProxy();
            propertyOverrides(proxy);
            return proxy;
        }

        /// <summary>
        /// The Set helpers return the proxy type rather than the interface, so their result can go
        /// straight to code that needs a DisplayableAttributeDefinitionProxy.
        /// </summary>
        public static DisplayableAttributeDefinitionProxy SetWidth(this IDisplayableAttributeDefinition def, int newWidth)
        {
            var define = def.AsProxy();
            define.Width = newWidth;
            return define;
        }

        public static DisplayableAttributeDefinitionProxy SetHeight(this IDisplayableAttributeDefinition def,
            int newHeight)
        {
            var define = def.AsProxy();
            define.Height = newHeight;
            return define;
        }

        public static DisplayableAttributeDefinitionProxy SetLabel(this IDisplayableAttributeDefinition def,
            string newLabel)
        {
            var define = def.AsProxy();
            define.Label = newLabel;
            return define;
        }

        /// <summary>
        /// Sets the label to string.Empty, not null.
        /// </summary>
        public static DisplayableAttributeDefinitionProxy SetEmptyLabel(this IDisplayableAttributeDefinition def)
        {
            var define = def.AsProxy();
            define.Label = string.Empty;
            return define;
        }

        /// <summary>
        /// Stores the text returned by Languages.Language.GetLang for the given constant, not the
        /// constant itself; SetHelpTextConstant does the same for help text.
        /// </summary>
        public static DisplayableAttributeDefinitionProxy SetLabelConstant(this IDisplayableAttributeDefinition def,
            string newLabelConstant)
        {
            var define = def.AsProxy();
            define.Label = Languages.Language.GetLang(newLabelConstant);
            return define;
        }

        public static DisplayableAttributeDefinitionProxy SetHelpText(this IDisplayableAttributeDefinition def,
            string newHelpText)
        {
            var define = def.AsProxy();
            define.HelpText = newHelpText;
            return define;
        }

        public static DisplayableAttributeDefinitionProxy SetHelpTextConstant(this IDisplayableAttributeDefinition def,
            string newHelpTextConstant)
        {
            var define = def.AsProxy();
            define.HelpText = Languages.Language.GetLang(newHelpTextConstant);
            return define;
        }

        /// <summary>
        /// Stores the given id string as-is on the proxy's EnabledDisabledById; nothing here checks
        /// that the id exists.
        /// </summary>
        public static DisplayableAttributeDefinitionProxy SetEnabledDisabledById(
            this IDisplayableAttributeDefinition def, string newEnabledDisabledById)
        {
            var define = def.AsProxy();
            define.EnabledDisabledById = newEnabledDisabledById;
            return define;
        }

        public static DisplayableAttributeDefinitionProxy SetReadOnly(this IDisplayableAttributeDefinition def,
            bool newReadOnly)
        {
            var define = def.AsProxy();
            define.IsReadOnly = newReadOnly;
            return define;
        }
    }
}
