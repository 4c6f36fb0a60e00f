/*
 * Runs the converter pipeline end to end with a plug-in defined in the test itself. The registry
 * loads the test assembly from a plugins folder, and the project processor sends the file item
 * through that plug-in into the project database. The controller double records which items were
 * shown and how often progress advanced. Other tests check the registry's lookup rules,
 * cancellation, splitting by input folders, project settings and the database's ids and
 * transactions, each in its own temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrevel.Enterprise.Manager.Common;
using Evrevel.Enterprise.Manager.Plugin;
using Evrevel.Enterprise.Manager.Processor;
using Xunit;

namespace Galtenix.Tests.Evrevel
{
    // A converter plug-in as the registry finds it: a public type marked [ConverterPlugin] in an
    // assembly of the plugins folder. Its Convert stores the object tree the way the IFC importer does.
    [ConverterPlugin]
    public class TestIfcPlugin : ConverterPlugin
    {
        /// <summary>
        /// The extensions are in mixed case, and the registry keys them in lower case, so both
        /// ".Ifc" and ".IFCXML" find this plug-in.
        /// </summary>
        public string[] GetFileTypes() { return new[] { ".IFC", ".ifcxml" }; }
        public ZoneType GetZoneType() { return ZoneType.IFC; }
        public string GetPluginName() { return "IFC"; }

        /// <summary>
        /// The model is added before the zone so that zone.ModelId reads an id the database has
        /// already assigned. The wall is added before its attribute for the same reason, because
        /// the attribute is keyed by wall.PlantItemId.
        /// </summary>
        public void Convert(InputData item, Area area, Project project, Database db, PluginRegistry pluginRegistry)
        {
            var zone = new Zone(item.Path, "model", project.Data.ProjectType) { AreaId = area.AreaId };
            var model = new Model("General", "model", "mm");
            db.AddModel(model);
            zone.ModelId = model.ModelId;
            db.AddZone(zone);
            var wall = new PlantItem("2O2Fr$t4X7Zf8NOew3FLOH", "IFCWALL") { ModelId = model.ModelId, XmpId = 1 };
            db.AddPlantItem(wall);
            db.AddAttribute(new global::Evrevel.Enterprise.Manager.Common.Attribute("Name", "string", "Wall 1", wall.PlantItemId));
        }
    }

    /// <summary>
    /// Controller double: it ignores progress updates, counts increments and records each shown
    /// item's path in order.
    /// </summary>
    internal class TestController : ProcessController
    {
        public readonly List<string> Shown = new List<string>();
        public int Increments;

        public TestController(Project project) : base(project, null) { }
        public override void UpdateProgress() { }
        public override void IncrementProgress() { Increments++; }
        public override void ShowItem(InputData item) { Shown.Add(item.Path); }
    }

    // The converter's steps - plug-in discovery (028), then the project processor (059) with
    // the project and its database (057). The native engine (licence, tesselation, project
    // database functions) is absent here, so the post-processing steps that call it fail.
    public class ConverterTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "evrevel-" + Guid.NewGuid().ToString("N"));

        public ConverterTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Delete errors from locked or read-only files are swallowed, so cleanup can't fail a
            // test.
            try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// The test assembly goes one folder down, so subfolders must be searched. A text file
        /// named like a DLL sits beside it and must be skipped. File.Copy doesn't overwrite, so
        /// this helper can run only once per test.
        /// </summary>
        private PluginRegistry RegistryFromPluginsFolder()
        {
            string plugins = Path.Combine(dir, "plugins");
            Directory.CreateDirectory(Path.Combine(plugins, "ifc"));
            File.Copy(typeof(TestIfcPlugin).Assembly.Location, Path.Combine(plugins, "ifc", "TestPlugins.dll"));
            File.WriteAllText(Path.Combine(plugins, "Native.dll"), "not an assembly");
            var registry = new PluginRegistry();
            registry.RegisterPlugins(plugins);
            return registry;
        }

        [Fact]
        public void Registry_finds_the_plugins_folder_plugin_and_the_processor_converts_a_file_with_it()
        {
            PluginRegistry registry = RegistryFromPluginsFolder();
            ConverterPlugin plugin = registry.GetPluginByExtension(".Ifc");
            Assert.NotNull(plugin);
            Assert.Equal("IFC", plugin.GetPluginName());

            var project = new Project();
            project.Data.Name = "Site";
            project.Data.OutputLocation = Path.Combine(dir, "out") + Path.DirectorySeparatorChar;
            project.Data.ProjectType = plugin.GetZoneType();
            var file = new InputData(Path.Combine(dir, "model.ifc"), InputDataType.File);
            project.InputData.Add(file);
            project.InputData.Add(new InputData("Post-processing", InputDataType.TypeOfPostProcessing));
            var controller = new TestController(project);

            // The file step converts with the plug-in; post-processing then stops where the
            // appearances of the external manager tool (absent here) are expected.
            Assert.Throws<DirectoryNotFoundException>(() => new ProjectProcessor(project, controller, registry).Process());

            string output = Path.Combine(dir, "out");
            // The database is written even though the run ends in an exception. The file item
            // keeps COMPLETE, and only the post-processing item is marked PROCESS_ERROR.
            Assert.True(File.Exists(Path.Combine(output, "project.db")));
            Assert.Equal(InputData.ProcessState.COMPLETE, file.State);
            Assert.Equal("Complete", file.Description);
            Assert.Equal(InputData.ProcessState.PROCESS_ERROR, project.InputData[1].State);
            // Both items are shown in list order, yet only one progress increment is counted.
            Assert.Equal(new[] { file.Path, "Post-processing" }, controller.Shown);
            Assert.Equal(1, controller.Increments);
        }

        [Fact]
        public void Registry_keys_plugins_by_lower_case_extension_and_skips_what_is_not_an_assembly()
        {
            PluginRegistry registry = RegistryFromPluginsFolder();

            // PluginsCount counts extensions, two here, while GetPlugins yields the single plug-in
            // behind both. Extension and name lookups return the same instance, but the name
            // lookup is case-sensitive.
            Assert.Equal(2, registry.PluginsCount);
            Assert.Single(registry.GetPlugins());
            Assert.Same(registry.GetPluginByExtension(".IFCXML"), registry.GetPluginByName("IFC"));
            Assert.Null(registry.GetPluginByName("ifc"));
            Assert.Null(registry.GetPluginByExtension(".dwg"));
            Assert.Equal(ZoneType.IFC, registry.GetIntialPluginZoneType());

            var empty = new PluginRegistry();
            // A missing folder leaves the registry empty without throwing, and the initial zone
            // type then falls back to OMX.
            empty.RegisterPlugins(Path.Combine(dir, "missing"));
            Assert.Equal(0, empty.PluginsCount);
            Assert.Equal(ZoneType.OMX, empty.GetIntialPluginZoneType());
        }

        [Fact]
        public void A_run_cancelled_during_setup_converts_no_item()
        {
            PluginRegistry registry = RegistryFromPluginsFolder();
            var project = new Project();
            project.Data.Name = "Site";
            project.Data.OutputLocation = Path.Combine(dir, "out");
            project.Data.ProjectType = ZoneType.IFC;
            project.InputData.Add(new InputData(Path.Combine(dir, "a.ifc"), InputDataType.File));
            var controller = new CancellingController(project);

            // UpdateProgress runs during setup and clears IsProcessing, so Process returns false
            // before any item is shown, and the file stays WAITING.
            Assert.False(new ProjectProcessor(project, controller, registry).Process());
            Assert.Empty(controller.Shown);
            Assert.Equal(InputData.ProcessState.WAITING, project.InputData[0].State);
        }

        private class CancellingController : TestController
        {
            public CancellingController(Project project) : base(project) { }
            public override void UpdateProgress() { IsProcessing = false; }
        }

        [Fact]
        public void Splitting_by_folders_gives_one_subproject_per_input_folder_with_its_own_post_processing()
        {
            string input = Path.Combine(dir, "in"), output = Path.Combine(dir, "out");
            var project = new Project();
            project.Data.InputLocation = input + Path.DirectorySeparatorChar;
            project.Data.OutputLocation = output;
            project.InputData.Add(new InputData(Path.Combine(input, "a", "x.ifc"), InputDataType.File));
            project.InputData.Add(new InputData(Path.Combine(input, "A", "y.ifc"), InputDataType.File));
            project.InputData.Add(new InputData(Path.Combine(input, "b", "c", "z.ifc"), InputDataType.File));
            project.InputData.Add(new InputData(Path.Combine(dir, "other", "w.ifc"), InputDataType.File));

            // Files are grouped by their folder under InputLocation, ignoring case. "a" and "A"
            // make one subproject named "a". "b/c" makes a second whose output mirrors it
            // (out/b/c) and whose RootProject climbs two levels ("../../"). Each subproject ends
            // with its own post-process item, and only the file outside the input folder stays in
            // the root project.
            project.SplitProjectByFolders();

            Assert.Equal(2, project.Subprojects.Count);
            Project a = project.Subprojects[0], c = project.Subprojects[1];
            Assert.Equal("a", a.Data.Name);
            Assert.Equal(new[] { InputDataType.File, InputDataType.File, InputDataType.PostProcess }, a.InputData.Select(i => i.Type).ToArray());
            Assert.Equal(Path.Combine(output, "b", "c"), c.Data.OutputLocation);
            Assert.Equal("../../", c.RootProject);
            Assert.Equal("w.ifc", Path.GetFileName(project.InputData.Single().Path));
        }

        [Fact]
        public void Project_data_copies_its_change_lists_and_log_flag_and_a_reset_clears_the_lists()
        {
            var project = new Project();
            project.Data.NewGUIDs = "stale";
            // After a new ProjectData is assigned, the project reports its FulLog and both change
            // lists, not the stale value set before.
            project.Data = new ProjectData { FulLog = true, NewGUIDs = "n1", UpdatedGUIDs = "u1" };
            Assert.Equal(new object[] { true, "n1", "u1" }, new object[] { project.Data.FulLog, project.Data.NewGUIDs, project.Data.UpdatedGUIDs });

            // ResetData leaves both change lists as empty strings, not null.
            project.ResetData();
            Assert.Equal(new[] { "", "" }, new[] { project.Data.NewGUIDs, project.Data.UpdatedGUIDs });
        }

        [Fact]
        public void Orientation_string_reads_and_writes_axis_and_handedness()
        {
            var project = new Project();
            // The string is the up-axis letter followed by R or L for handedness. A new project is
            // Z-up and right-handed.
            Assert.Equal("ZR", project.OrientationString);

            // Reading ignores case and the getter writes upper case, so "yl" comes back as "YL".
            project.OrientationString = "yl";
            Assert.Equal(UpAxis.YAxis, project.Data.OrientationAxis);
            Assert.Equal(Orientation.LeftHanded, project.Data.OrientationSystem);
            Assert.Equal("YL", project.OrientationString);

            // An unreadable value gives Z-up right-handed, not the previous "YL".
            project.OrientationString = "Q";
            Assert.Equal("ZR", project.OrientationString);
        }

        [Fact]
        public void Post_processing_is_added_once_after_the_inputs()
        {
            var project = new Project();
            // With no inputs nothing is added. Once inputs exist, the item is appended a single
            // time however often this is called.
            project.AddPostProcess();
            Assert.Empty(project.InputData);

            project.InputData.Add(new InputData("a.ifc", InputDataType.File));
            project.AddPostProcess();
            project.AddPostProcess();
            Assert.Equal(new[] { InputDataType.File, InputDataType.PostProcess }, project.InputData.Select(i => i.Type).ToArray());
        }

        [Fact]
        public void Database_gives_ids_links_geometry_by_XmpId_and_drops_uncommitted_rows_on_close()
        {
            var db = new Database();
            // Adding rows before Open throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => db.AddArea(new Area("a", "")));
            db.Open(Path.Combine(dir, "project.db"));
            db.CreateTables();
            db.Begin();
            var model = new Model("General", "m", "mm");
            db.AddModel(model);
            var item = new PlantItem("g1", "IFCWALL") { ModelId = model.ModelId, XmpId = 7 };
            db.AddPlantItem(item);
            db.Commit();
            // Rows are matched by XmpId together with the model id, and -1 leaves a field as it
            // is. The first call sets GeometryId 12, and the second sets FaceSetId 5 and keeps 12.
            // The third targets another model, so GeometryId stays 12, not 99.
            db.UpdatePlantItemGeometryAssociationExt(12, -1, 7, model.ModelId);
            db.UpdatePlantItemGeometryAssociationExt(-1, 5, 7, model.ModelId);
            db.UpdatePlantItemGeometryAssociation(99, 7, model.ModelId + 1);

            // Ids start at 1 and are written back onto the added objects.
            Assert.Equal(1, model.ModelId);
            Assert.Equal(1, item.PlantItemId);
            Assert.Equal(12, item.GeometryId);
            Assert.Equal(5, item.FaceSetId);

            // A row added after Begin but never committed is gone after Close, leaving only the
            // committed wall.
            db.Begin();
            db.AddPlantItem(new PlantItem("g2", "IFCDOOR"));
            db.Close();
            Assert.Single(db.PlantItems);
            Assert.False(db.IsOpen);
        }
    }
}
