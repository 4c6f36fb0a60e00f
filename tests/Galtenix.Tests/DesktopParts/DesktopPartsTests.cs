using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Reports.ButtonValues;
using Desktop.Rooms.PropertyPane.PropertyChangedActions;
using Desktop.Rooms.RoomTemplates.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Galtenix.Tests.IfcIntegration;
using Frontend.WPF.Property;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Settings.Model;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    // The parts of the desktop jobs that run without a window (WPF types can't be made under Mono).
    public class DesktopPartsTests
    {
        // Deleting room templates is offered only with write rights on rooms, and only for a selection.
        [Fact]
        public void Deleting_room_templates_needs_write_rights_on_rooms_and_a_selection()
        {
            var scope = new Mediator("RoomTemplates");
            var writer = new DeleteRoomTemplateCommand(scope, new RoomSyncServiceTests.RoomUser(PermissionLevel.Write), null);
            var limited = new DeleteRoomTemplateCommand(scope, new RoomSyncServiceTests.RoomUser(PermissionLevel.Limited), null);

            Assert.False(writer.CanExecute(null));
            scope.For<RoomTemplate>().Selection.Set(new RoomTemplate());
            Assert.True(writer.CanExecute(null));
            Assert.False(limited.CanExecute(null));
        }

        // Editing a room's gross area in the property pane keeps net area and the gross/net factor consistent.
        [Fact]
        public void Room_gross_area_change_derives_the_factor_or_the_net_area()
        {
            var gross = Area("gross_area"); var net = Area("net_area"); var factor = Area("gross_net_factor"); var percent = Area("gross_net_factor_percent");
            var action = new UpdateRelatedPropertiesOnGrossAreaChange(gross, net, factor, percent);

            // net area given: the factor follows gross / net
            var g = new Prop(gross, 120m); var n = new Prop(net, 100m); var f = new Prop(factor, 0m); var p = new Prop(percent, 0m);
            action.PropertyLostFocus(g, new List<IProperty> { g, n, f, p }, false, true);
            Assert.Equal(1.2m, f.Value);
            Assert.Equal(20m, p.Value);
            Assert.Equal(100m, n.Value);

            // no net area but a factor: the net area follows gross / factor
            g = new Prop(gross, 120m); n = new Prop(net, 0m); f = new Prop(factor, 1.5m); p = new Prop(percent, 50m);
            action.PropertyLostFocus(g, new List<IProperty> { g, n, f, p }, false, true);
            Assert.Equal(80m, n.Value);

            // while saving, nothing is recalculated
            n = new Prop(net, 0m); f = new Prop(factor, 0m);
            action.PropertyLostFocus(g, new List<IProperty> { g, n, f, p }, true, true);
            Assert.Equal(0m, n.Value);
        }

        // A report option picked in the flag dialog is sent to the report as ids and shown as names;
        // a saved favourite's text value wins over the picked items.
        [Fact]
        public void Report_flag_option_sends_ids_and_shows_names()
        {
            var flags = new[] { new MultiCheckboxSelectionViewModel { Id = "3", Name = "Red" }, new MultiCheckboxSelectionViewModel { Id = "7", Name = "Blue" } };
            var value = FlagButtonValue.FromDialogSelection("ChooseFlags", "flags", flags);
            Assert.Equal("3,7", value.ReportOptionValue);
            Assert.Equal("Red, Blue", value.Label);
            Assert.False(value.IsEmpty);

            var saved = FlagButtonValue.FromStringValue("ChooseFlags", "flags", "5");
            Assert.Equal("5", saved.ReportOptionValue);
            Assert.True(FlagButtonValue.FromStringValue("ChooseFlags", "flags", "").IsEmpty);
        }

        // A report's saved zone option comes back as a two-part button value (zones and their type), and
        // zones picked in the dialog are sent by quoted name with the first zone's type; unknown buttons give nothing.
        [Fact]
        public void Report_zone_option_is_rebuilt_from_saved_text_or_from_picked_zones()
        {
            var factory = new ButtonValueFactory();

            var saved = (RoomGroupButtonValue)factory.GetButtonValue("ChooseZones", "12,13", "2");
            Assert.Equal("zone-selection", saved.Key);
            Assert.Equal("zone-type-selection", saved.SecondKey);
            Assert.Equal("12,13", saved.ReportOptionValue);
            Assert.Equal("2", saved.SecondReportOptionValue);

            var wing = new global::Domain.RoomGroupType { Name = "Wing" };
            var picked = (RoomGroupButtonValue)factory.GetButtonValue("ChooseZones", new[]
            {
                new global::Domain.RoomGroup { Name = "North", GroupType = wing }, new global::Domain.RoomGroup { Name = "South", GroupType = wing }
            });
            Assert.Equal("\"North\", \"South\"", picked.ReportOptionValue);
            Assert.Equal("Wing", picked.SecondReportOptionValue);
            Assert.Equal("North, South", picked.Label);
            Assert.True(factory.GetButtonValue("ChooseZones", "", "").IsEmpty);

            Assert.Null(factory.GetButtonValue("NoSuchButton", "1"));
        }

        // The admin settings table reads VO logic values as true/false and tracks each row's state.
        [Fact]
        public void Settings_rows_normalise_logic_values_and_keep_their_state()
        {
            var row = new SettingsRow(new[] { ".T.", ".F.", "x" });
            Assert.Equal(new[] { "true", "false", "x" }, row.Values);
            row.Edit(new[] { "true", "true", "y" });
            Assert.Equal(SettingsRowState.Edited, row.State);
            Assert.Equal(new[] { "true", "false", "x" }, row.OriginalValues);

            var added = new SettingsRow(new[] { "a" }, SettingsRowState.New);
            added.Edit(new[] { "b" });
            Assert.Equal(SettingsRowState.New, added.State);
            Assert.Equal("LANG_NOT_EMPTY", Validations.NotNull()(" "));
            Assert.Null(Validations.NotNull()("a"));
        }

        private static IDisplayableAttributeDefinition Area(string column)
        {
            var definition = new DbValueAttributeDefinition($"{column}", column, false, false, new AttributeType(AttributeDataType.Area));
            // The property grid reads the control type when it builds the editor; that sets the area's 2 decimals.
            Assert.Equal(ControlType.Number, ((IDisplayablePropertyDefinition)definition).ControlType);
            return definition;
        }

        private class Prop : IProperty
        {
            public Prop(IDisplayablePropertyDefinition definition, object value) { Definition = definition; Value = value; }
            public IDisplayablePropertyDefinition Definition { get; }
            public object Value { get; set; }
            public bool HasChanged => false;
            public bool IsReadOnly => false;
            public ObservableCollection<object> DataEnumCollection => null;
            public void RefreshReadOnly() { }
            public void Reset() { }
            public void MultiEditStateChanged() { }
            public void LostFocus() { }
        }
    }
}
