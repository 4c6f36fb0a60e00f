using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.Model.Persisters;
using Torvoza.Galtenix.Settings.ViewModel.EditWidgets;
using Xunit;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;

namespace Galtenix.Tests.DesktopParts
{
    /// <summary>
    /// Admin settings: a settings page (005's settings model) writes its rows through the default persisters and,
    /// when the table has a position column, renumbers the positions of the page's rows 1..n per key group on save, as
    /// SettingsPageViewModel.SaveChanges does; on the program's cSQLConnection to GALTENIX_TEST_PG.
    /// </summary>
    [Collection("CurrentConnection")]
    public class SettingsPageTests
    {
        // The function structure levels page of the settings dialog: project-scoped, positions counted per project.
        private static SettingsTable FunctionStructurePage(string projectId) =>
            new SettingsTable(null, "room_function_structure_name", new List<ISettingsColumn>
            {
                new SettingsColumn("project_id").Key().Hidden().Default(() => projectId),
                new SettingsColumn("no", DbType.Int32).ReadOnly().AsPosition("project_id").Key(),
                new SettingsColumn("name").Key(),
            }, $"WHERE room_function_structure_name.project_id = '{projectId}'");

        [Fact]
        public void A_pages_rows_are_saved_by_their_original_keys_and_its_positions_renumbered_per_project()
        {
            var schema = "t_" + Guid.NewGuid().ToString("N");
            cSQLConnection.Current = Core.SqlQueryTests.Connect();
            try
            {
                Assert.True(CSQLQuery.ExecuteNoneQuery($"CREATE SCHEMA {schema}; SET search_path TO {schema};" +
                    "CREATE TABLE room_function_structure_name (no integer, project_id text, name text);" +
                    "INSERT INTO room_function_structure_name VALUES (1, '1', 'Building'), (2, '1', 'Floor'), (3, '1', 'Wing'), (7, '2', 'Site');"));
                var page = FunctionStructurePage("1");
                var rows = page.Read().ToList();
                Assert.Equal(new[] { "Building", "Floor", "Wing" }, rows.Select(r => r.Values[2]));

                // Floor is deleted, Wing renamed (found by its old name), a new level added after the last position.
                var floor = rows[1];
                floor.MarkAsDeleted();
                var wing = rows[2];
                wing.Edit(new[] { "1", "3", "East wing" });
                var room = new SettingsRow(new[] { "1", "4", "Room" }, SettingsRowState.New);
                Assert.True(new DefaultDeletePersister(page).Persist(floor));
                Assert.True(new DefaultUpdatePersister(page).Persist(wing));
                Assert.True(new DefaultInsertPersister(page).Persist(room));
                Assert.True(new PositionNormalizer(page).Normalize());

                Assert.Equal(new[] { "1 Building", "2 East wing", "3 Room" }, page.Read().Select(r => r.Values[1] + " " + r.Values[2]));
                // Another project's levels are not the page's and keep their positions.
                Assert.Equal(new[] { "7 Site" }, FunctionStructurePage("2").Read().Select(r => r.Values[1] + " " + r.Values[2]));
            }
            finally
            {
                CSQLQuery.ExecuteNoneQuery($"DROP SCHEMA {schema} CASCADE");
                cSQLConnection.Current.Close();
            }
        }

        [Fact]
        public void A_checked_choice_whose_name_holds_a_dash_saves_its_code_alone()
        {
            // Multi-select choices read "code \u2014 name", as the dialog builds them; this name holds a dash itself.
            var choice = new ListBoxValue("EL \u2014 Electrical \u2014 low voltage", true);
            Assert.Equal("EL", choice.Data);
        }
    }
}
