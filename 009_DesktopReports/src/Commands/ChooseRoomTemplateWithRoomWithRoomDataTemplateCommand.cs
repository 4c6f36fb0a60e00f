/*
 * Lets a report button hold room templates chosen from a dialog whose flat list can be narrowed by
 * a template-type dropdown; the confirmed selection is stored under the
 * "ChooseStandardRoomsWithRFPTemplate" key. The dropdown offers three localized options, and
 * ContextFilterFunc maps the chosen text back to a TemplateType filter, so the option list and the
 * filter must use the same language keys. The dialog is told to always load TemplateType through
 * AlwaysLoadAttributes. The preselection follows the same path as in ChooseRoomTemplateCommand:
 * entities on the button first, otherwise a lookup by RoomFunctionNumber from the stored string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.Search;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomTemplateWithRoomWithRoomDataTemplateCommand : DialogCommandBase<RoomTemplate>
    {
        /// <summary>
        /// A dropdown-capable dialog factory; it receives the configuration built by
        /// MultiSelectDropdownObjectConfigurationBuilder in Execute.
        /// </summary>
        private readonly MultiSelectDropdownObjectDialogFactory<RoomTemplate> dialogFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseRoomTemplateWithRoomWithRoomDataTemplateCommand(
            MultiSelectDropdownObjectDialogFactory<RoomTemplate> dialogFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            ButtonValueFactory buttonValueFactory,
            IDbItemBuilderFactory builderFactory)
        {
            this.dialogFactory = dialogFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        private static string Title => Language.GetLang("LANG_SELECT_STANDARD_ROOM");

        private static Action<IColumnBuilder<RoomTemplate>> SetDefaultColumnAction => (columnBuilder) =>
                                                                                         {
                                                                                             columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.RoomFunctionNumber);
                                                                                             columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.Name);
                                                                                         };

        private static Expression<Func<RoomTemplate, object>> SortExpression => roomTemplate => roomTemplate.Name;

        /// <summary>
        /// The option texts are looked up afresh at each access. ContextFilterFunc compares against
        /// the same three lookups, so changing an option here needs the matching branch there.
        /// </summary>
        private static IList<string> RoomTemplateTypeOptions => new List<string> { Language.GetLang("LANG_ANY"), Language.GetLang("LANG_STANDARD_ROOM"), Language.GetLang("LANG_RFP") };

        private static RightSideConfiguration<RoomTemplate> RightSideConfiguration => new RightSideConfiguration<RoomTemplate>(SetDefaultColumnAction, SortExpression);

        /// <summary>
        /// A search term matches anywhere in either Name or RoomFunctionNumber.
        /// </summary>
        private static Func<string, DbFilter> SearchFilterFunc => (searchTerm) =>
                                   DbFilter.For<RoomTemplate>(
                                       f => f.Where(roomTemplate => roomTemplate.Name).Contains(searchTerm)
                                           .Or(roomTemplate => roomTemplate.RoomFunctionNumber).Contains(searchTerm));

        /// <summary>
        /// Maps the dropdown selection to a filter by comparing its ToString text with the
        /// localized option names. LANG_ANY accepts a TemplateType that is either null or equal to
        /// "R"; LANG_STANDARD_ROOM keeps only null types; LANG_RFP keeps only "R". Any other text
        /// yields DbFilter.Empty. The selection must not be null, since ToString is called on it.
        /// </summary>
        private static Func<object, DbFilter> ContextFilterFunc => (dropdownSelection) =>
                                   {
                                       if (dropdownSelection.ToString() == Language.GetLang("LANG_ANY"))
                                       {
                                           return DbFilter.For<RoomTemplate>(
                                           f => f.Where(roomTemplate => roomTemplate.TemplateType).IsNull()
                                               .Or(roomTemplate => roomTemplate.TemplateType).IsEqualTo("R"));
                                       }

                                       if (dropdownSelection.ToString() == Language.GetLang("LANG_STANDARD_ROOM"))
                                       {
                                           return DbFilter.For<RoomTemplate>(
                                           f => f.Where(roomTemplate => roomTemplate.TemplateType).IsNull());
                                       }

                                       if (dropdownSelection.ToString() == Language.GetLang("LANG_RFP"))
                                       {
                                           return DbFilter.For<RoomTemplate>(
                                           f => f.Where(roomTemplate => roomTemplate.TemplateType).IsEqualTo("R"));
                                       }

                                       return DbFilter.Empty;
                                   };

        /// <summary>
        /// There is no fixed Filter here, unlike in ChooseRoomTemplateCommand; the type restriction
        /// comes only from the dropdown through ContextFilterFunc.
        /// </summary>
        private static FlatListSelectorConfiguration<RoomTemplate> FlatListConfiguration => new FlatListSelectorConfiguration<RoomTemplate>(SetDefaultColumnAction, SearchFilterFunc, SortExpression);

        /// <summary>
        /// Builds a one-element list holding the database property mapped from TemplateType, with a
        /// new list created on each access.
        /// </summary>
        private IList<DbAttributeDefinition> DbAttributeDefinitions
        {
            get
            {
                var dbAttributeDefinitions = new List<DbAttributeDefinition>();
                dbAttributeDefinitions.Add(this.propertyMapperFactory
                            .Get<RoomTemplate>()
                            .GetDbProperty(roomTemplate => roomTemplate.TemplateType));
                return dbAttributeDefinitions;
            }
        }

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;

            if (button == null)
            {
                return;
            }

            // Compared with ChooseRoomTemplateCommand, this builder also adds the type dropdown
            // and the always-loaded TemplateType attribute before the flat list.
            var configuration =
                new MultiSelectDropdownObjectConfigurationBuilder<RoomTemplate>(
                                Title,
                                roomTemplates =>
                                {
                                        // Called with the confirmed selection, which becomes a new
                                        // button value under this command's own key.
                                        IButtonValue buttonValue = this.buttonValueFactory.GetButtonValue("ChooseStandardRoomsWithRFPTemplate", roomTemplates);
                                        button.SetCommandResult(buttonValue);
                                    },
                                GetCurrentButtonValue(button),
                                RightSideConfiguration)
                .WithDropdown(Language.GetLang("LANG_ROOM_TEMPLATE_TYPE"), RoomTemplateTypeOptions, null, ContextFilterFunc, string.Empty)
                .AlwaysLoadAttributes(DbAttributeDefinitions)
                .WithFlatListSelector(FlatListConfiguration)
                .Build();
            this.dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<RoomTemplate> GetCurrentButtonValue(GuiElementButton button)
        {
            var roomTemplateButtonValue = button.Value as RoomTemplateButtonValue;

            // Entities already on the button win; the stored string is only used when they are
            // missing.
            if (roomTemplateButtonValue?.RoomTemplates != null)
            {
                return roomTemplateButtonValue.RoomTemplates;
            }

            if (roomTemplateButtonValue == null ||
                roomTemplateButtonValue.RoomTemplatesAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<RoomTemplate>();
            }

            // The converted string is matched against RoomFunctionNumber, so the stored string
            // must hold function numbers rather than Ids.
            string dbString = CommandUtils.CreateDbFilterValue(roomTemplateButtonValue.RoomTemplatesAsString);

            return this.builderFactory.Get<RoomTemplate>()
                        .GetItems(
                            DbFilter.For<RoomTemplate>(
                            f =>
                            f.Where(x => x.RoomFunctionNumber)
                            .In(dbString))).ToList();
        }
    }
}
