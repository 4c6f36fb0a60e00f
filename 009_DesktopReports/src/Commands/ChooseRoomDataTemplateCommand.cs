/*
 * Opens a multi-select dialog of room templates as a flat list, limited to templates whose
 * TemplateType is "R". The list can be searched by name or room function number. The chosen
 * templates are stored on the button as a "ChooseRFPStandardRooms" value. The TemplateType
 * attribute is always requested when items load. The pre-selection comes from the button's
 * RoomTemplateButtonValue: either its resolved RoomTemplates, or a string of function numbers
 * whose matching templates are loaded from the database. Loaded templates are not written back to
 * the button, so each run with only the string queries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomDataTemplateCommand : DialogCommandBase<RoomTemplate>
    {
        private readonly MultiSelectDialogFactory<RoomTemplate, MultiSelectDialogConfiguration<RoomTemplate>> dialogFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseRoomDataTemplateCommand(MultiSelectDialogFactory<RoomTemplate, MultiSelectDialogConfiguration<RoomTemplate>> dialogFactory, IItemPropertyMapperFactory propertyMapperFactory, ButtonValueFactory buttonValueFactory, IDbItemBuilderFactory builderFactory)
        {
            this.dialogFactory = dialogFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        /// <summary>
        /// The default columns are function number, then name.
        /// </summary>
        private static Action<IColumnBuilder<RoomTemplate>> SetDefaultColumnAction => columnBuilder =>
        {
            columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.RoomFunctionNumber);
            columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.Name);
        };

        /// <summary>
        /// Lists are sorted by template name.
        /// </summary>
        private static System.Linq.Expressions.Expression<Func<RoomTemplate, object>> SortExpression => roomTemplate => roomTemplate.Name;

        /// <summary>
        /// Each access creates a new configuration from the same column action and sort expression.
        /// </summary>
        private static RightSideConfiguration<RoomTemplate> RightSideConfiguration => new RightSideConfiguration<RoomTemplate>(SetDefaultColumnAction, SortExpression);

        /// <summary>
        /// Builds a filter that matches templates whose Name or RoomFunctionNumber contains the
        /// search term; either field matching is enough.
        /// </summary>
        private static Func<string, DbFilter> SearchFilterFunc =>
            searchTerm => DbFilter.For<RoomTemplate>(f =>
                f.Where(roomTemplate => roomTemplate.Name)
                    .Contains(searchTerm)
                    .Or(roomTemplate => roomTemplate.RoomFunctionNumber).Contains(searchTerm)
            );

        /// <summary>
        /// The flat list is restricted by a fixed filter on TemplateType equal to "R", applied in
        /// addition to any search filter.
        /// </summary>
        private static FlatListSelectorConfiguration<RoomTemplate> FlatListConfiguration => new FlatListSelectorConfiguration<RoomTemplate>(SetDefaultColumnAction, SearchFilterFunc, SortExpression)
        {
            Filter = DbFilter.For<RoomTemplate>(f => f.Where(roomTemplate => roomTemplate.TemplateType).IsEqualTo("R"))
        };

        /// <summary>
        /// Builds a new list holding only the TemplateType attribute definition, taken from the
        /// RoomTemplate property mapper. It is passed to AlwaysLoadAttributes.
        /// </summary>
        private IList<DbAttributeDefinition> DbAttributeDefinitions
        {
            get
            {
                var dbAttributesToLoad = new List<DbAttributeDefinition>();

                dbAttributesToLoad.Add(propertyMapperFactory.Get<RoomTemplate>().GetDbProperty(roomTemplate => roomTemplate.TemplateType));

                return dbAttributesToLoad;
            }
        }

        /// <summary>
        /// Non-button parameters are ignored. The callback replaces the button's command result
        /// with a value built from the selected templates.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            var config = new MultiSelectConfigurationBuilder<RoomTemplate>(Languages.Language.GetLang("LANG_SELECT_STANDARD_ROOM"),
                    roomTemplates =>
                    {
                        IButtonValue value = buttonValueFactory.GetButtonValue("ChooseRFPStandardRooms", roomTemplates);
                        button.SetCommandResult(value);
                    },
                    GetCurrentButtonValue(button),
                    RightSideConfiguration)
                .AlwaysLoadAttributes(DbAttributeDefinitions)
                .WithFlatListSelector(FlatListConfiguration)
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(config);
        }

        protected override IEnumerable<RoomTemplate> GetCurrentButtonValue(GuiElementButton button)
        {
            // A missing value, or one of another type, leads to the empty result at the end.
            var buttonValue = button.Value as RoomTemplateButtonValue;
            if (buttonValue?.RoomTemplates != null)
            {
                return buttonValue.RoomTemplates;
            }

            if (buttonValue != null && !buttonValue.RoomTemplatesAsString.IsNullOrEmpty())
            {
                // The stored string is converted by CommandUtils, and templates whose
                // RoomFunctionNumber is in the resulting value are loaded. Unlike
                // ChooseRoomCommand, the loaded list is only returned and is not set on the
                // button.
                string dbFilterValue = CommandUtils.CreateDbFilterValue(buttonValue.RoomTemplatesAsString);
                var currentSelection = builderFactory.Get<RoomTemplate>().GetItems(DbFilter.For<RoomTemplate>(f => f.Where(x => x.RoomFunctionNumber).In(dbFilterValue))).ToList();
                return currentSelection;
            }

            // Without a usable stored value the dialog opens with nothing pre-selected.
            return Enumerable.Empty<RoomTemplate>();
        }
    }
}
