/*
 * Runs the open command against in-memory versions of the file dialog, file operations,
 * preferences and data source registry, so opening only swaps which TableStore the data source
 * holds. The first call passes no path and takes the dialog's file; the second passes a path from
 * the recent list. After each call the test checks the connected store, the stores closed and the
 * recent list. That list goes from [a, b, c, d, e] to [b, a, c, d, e] when b is opened, then to
 * [f, b, a, c, d] when f is opened, dropping e at the limit of five.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Ifc.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Galtenix.Tests.Ifc;
using Galtenix.Tests.IfcIntegration;
using Infrastructure.Notification;
using Infrastructure.Preferences;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Ifc;
using Xunit;

namespace Galtenix.Tests.IfcDesktop
{
    // "Open" on the Bim tab opens a model file into the IFC data source (049's IfcEngineDataSource; the
    // file operations hand it a small model the test builds) and keeps the recent-file list, newest first.
    public class OpenModelTests
    {
        [Fact]
        public void Opening_a_model_connects_it_and_moves_the_file_to_the_front_of_the_recent_list()
        {
            var first = new TableStore();
            var second = new TableStore();
            // Each path opens its own store, so the test can tell which model is connected.
            var files = new Files { ["b.ifc"] = first, ["f.ifc"] = second };
            var status = new Status();
            // The same Status object reaches the data source and the command through their
            // factories.
            var source = new IfcEngineDataSource(files, new RoomSyncServiceTests.RoomUser(PermissionLevel.Write), () => status, null, null, null, null);
            // The recent list is stored as a string array under this key; b.ifc starts in second
            // place.
            var preferences = new Preferences { ["last-used-ifc-file"] = new[] { "a.ifc", "b.ifc", "c.ifc", "d.ifc", "e.ifc" } };
            var command = new OpenIfcFileCommand(new Mediator("Rooms"), new PickedFile("b.ifc"), new Registry(source), new PassThrough(), () => status, preferences, null);

            // Null means no path, so the command asks the dialog, which picks b.ifc.
            command.Execute(null);

            Assert.True(source.IsConnected);
            Assert.Same(first, source.ObjectStore);
            Assert.Equal(new[] { "b.ifc", "a.ifc", "c.ifc", "d.ifc", "e.ifc" }, preferences["last-used-ifc-file"]);

            // A path from the recent list skips the dialog; the open model is closed first; five files are kept.
            command.Execute("f.ifc");

            Assert.Same(second, source.ObjectStore);
            // Only the first model was closed, and only when the second was opened.
            Assert.Equal(new[] { first }, files.Closed);
            Assert.Equal(new[] { "f.ifc", "b.ifc", "a.ifc", "c.ifc", "d.ifc" }, preferences["last-used-ifc-file"]);
        }

        // Test input: model files on disk, opened into the stores the test built.
        private sealed class Files : Dictionary<string, global::Ifc.Base.IIfcObjectStore>, IIfcFileOperations
        {
            public readonly List<global::Ifc.Base.IIfcObjectStore> Closed = new List<global::Ifc.Base.IIfcObjectStore>();
            /// <summary>
            /// An unknown path gives the error result "not found" instead of a store.
            /// </summary>
            public IfcFileOpenResult OpenFile(string filePath) => TryGetValue(filePath, out var store) ? new IfcFileOpenResult(store) : new IfcFileOpenResult("not found");
            /// <summary>
            /// Records the store instead of closing anything.
            /// </summary>
            public void Close(global::Ifc.Base.IIfcObjectStore store) => Closed.Add(store);
            /// <summary>
            /// Saving and creating files are outside the test, so reaching them throws.
            /// </summary>
            public bool SaveFile(global::Ifc.Base.IIfcObjectStore store, string filePath) => throw new NotSupportedException();
            public bool SaveFileConfirm(global::Ifc.Base.IIfcObjectStore store, string initialDirectory, string initialFileName) => throw new NotSupportedException();
            public IfcFileOpenResult New() => throw new NotSupportedException();
        }

        private sealed class Status : IIfcFileStatus
        {
            /// <summary>
            /// Always reports that there are no unsaved changes.
            /// </summary>
            public bool IfcFileHasChanged => false;
            public void OnFileClosed() { }
            public void OnFileOpened() { }
            public void OnFileSaved() { }
        }

        // Test input: the file dialog, where the user picks one file.
        private sealed class PickedFile : IOpenFileDialogService
        {
            private readonly string file;
            public PickedFile(string file) => this.file = file;
            /// <summary>
            /// The dialog is always confirmed with the one file.
            /// </summary>
            public OpenFileDialogResult OpenFileDialog(OpenFileDialogArgs args) => new OpenFileDialogResult(true, new[] { file });
        }

        private sealed class PassThrough : IIfcExceptionHandler
        {
            /// <summary>
            /// Runs the action directly, so any exception reaches the test.
            /// </summary>
            public void UsingIfcExceptionHandler(Action action) => action();
        }

        private sealed class Preferences : Dictionary<string, object>, IUserPreferenceService
        {
            /// <summary>
            /// User and project preferences share this one dictionary, so the test reads back what
            /// the command stored.
            /// </summary>
            public object GetPreference(string key, object defaultValue) => TryGetValue(key, out var value) ? value : defaultValue;
            public object GetUserPreference(string key, object defaultValue) => GetPreference(key, defaultValue);
            public void SetUserPreferenceValue(string key, object value) => this[key] = value;
            public void SetUserProjectPreferenceValue(string key, object value) => this[key] = value;
            /// <summary>
            /// The sub-folder form stores its value under "folder\key".
            /// </summary>
            public void SetUserPreferenceValue(string subRegFolder, string key, object value) => this[subRegFolder + "\\" + key] = value;
            public void DeleteUserProjectPreference(string keyName) => Remove(keyName);
        }

        private sealed class Registry : IExternalDataSourceRegistry
        {
            private readonly IExternalDataSource source;
            public Registry(IExternalDataSource source) => this.source = source;
            public WeakEvent ConnectionChanged { get; set; } = new WeakEvent();
            /// <summary>
            /// Connection state follows the single source.
            /// </summary>
            public bool IsConnected => source.IsConnected;
            public IExternalDataSource GetCurrent() => source;
            public IEnumerable<IExternalDataSource> GetAvailableDataSources() => new[] { source };
        }
    }
}
