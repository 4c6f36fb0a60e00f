/*
 * Produces relation attribute definitions for an item type TItem, shown as a lazy combo box bound
 * to a command. Each public method first asks the given property mapper for the relation context,
 * either from a property lambda or, for a static value object, from an extra related mapper. It
 * then passes that context to Build or BuildWithOptions. Both construct the definition, pass label
 * and group through ToFormattableOrEmpty, and set the control type, command and display member
 * path. The options variant also stores the options function and the empty-choice flag, and the
 * builder keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;
using Infrastructure.Property.Model;

namespace Frontend.Controls.WPF.Property
{
    /// <summary>
    ///     Helper class to build attribute definitions to add to Properties via <see cref="DisplayablePropertyBuilder{TItem}"/>
    /// </summary>
    public class DisplayablePropertyBuilder<TItem> where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Overload for a property that holds a lazily loaded related item: the mapper resolves the
        /// relation from the Lazy-typed lambda. The result has no options function, so it goes
        /// through Build. Unlike the direct-property overload, TRelatedItem must have a
        /// parameterless constructor here.
        /// </summary>
        public AttributeDefinition GetCommandAttribute<TRelatedItem>(
         Expression<Func<TItem, Lazy<TRelatedItem>>> relatedPropertyLambda, IItemPropertyMapper<TItem> propertyMapper,
         string label, string group, ICommand command,
         Expression<Func<TRelatedItem, string>> displayPropertyLambda)
                where TRelatedItem : DbParametricItem, new()
        {
            IRelatedItemDefinition context = propertyMapper.GetRelatedMapper(relatedPropertyLambda).Context;
            return Build(context, label, group, command, displayPropertyLambda);
        }

        public AttributeDefinition GetCommandAttribute<TRelatedItem>(Expression<Func<TItem, TRelatedItem>> relatedPropertyLambda, IItemPropertyMapper<TItem> propertyMapper,
                                                                    string label, string group, ICommand command,
                                                                    Expression<Func<TRelatedItem, string>> displayPropertyLambda) where TRelatedItem : DbParametricItem
        {
            // For a property that holds the related item directly, the relation context is that of
            // the mapper's relation bound to the property.
            IRelatedItemDefinition context = propertyMapper.GetRelatedMapper(relatedPropertyLambda).Context;
            // The construction is the same as in the Lazy overload, and only the way the context
            // is looked up differs.
            return Build(context, label, group, command, displayPropertyLambda);
        }

        /// <summary>
        /// Builds a lazy ComboBox 'command' property for editing an object with a dropdown to change it
        /// </summary>
        /// <param name="relatedPropertyLambda">Lamda of the property to assign</param>
        /// <param name="propertyMapper">The current property mapper for the editing item</param>
        /// <param name="label">The label for the property</param>
        /// <param name="group">The property group</param>
        /// <param name="command">The command to execute when the dropdown changes</param>
        /// <param name="displayPropertyLambda">Lambda of the display property for the related property value</param>
        /// <param name="optionsFunc">Function which uses the current source to retrieve available options for the dropdown</param>
        /// <param name="includeEmptyValueOption">Whether or not to show a 'None' option in the dropdown</param>
        public AttributeDefinition GetCommandAttributeWithOptions<TRelatedItem>(Expression<Func<TItem, TRelatedItem>> relatedPropertyLambda, 
                                                                     IItemPropertyMapper<TItem> propertyMapper,
                                                                    string label, string group, ICommand command,
                                                                    Expression<Func<TRelatedItem, string>> displayPropertyLambda, Func<IEnumerable<TItem>, System.Collections.Generic.IList<TRelatedItem>> optionsFunc, bool includeEmptyValueOption) where TRelatedItem : DbParametricItem
        {
            // The context comes from the same relation lookup as the direct-property
            // GetCommandAttribute, and only the definition built from it differs.
            var context = propertyMapper.GetRelatedMapper(relatedPropertyLambda).Context;
            return BuildWithOptions(label, group, command, displayPropertyLambda, optionsFunc, includeEmptyValueOption, context);
        }

        /// <summary>
        /// For a relation that is not reached through a property lambda, the mapper's
        /// GetExtraRelatedMapper for TRelatedItem, given staticValueObject, supplies the context,
        /// which then feeds the plain Build path.
        /// </summary>
        public AttributeDefinition GetCommandAttribute<TRelatedItem>(DbParametricItem staticValueObject, IItemPropertyMapper<TItem> propertyMapper,
                                                                     string label, string group, ICommand command,
                                                                     Expression<Func<TRelatedItem, string>> displayPropertyLambda)
                where TRelatedItem : DbParametricItem, new()
        {
            IRelatedItemDefinition context = propertyMapper.GetExtraRelatedMapper<TRelatedItem>(staticValueObject).Context;
            return Build(context, label, group, command, displayPropertyLambda);
        }

        /// <summary>
        /// Options-aware counterpart of the static-value overload: the context lookup is the same,
        /// but BuildWithOptions builds the result, so the definition carries optionsFunc and the
        /// empty-choice flag.
        /// </summary>
        public AttributeDefinition GetCommandAttributeWithDropDown<TRelatedItem>(DbParametricItem staticValueObject, IItemPropertyMapper<TItem> propertyMapper, string label, string group,
                                                                     ICommand command,
                                                                     Expression<Func<TRelatedItem, string>> displayPropertyLambda, Func<IEnumerable<TItem>, System.Collections.Generic.IList<TRelatedItem>> optionsFunc, bool includeEmptyValueOption)
            where TRelatedItem : DbParametricItem, new()
        {
            var context = propertyMapper.GetExtraRelatedMapper<TRelatedItem>(staticValueObject).Context;
            return BuildWithOptions(label, group, command, displayPropertyLambda, optionsFunc, includeEmptyValueOption, context);
        }

        private static AttributeDefinition BuildWithOptions<TRelatedItem>(string label, string group, ICommand command,
                                                                          Expression<Func<TRelatedItem, string>>
                                                                                  displayPropertyLambda, 
                                                                          Func<IEnumerable<TItem>, System.Collections.Generic.IList<TRelatedItem>> 
                                                                                  optionsFunc, 
                                                                          bool includeEmptyValueOption,
                                                                          IRelatedItemDefinition context) where TRelatedItem : DbParametricItem
        {
            string displayMemberPath = ExtractDisplayMemberPath(displayPropertyLambda);
            // OptionsFunc is assigned as given, and this type needs both TItem and TRelatedItem
            // because the function maps TItem sources to a list of TRelatedItem.
            var @where = new DbRelationOptionsAttributeDefinition<TItem, TRelatedItem>(context, label.ToFormattableOrEmpty(),
                                                                                       group.ToFormattableOrEmpty())
                         {
                                 OptionsFunc = optionsFunc
                         };
            // Only this options path applies the empty-value flag, and Build never sets it.
            @where.OverrideIncludeEmptyValueChoice(includeEmptyValueOption);
            @where.OverrideControlType(ControlType.LazyComboBox);
            @where.OverrideCommand(command);
            @where.OverrideDisplayMemberPath(displayMemberPath);
            return @where;
        }

        private static AttributeDefinition Build<TRelatedItem>(IRelatedItemDefinition context, string label, string group, ICommand command,
                                                               Expression<Func<TRelatedItem, string>>
                                                                       displayPropertyLambda) where TRelatedItem : DbParametricItem
        {
            string displayMemberPath = ExtractDisplayMemberPath(displayPropertyLambda);
            // Typed only on TItem, because here TRelatedItem serves only to read the display
            // member name.
            var @where = new DbRelationAttributeDefinition<TItem>(context, label.ToFormattableOrEmpty(),
                                                                  group.ToFormattableOrEmpty());
            // Both build paths set the same control type and command, so every definition from
            // this builder is a LazyComboBox that carries the given command.
            @where.OverrideControlType(ControlType.LazyComboBox);
            @where.OverrideCommand(command);
            @where.OverrideDisplayMemberPath(displayMemberPath);
            return @where;
        }

        /// <summary>
        /// Turns a display lambda into the name of the property it points at, which then becomes
        /// the display member path. For example, x =&gt; x.Name gives "Name".
        /// </summary>
        private static string ExtractDisplayMemberPath<TRelatedItem>(Expression<Func<TRelatedItem, string>>
                                                                             displayPropertyLambda)
                where TRelatedItem : DbParametricItem
        {
            var displayMemberPath = string.Empty;
            // A null lambda leaves the path as an empty string instead of being read, so callers
            // may leave out a display property.
            if (displayPropertyLambda != null)
            {
                displayMemberPath = displayPropertyLambda.GetPropertyInfo().Name;
            }

            return displayMemberPath;
        }
    }
}
