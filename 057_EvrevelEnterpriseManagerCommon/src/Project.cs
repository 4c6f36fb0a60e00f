/*
 * Wraps one conversion project: its settings in a ProjectData, the list of input entries to
 * process, and child projects built by splitting those inputs by folder or by PDMS site pattern.
 * Each split moves entries out of this project's input list into new subprojects. Each subproject
 * gets a copy of this project's ProjectData with its locations, name and relative root path
 * rewritten, and its list ends with a post-processing entry. The other methods forward to a native
 * library through static delegates and the nativeProject handle, exporting lists into the project
 * database or reading them back as CSV text. SetUpNativeMethods must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Evrevel.Enterprise.Manager.Common
{
    public class Project
    {
        /// <summary>
        /// The data field initializer has already run when this body executes, so ResetData works
        /// on a fresh ProjectData; the native handle stays IntPtr.Zero until a caller assigns
        /// NativeProject.
        /// </summary>
        public Project()
        {
            nativeProject = IntPtr.Zero;
            ResetData();
        }

        /// <summary>
        /// Copies the given settings into this project's own ProjectData through the Data setter
        /// rather than keeping the caller's instance; ResetData is not called here.
        /// </summary>
        public Project( ProjectData data )
        {
            nativeProject = IntPtr.Zero;
            this.Data = data;
        }

        public void ResetData()
        {
            Data.Reset();
        }

        /// <summary>
        /// Created once and never replaced: the Data setter copies values into it, so any reference
        /// obtained from Data stays tied to this project's settings.
        /// </summary>
        private ProjectData data = new ProjectData();
        public ProjectData Data
        {
            get { return data; }
            set { data.CopyFrom( value ); }
        }

        public WireframeGenerationType ExportWired;
        public bool ExportWireframeForFailed;
        public bool ExceptionHappened;
        public bool StoreMapping;
        public int TrianglesLimit;

        /// <summary>
        /// Entries this project will process; the split methods move items from here into
        /// subprojects, and AddPostProcess appends the closing post-processing entry.
        /// </summary>
        private List<InputData> inputData = new List<InputData>();
        public List<InputData> InputData
        {
            get { return inputData; }
        }

        /// <summary>
        /// Child projects filled by the split methods; each split clears this list first, so
        /// earlier subprojects are discarded.
        /// </summary>
        private List<Project> subprojects = new List<Project>();
        public List<Project> Subprojects
        {
            get { return subprojects; }
        }

        public List<SectionTask> SectionTasks = new List<SectionTask>();

        /// <summary>
        /// File name of the project database inside an output folder; DatabaseFileName joins it to
        /// OutputLocation, e.g. output "C:\out" gives "C:\out\project.db".
        /// </summary>
        private const string kProjectFilename = "project.db";
        public static string ProjectFilename
        {
            get { return kProjectFilename; }
        }
        public string DatabaseFileName
        {
            get { return Path.Combine(data.OutputLocation, kProjectFilename); }
        }

        private DateTime startTime;
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        private DateTime stopTime;
        public DateTime StopTime
        {
            get { return stopTime; }
            set { stopTime = value; }
        }

        /// <summary>
        /// Filled from the database by ReadProjectInfoFromDB.
        /// </summary>
        private int version;
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Encodes the up axis and handedness as two letters, e.g. ZAxis with RightHanded gives
        /// "ZR"; an enum value outside the listed cases contributes no letter, so the result can be
        /// shorter.
        /// </summary>
        public string OrientationString
        {
            get
            {
                string result = "";

                // axis
                switch (data.OrientationAxis)
                {
                    case UpAxis.XAxis:
                        result = "X";
                        break;
                    case UpAxis.YAxis:
                        result = "Y";
                        break;
                    case UpAxis.ZAxis:
                        result = "Z";
                        break;
                }

                // handedness
                switch (data.OrientationSystem)
                {
                    case Orientation.LeftHanded:
                        result = result + "L";
                        break;
                    case Orientation.RightHanded:
                        result = result + "R";
                        break;
                }

                return result;
            }
            set
            {
                // Strings shorter than two characters fall back to Z axis, right-handed. Otherwise
                // only the first two characters count, compared after ToUpper, so "yl" and "YLX"
                // both give Y axis, left-handed, and an unknown letter defaults to Z or
                // right-handed.
                if (value.Length > 1)
                {
                    switch (value.ToUpper()[0])
                    {
                        case 'X':
                            data.OrientationAxis = UpAxis.XAxis;
                            break;
                        case 'Y':
                            data.OrientationAxis = UpAxis.YAxis;
                            break;
                        case 'Z':
                            data.OrientationAxis = UpAxis.ZAxis;
                            break;
                        default:
                            data.OrientationAxis = UpAxis.ZAxis;
                            break;
                    }
                    switch (value.ToUpper()[1])
                    {
                        case 'L':
                            data.OrientationSystem = Orientation.LeftHanded;
                            break;
                        case 'R':
                            data.OrientationSystem = Orientation.RightHanded;
                            break;
                        default:
                            data.OrientationSystem = Orientation.RightHanded;
                            break;
                    }
                }
                else
                {
                    data.OrientationAxis = UpAxis.ZAxis;
                    data.OrientationSystem = Orientation.RightHanded;
                }

            }
        }

        /// <summary>
        /// True only when OutputLocation is exactly the string ":memory:", compared
        /// case-sensitively.
        /// </summary>
        public bool IsTemporary
        {
            get
            {
                return data.OutputLocation.Equals(":memory:");
            }
        }

        public string GeometryDirectory
        {
            get
            {
                return System.IO.Path.Combine(Data.OutputLocation, StringConstants.DirectoryNames.Geometry);
            }
        }

        /// <summary>
        /// Relative path from this project's output folder back up to its parent's, as "../"
        /// segments set by the split methods; empty for a project that was not split off.
        /// </summary>
        private string rootProject = "";
        public string RootProject
        {
            get { return rootProject; }
            set { rootProject = value; }
        }

        /// <summary>
        /// Appends a "Post-processing" entry when the last input is not already one, or whenever
        /// subprojects exist; with no inputs and no subprojects nothing is added. The split methods
        /// call it on new subprojects, which have no subprojects of their own, so there only the
        /// last-entry test decides.
        /// </summary>
        public void AddPostProcess()
        {
            if ((inputData.Count > 0 && inputData[inputData.Count - 1].Type != InputDataType.PostProcess) || Subprojects.Count > 0)
            {
                InputData data = new InputData("Post-processing", InputDataType.PostProcess);
                inputData.Add(data);
            }
        }

        /// <summary>
        /// Returns one "../" per directory separator in the part of folder beyond root. E.g. root
        /// "C:\out\" and folder "C:\out\a\b": the trailing separator is trimmed from root first so
        /// it is not counted, the tail "\a\b" holds two separators, and the result is "../../". A
        /// folder not starting with root, or equal to it, yields an empty string.
        /// </summary>
        private static string GetRelativePath(string root, string folder)
        {
            if (root.EndsWith("/") || root.EndsWith("\\"))
                root = root.Remove(root.Length - 1);
            if (folder.EndsWith("/") || folder.EndsWith("\\"))
                folder = folder.Remove(folder.Length - 1);

            if (!folder.StartsWith(root))
                return "";  // not a sub-folder, return empty string.

            string result = "";
            // for each directory component in the folder string, prepend an up directory at. "../" on the result.
            for (int i = root.Length; i < folder.Length; ++i)
            {
                if (folder[i] == '/' || folder[i] == '\\')
                    result += "../";
            }
            return result;
        }

        /// <summary>
        /// Groups each file entry whose directory lies under InputLocation into one subproject per
        /// directory, matched case-insensitively against subprojects already made, and removes it
        /// from this list; all other entries stay here.
        /// </summary>
        public void SplitProjectByFolders()
        {
            subprojects.Clear();
            // The index only advances when nothing is removed, because RemoveAt shifts the next
            // entry into position i.
            for (int i = 0; i < inputData.Count; )
            {
                string folderName = Path.GetDirectoryName(inputData[i].Path);
                if (inputData[i].IsFile && folderName.StartsWith(data.InputLocation))
                {
                    Project project = null;
                    foreach (Project p in subprojects)
                    {
                        if (p.Data.InputLocation.Equals(folderName, StringComparison.OrdinalIgnoreCase))
                        {
                            project = p;
                            break;
                        }
                    }
                    if (project == null)
                    {
                        // A new subproject copies this project's settings and then overrides them.
                        // E.g. InputLocation "C:\in" with a file in "C:\in\a" gives OutputLocation
                        // "C:\out" + "\a", RootProject "../" and Name "a". The Data setter copied
                        // into the child's own object, so these writes leave this project
                        // unchanged.
                        project = new Project();
                        project.Data = data;
                        project.Data.InputLocation = folderName;
                        project.Data.OutputLocation = data.OutputLocation + folderName.Substring(data.InputLocation.Length);
                        project.RootProject = GetRelativePath(data.OutputLocation, project.Data.OutputLocation);
                        project.Data.Name = Path.GetFileName(folderName);
                        subprojects.Add(project);
                    }
                    project.InputData.Add(inputData[i]);
                    inputData.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // Post-processing is added only after all files are collected, so it stays the last
            // entry of each subproject.
            foreach (Project p in subprojects)
            {
                p.AddPostProcess();
            }
        }

        /// <summary>
        /// Makes one subproject per listed folder that starts with InputLocation, even if no file
        /// matches, and moves into it only files whose directory equals that folder
        /// case-insensitively. Files in deeper subfolders stay here, and folders outside
        /// InputLocation are ignored.
        /// </summary>
        public void SplitProjectByFolders(List<string> folders)
        {
            Subprojects.Clear();
            foreach (string folder in folders)
            {
                if (folder.StartsWith(data.InputLocation))
                {
                    Project project = new Project();
                    project.Data = Data;
                    project.Data.InputLocation = folder;
                    project.Data.OutputLocation = data.OutputLocation + folder.Substring(data.InputLocation.Length);
                    project.RootProject = GetRelativePath(data.OutputLocation, project.Data.OutputLocation);
                    project.Data.Name = Path.GetFileName(folder);

                    for (int i = 0; i < inputData.Count; )
                    {
                        if (inputData[i].IsFile && folder.Equals(Path.GetDirectoryName(inputData[i].Path), StringComparison.OrdinalIgnoreCase))
                        {
                            project.InputData.Add(inputData[i]);
                            inputData.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }

                    // Adds nothing for a folder that received no files, since that project has
                    // neither inputs nor subprojects.
                    project.AddPostProcess();
                    subprojects.Add(project);
                }
            }
        }

        /// <summary>
        /// Replaces the input list with subprojects keyed by a name derived from each PDMS site
        /// entry's path, and gives each site's children that have Process set to the matching
        /// subproject. Non-site entries and the site entries themselves are dropped when inputData
        /// is cleared at the end.
        /// </summary>
        public void SplitPdmsProject(string[] patternArray)
        {
            Subprojects.Clear();
            Dictionary<string, Project> added = new Dictionary<string, Project>();
            foreach (InputData sites in inputData)
            {
                if (sites.IsPdmsSite)
                {
                    // build pdms site path
                    string path = sites.Path;
                    string value = "";
                    // With no patterns each site path is its own key, so every distinct path gets
                    // its own subproject.
                    if (patternArray.Length == 0)
                    {
                        // pattern array is empty : default behavior
                        value = path;
                    }
                    else
                    {
                        bool find = false;
                        // Patterns are tried in order and the first that matches wins; empty
                        // patterns are skipped. Replace rewrites each match with capture group 1
                        // while unmatched text of the path stays, e.g. pattern "^(\w+)/.*" on
                        // "AB/C" yields "AB".
                        foreach (string pattern in patternArray)
                        {
                            if (pattern.Length == 0)
                                continue;

                            try
                            {
                                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
                                if (regex.IsMatch(path))
                                {
                                    value = regex.Replace(path, "$1");
                                    find = true;
                                    break;
                                }

                            }
                            catch (Exception)
                            {
                                // A pattern that fails to compile throws from the Regex
                                // constructor; the method then clears both the subprojects and the
                                // input list and returns, leaving nothing to process.
                                Subprojects.Clear();
                                inputData.Clear();
                                return;
                            } 
                        }
                        // Sites that no pattern matches share one subproject named "other".
                        if (!find)
                            value = "other";
                    }

                    Project project;
                    // The dictionary keeps one subproject per key, so sites that map to the same
                    // key merge their children.
                    if (!added.TryGetValue(value, out project))
                    {
                        project = new Project();
                        project.Data = Data;
                        // Output folder is the parent output, a backslash and the key, e.g.
                        // "C:\out" and "AB" give "C:\out\AB" with RootProject "../"; unlike the
                        // folder splits, InputLocation stays the parent's.
                        project.Data.OutputLocation = data.OutputLocation + "\\" + value;
                        project.RootProject = GetRelativePath(data.OutputLocation, project.Data.OutputLocation);
                        project.Data.Name = value;
                        Subprojects.Add(project);
                        added.Add(value, project);
                    }

                    foreach (InputData input in sites.Children)
                    {
                        if (input.Process)
                            project.inputData.Add(input);
                    }
                }
            }
            inputData.Clear();

            // Post-processing is appended after all sites are distributed so it stays last in each
            // subproject.
            foreach (Project project in subprojects)
                project.AddPostProcess();
        }

        /// <summary>
        /// Runs on the current NativeProject handle; like every native wrapper here it needs
        /// SetUpNativeMethods called first, since until then the static delegate is null.
        /// </summary>
        public void UpdateDatabaseFromGeometryExport()
        {
            UpdateDatabaseFromGeometryExportNative(nativeProject);
        }

        public void CreateIndices()
        {
            CreateIndicesNative(NativeProject);
        }

        /// <summary>
        /// Sends each colour pattern to the native project, turning the wildcards ? and * into _
        /// and %, and scaling each 0–255 channel to 0–1, e.g. R 128 becomes about 0.502. Nothing is
        /// sent when the list is null.
        /// </summary>
        public void ExportColorPatterns()
        {
            if (data.ColorPatternList == null) return;
            foreach (ColorPattern cp in data.ColorPatternList)
            {
                string pattern = cp.Pattern.Replace('?', '_').Replace('*', '%');
                InsertColorPattern(nativeProject, (int)cp.AttributeType, cp.AttributeName, pattern, cp.ColorValue.R / 255.0f, cp.ColorValue.G / 255.0f, cp.ColorValue.B / 255.0f);
            }
        }

        /// <summary>
        /// Converts wildcards the same way and writes the result back into each AttributeProperty,
        /// so the list then holds the stored form; an empty value is replaced by "%". A second call
        /// leaves values unchanged because converted text holds no ? or *.
        /// </summary>
        public void ExportAttributeProperties()
        {
            if (data.AttributePropertyList == null) return;
            foreach (AttributeProperty cp in data.AttributePropertyList)
            {
                string value;
                if (cp.Value.Length > 0)
                    value = cp.Value.Replace('?', '_').Replace('*', '%');
                else
                    value = "%";
                cp.Value = value;
                InsertAttributeProperty(nativeProject, (int)cp.Type, cp.Name, value, (int)cp.Role);
            }
        }

        /// <summary>
        /// Empty keys are skipped; every other key is passed as it is.
        /// </summary>
        public void ExportProperties()
        {
            if (data.PropertyList == null) return;
            foreach (string p in data.PropertyList)
            {
                if (p.Length > 0)
                    InsertPlantItemPropertyKey(nativeProject, p);
            }
        }

        /// <summary>
        /// Every module is inserted under the same areaId with its bounding-box centre and size.
        /// </summary>
        public void ExportModules(int areaId)
        {
            if (data.ModulesList == null) return;
            foreach (Module module in data.ModulesList)
                InsertModule(nativeProject, areaId, module.Name, module.BBCenterX, module.BBCenterY, module.BBCenterZ, module.BBSizeX, module.BBSizeY, module.BBSizeZ);
        }

        /// <summary>
        /// Clears the colour pattern list, then refills it from CSV text the native library
        /// produces for the given database file; an empty file name leaves the list empty.
        /// </summary>
        public void ReadColorPatternsFromDB(string dbFileName)
        {
            data.ColorPatternList.Clear();
            if (dbFileName.Length <= 0) return;
            // The first call, with a null buffer and size 0, gives the size used to allocate, plus
            // 100 bytes of slack. The second call fills the buffer, which is read as a
            // NUL-terminated ANSI string and freed before parsing.
            int bufferSize = GetCSVColorPatterns(dbFileName, IntPtr.Zero, 0) + 100;
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(bufferSize);
            GetCSVColorPatterns(dbFileName, buffer, bufferSize);
            string projectString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(buffer);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(buffer);
            // Text of zero or one character cannot hold a header and a row, so the list stays
            // empty.
            if (projectString.Length <= 1) return;
            StringReader reader = new StringReader(projectString);
            char[] comma = { ',' };
            string headerRow = reader.ReadLine();
            // Columns are found by header name, so their order in the CSV does not matter and
            // unknown columns are ignored.
            string[] headers = headerRow.Split(comma);
            string row;
            while ((row = reader.ReadLine()) != null)
            {
                string[] entries = row.Split(comma);
                int attrType = 0;
                string attribute = "";
                string pattern = "";
                // Missing or unparsable fields keep 0 or empty, as TryParse writes 0 on failure;
                // colour components use the invariant culture, so "0.5" parses the same under any
                // locale.
                float red = 0.0f;
                float green = 0.0f;
                float blue = 0.0f;
                for (int i = 0; i < entries.Length; ++i)
                {
                    switch (headers[i])
                    {
                        case "attr_type": Int32.TryParse(entries[i], out attrType); break;
                        case "attribute": attribute = entries[i]; break;
                        case "pattern": pattern = entries[i]; break;
                        case "red": Single.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out red); break;
                        case "green": Single.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out green); break;
                        case "blue": Single.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out blue); break;
                    }
                }
                // Rows with fewer than two fields, such as a trailing empty line that splits into
                // one empty entry, are skipped. Channels are scaled back by 255 and truncated,
                // e.g. 0.502 gives 128.
                if (entries.Length > 1)
                {
                    System.Drawing.Color v = System.Drawing.Color.FromArgb((int)(red * 255), (int)(green * 255), (int)(blue * 255));
                    data.ColorPatternList.Add(new ColorPattern((AttributeType)attrType, attribute, pattern, v));
                }
            }
        }

        /// <summary>
        /// Same two-call buffer and header-driven CSV parsing as ReadColorPatternsFromDB, filling
        /// AttributePropertyList from the attr_type, attribute, value and role columns.
        /// </summary>
        public void ReadAttributePropertiesFromDB(string dbFileName)
        {
            data.AttributePropertyList.Clear();
            if (dbFileName.Length <= 0) return;
            int bufferSize = GetCSVAttributeProperties(dbFileName, IntPtr.Zero, 0) + 100;
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(bufferSize);
            GetCSVAttributeProperties(dbFileName, buffer, bufferSize);
            string projectString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(buffer);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(buffer);
            if (projectString.Length <= 1) return;
            StringReader reader = new StringReader(projectString);
            char[] comma = { ',' };
            string headerRow = reader.ReadLine();
            string[] headers = headerRow.Split(comma);
            string row;
            while ((row = reader.ReadLine()) != null)
            {
                string[] entries = row.Split(comma);
                int attrType = 0;
                string attribute = "";
                string value = "";
                int role = 0;
                for (int i = 0; i < entries.Length; ++i)
                {
                    switch (headers[i])
                    {
                        case "attr_type": Int32.TryParse(entries[i], out attrType); break;
                        case "attribute": attribute = entries[i]; break;
                        case "value": value = entries[i]; break;
                        case "role": Int32.TryParse(entries[i], out role); break;
                    }
                }
                if (entries.Length > 1)
                    data.AttributePropertyList.Add(new AttributeProperty(attribute,value,(AttributeRole) role,(AttributeType) attrType));
            }
        }

        /// <summary>
        /// Same two-call buffer and header-driven parsing for property keys, but a row is kept
        /// whenever its key column is non-empty, even when it has a single field.
        /// </summary>
        public void ReadPropertiesFromDB(string dbFileName)
        {
            data.PropertyList.Clear();
            if (dbFileName.Length <= 0) return;
            int bufferSize = GetCSVProperies(dbFileName, IntPtr.Zero, 0) + 100;
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(bufferSize);
            GetCSVProperies(dbFileName, buffer, bufferSize);
            string projectString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(buffer);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(buffer);
            if (projectString.Length <= 1) return;
            StringReader reader = new StringReader(projectString);
            char[] comma = { ',' };
            string headerRow = reader.ReadLine();
            string[] headers = headerRow.Split(comma);
            string row;
            while ((row = reader.ReadLine()) != null)
            {
                string[] entries = row.Split(comma);
                string key = "";
                for (int i = 0; i < entries.Length; ++i)
                {
                    switch (headers[i])
                    {
                        case "key": key = entries[i]; break;
                    }
                }
                if (key.Length > 0)
                    data.PropertyList.Add(key);
            }
        }

        /// <summary>
        /// Same parsing for modules; bounding-box values are read as doubles with the invariant
        /// culture and stay 0.0 when absent or unparsable.
        /// </summary>
        public void ReadModulesFromDB(string dbFileName)
        {
            data.ModulesList.Clear();
            if (dbFileName.Length <= 0) return;
            int bufferSize = GetCSVModules(dbFileName, IntPtr.Zero, 0) + 100;
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(bufferSize);
            GetCSVModules(dbFileName, buffer, bufferSize);
            string projectString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(buffer);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(buffer);
            if (projectString.Length <= 1) return;
            StringReader reader = new StringReader(projectString);
            char[] comma = { ',' };
            string headerRow = reader.ReadLine();
            string[] headers = headerRow.Split(comma);
            string row;
            while ((row = reader.ReadLine()) != null)
            {
                string[] entries = row.Split(comma);
                string name = "";
                double bbCenterX = 0.0;
                double bbCenterY = 0.0;
                double bbCenterZ = 0.0;
                double bbSizeX = 0.0;
                double bbSizeY = 0.0;
                double bbSizeZ = 0.0;
                for (int i = 0; i < entries.Length; ++i)
                {
                    switch (headers[i])
                    {
                        case "name": name = entries[i]; break;
                        case "bbox_center_x": Double.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out bbCenterX); break;
                        case "bbox_center_y": Double.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out bbCenterY); break;
                        case "bbox_center_z": Double.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out bbCenterZ); break;
                        case "bbox_size_x": Double.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out bbSizeX); break;
                        case "bbox_size_y": Double.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out bbSizeY); break;
                        case "bbox_size_z": Double.TryParse(entries[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out bbSizeZ); break;
                    }
                }
                if (entries.Length > 1)
                    data.ModulesList.Add(new Module(name, bbCenterX, bbCenterY, bbCenterZ, bbSizeX, bbSizeY, bbSizeZ));
            }
        }

        public int GetProjectModelVersion()
        {
            return GetProjectVersion(nativeProject);
        }

        public int PlantItemPropertyId(string propertyName)
        {
            return GetPlantItemPropertyId(nativeProject, propertyName);
        }

        /// <summary>
        /// Reads name, input location and orientation into 512-byte buffers, and version and
        /// project type into 8-byte buffers whose first four bytes are read as Int32. Orientation
        /// goes through OrientationString, so a value shorter than two characters gives Z axis,
        /// right-handed. Enum.ToObject also accepts numbers with no named ZoneType member. All five
        /// buffers are freed afterwards.
        /// </summary>
        public void ReadProjectInfoFromDB(string dbFileName)
        {
            const int length = 512;
            // untyped memory cannot be marsheled, therefore allocate memory the hard way
            IntPtr pname = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(length);
            IntPtr pinputLocation = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(length);
            IntPtr porientation = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(length);
            IntPtr pversion = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(8);
            IntPtr pprojectType = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(8);

            GetProjectInfo(dbFileName, pname, length, pinputLocation, length, porientation, length, pversion, pprojectType);

            data.Name = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pname);
            data.InputLocation = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pinputLocation);
            OrientationString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(porientation);
            Version = System.Runtime.InteropServices.Marshal.ReadInt32(pversion);
            int projectType = System.Runtime.InteropServices.Marshal.ReadInt32(pprojectType);
            data.ProjectType = (ZoneType)Enum.ToObject(typeof(ZoneType), projectType);

            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pname);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pinputLocation);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(porientation);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pversion);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pprojectType);
        }

        /// <summary>
        /// Passes true as the second argument for every project type except OMX.
        /// </summary>
        public bool ConvertV1toV2Model()
        {
            return ConvertV1toV2Database(nativeProject, data.ProjectType != ZoneType.OMX);
        }

        public bool ConvertV1toV2ModelFile(string dbFileName)
        {
            return ConvertV1toV2DatabaseFile(dbFileName);
        }

        public void InsertToSubproject(int areaId, string areaPath)
        {
            InsertSubProject(nativeProject, areaId, areaPath);
        }

        public void MergeToSearchTable(int areaId, string areaDbFileName)
        {
            MergeSearchTable(nativeProject, areaId, areaDbFileName);
        }

        public void UpdateSystemFromLineLabel()
        {
            UpdateModelsSystem(nativeProject);
        }

        /// <summary>
        /// Handle passed to every instance-level native call; this class never creates or releases
        /// it, callers assign it through NativeProject.
        /// </summary>
        private IntPtr nativeProject;
        public IntPtr NativeProject
        {
            get { return nativeProject; }
            set { nativeProject = value; }
        }

        /// <summary>
        /// Delegate types matching the native exports, each with one static field shared by all
        /// Project instances; the fields are null until SetUpNativeMethods assigns them.
        /// </summary>
        private delegate int GetProjectVersionMethod(IntPtr project);
        private static GetProjectVersionMethod GetProjectVersion;
        private delegate void UpdateDatabaseFromGeometryExportMethod(IntPtr project);
        private static UpdateDatabaseFromGeometryExportMethod UpdateDatabaseFromGeometryExportNative;
        private delegate void CreateIndicesMethod(IntPtr project);
        private static CreateIndicesMethod CreateIndicesNative;
        private delegate void InsertColorPatternMethod(IntPtr project, int type, string attribute, string pattern, float red, float green, float blue);
        private static InsertColorPatternMethod InsertColorPattern;
        private delegate void InsertAttributePropertyMethod(IntPtr project, int type, string attribute, string value, int role);
        private static InsertAttributePropertyMethod InsertAttributeProperty;
        private delegate void InsertPlantItemPropertyKeyMethod(IntPtr project, string key);
        private static InsertPlantItemPropertyKeyMethod InsertPlantItemPropertyKey;
        private delegate int GetPlantItemPropertyIdMethod(IntPtr project, string propertyName);
        private static GetPlantItemPropertyIdMethod GetPlantItemPropertyId;
        private delegate void InsertModuleMethod(IntPtr project, int areaId, string name, double BBCenterX, double BBCenterY, double BBCenterZ, double BBSizeX, double BBSizeY, double BBSizeZ);
        private static InsertModuleMethod InsertModule;
        private delegate int GetCSVColorPatternsMethod(string dbFileName, IntPtr buffer, int bufferSize);
        private static GetCSVColorPatternsMethod GetCSVColorPatterns;
        private delegate int GetCSVAttributePropertiesMethod(string dbFileName, IntPtr buffer, int bufferSize);
        private static GetCSVAttributePropertiesMethod GetCSVAttributeProperties;
        private delegate int GetCSVProperiesMethod(string dbFileName, IntPtr buffer, int bufferSize);
        private static GetCSVProperiesMethod GetCSVProperies;
        private delegate int GetCSVModulesMethod(string dbFileName, IntPtr buffer, int bufferSize);
        private static GetCSVModulesMethod GetCSVModules;
        private delegate void GetProjectInfoMethod(string dbFileName, IntPtr name, int nameSize, IntPtr inputLocation, int inputLocationSize, IntPtr orientation, int orientationSize, IntPtr version, IntPtr projectType);
        private static GetProjectInfoMethod GetProjectInfo;
        private delegate bool ConvertV1toV2DatabaseMethod(IntPtr project, Boolean fixXmpId);
        private static ConvertV1toV2DatabaseMethod ConvertV1toV2Database;
        private delegate bool ConvertV1toV2DatabaseFileMethod(string dbFileName);
        private static ConvertV1toV2DatabaseFileMethod ConvertV1toV2DatabaseFile;
        private delegate void InsertSubProjectMethod(IntPtr project, int subprojectId, string path);
        private static InsertSubProjectMethod InsertSubProject;
        private delegate void MergeSearchTableMethod(IntPtr project, int areaId, string dbFileName);
        private static MergeSearchTableMethod MergeSearchTable;
        private delegate void UpdateModelsSystemMethod(IntPtr project);
        private static UpdateModelsSystemMethod UpdateModelsSystem;

        /// <summary>
        /// Looks up each export by name in the loaded library and wraps its address in a delegate
        /// of the matching type. Call it with the library handle before using any native wrapper;
        /// every instance then uses these delegates.
        /// </summary>
        public static void SetUpNativeMethods(IntPtr dllHandle)
        {
            IntPtr pointerToMethod = NativeCode.GetProcAddress(dllHandle, "GetProjectVersion");
            Project.GetProjectVersion = (GetProjectVersionMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(GetProjectVersionMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "UpdateDatabaseFromGeometryExport");
            Project.UpdateDatabaseFromGeometryExportNative = (UpdateDatabaseFromGeometryExportMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(UpdateDatabaseFromGeometryExportMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "CreateIndices");
            Project.CreateIndicesNative = (CreateIndicesMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(CreateIndicesMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "InsertColorPattern");
            Project.InsertColorPattern = (InsertColorPatternMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(InsertColorPatternMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "InsertAttributeProperty");
            Project.InsertAttributeProperty = (InsertAttributePropertyMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(InsertAttributePropertyMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "InsertPlantItemPropertyKey");
            Project.InsertPlantItemPropertyKey = (InsertPlantItemPropertyKeyMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(InsertPlantItemPropertyKeyMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "GetPlantItemPropertyId");
            Project.GetPlantItemPropertyId = (GetPlantItemPropertyIdMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(GetPlantItemPropertyIdMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "InsertModule");
            Project.InsertModule = (InsertModuleMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(InsertModuleMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "GetCSVColorPatterns");
            Project.GetCSVColorPatterns = (GetCSVColorPatternsMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(GetCSVColorPatternsMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "GetCSVAttributeProperties");
            Project.GetCSVAttributeProperties = (GetCSVAttributePropertiesMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(GetCSVAttributePropertiesMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "GetCSVProperies");
            Project.GetCSVProperies = (GetCSVProperiesMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(GetCSVProperiesMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "GetCSVModules");
            Project.GetCSVModules = (GetCSVModulesMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(GetCSVModulesMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "GetProjectInfo");
            Project.GetProjectInfo = (GetProjectInfoMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(GetProjectInfoMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "ConvertV1toV2Database");
            Project.ConvertV1toV2Database = (ConvertV1toV2DatabaseMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(ConvertV1toV2DatabaseMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "ConvertV1toV2DatabaseFile");
            Project.ConvertV1toV2DatabaseFile = (ConvertV1toV2DatabaseFileMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(ConvertV1toV2DatabaseFileMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "InsertSubProject");
            Project.InsertSubProject = (InsertSubProjectMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(InsertSubProjectMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "MergeSearchTable");
            Project.MergeSearchTable = (MergeSearchTableMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(MergeSearchTableMethod));
            pointerToMethod = NativeCode.GetProcAddress(dllHandle, "UpdateModelsSystem");
            Project.UpdateModelsSystem = (UpdateModelsSystemMethod)Marshal.GetDelegateForFunctionPointer(pointerToMethod, typeof(UpdateModelsSystemMethod));

        }
    }
}
