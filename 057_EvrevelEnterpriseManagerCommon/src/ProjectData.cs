/*
 * Holds every setting of one project, such as its name, type, input and output paths, export
 * flags, orientation, URL parts, split options, pattern, attribute, property and module lists,
 * PDMS and EDMI settings, texture options, version and GUID strings. The public read/write
 * properties are what XmlSerializer writes and reads; ExportVRML is the one excluded. Reset
 * returns each setting to the value its field initializer gives, except SplitExpression. CopyFrom
 * calls Reset and then copies each setting from another instance. CompareTo sorts projects newest
 * first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evrevel.Enterprise.Manager.Common
{
    public class ProjectData : IComparable<ProjectData>
    {
        /// <summary>
        /// Enum.GetValues returns the members sorted by their underlying value, so the default is
        /// the member with the lowest number, not necessarily the first one written.
        /// </summary>
        private ZoneType projectType = (ZoneType)ZoneType.GetValues(typeof(ZoneType)).GetValue(0);
        private bool exportVRML = false;
        private string name = "";
        private string inputLocation = "";
        private string outputLocation = "";
        private bool exportOMX = true;
        private UpAxis orientationAxis = UpAxis.ZAxis;
        private Orientation orientationSystem = Orientation.RightHanded;
        private string urlStub = "";
        private string urlSuffix = "";
        private string urlDescription = "";
        private string collaborationServer = "";
        private bool splitProject = false;
        /// <summary>
        /// No initializer, so this is null on a new instance; after Reset it is an empty array
        /// instead.
        /// </summary>
        private string[] splitExpression;
        /// <summary>
        /// MinValue is the earliest possible date, so under CompareTo a project that never had its
        /// date set sorts after all dated ones.
        /// </summary>
        private DateTime creationDate = DateTime.MinValue;
        private List<ColorPattern> colorPatternList = new List<ColorPattern>();
        private List<AttributeProperty> attributePropertyList = new List<AttributeProperty>();
        private List<string> propertyList = new List<string>();
        private List<Module> modulesList = new List<Module>();
        private string _OMCFilename = "";
        private bool exportOMC = false;
        private bool fulLog = false;
        /// <summary>
        /// The PDMS and EDMI objects are created once and never replaced, because their setters
        /// copy into them; a reference taken from the getter stays current.
        /// </summary>
        private PDMSData pdmsSettings = new PDMSData();
        private EDMIData edmiSettings = new EDMIData();
        private Textures textureLocation = Textures.Embedded;
        private string textureURL = "";
        private UInt32 version = 0;
        private string newGUIDs = "";
        private string updatedGUIDs = "";
        private string deletedGUIDs = "";

        /// <summary>
        /// Not written to or read from XML, so a deserialized project always has false here.
        /// </summary>
        [XmlIgnore()]
        public bool ExportVRML
        {
            get { return exportVRML; }
            set { exportVRML = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The ZoneType for the project
        /// </summary>
        public ZoneType ProjectType
        {
            get { return projectType; }
            set { projectType = value; }
        }

        /// <summary>
        /// The input location contains location of the file to open.
        /// Remove the slash at the end if any.
        /// 
        /// Contains both 
        /// Directory name (e.x. "c:\\Projects\\")
        /// and file name ("File.wrl")
        /// </summary>
        public string InputLocation
        {
            get { return inputLocation; }
            // A null value passes through as null; otherwise trailing backslashes and slashes are
            // cut, so "c:\\Projects\\" is stored as "c:\\Projects" and "/" as "".
            set { inputLocation = ((value == null) ? null : value.TrimEnd(new Char[] { '\\', '/' })); }
        }

        /// <summary>
        /// The output location of the project.
        /// 
        /// Remove the slash at the end if any.
        /// </summary>
        public string OutputLocation
        {
            get { return outputLocation; }
            // Trims the same trailing separators as InputLocation, e.g. "out/" becomes "out", but
            // calls TrimEnd on the value without a null check.
            set { outputLocation = value.TrimEnd(new Char[] { '\\', '/' }); }
        }

        /// <summary>
        /// True (default) indicates an OMX file should be generated.
        /// </summary>
        public bool ExportOMX
        {
            get { return exportOMX; }
            set { exportOMX = value; }
        }

        public UpAxis OrientationAxis
        {
            get { return orientationAxis; }
            set { orientationAxis = value; }
        }

        public Orientation OrientationSystem
        {
            get { return orientationSystem; }
            set { orientationSystem = value; }
        }

        public string URLStub
        {
            get { return urlStub; }
            set { urlStub = value; }
        }

        public string URLSuffix
        {
            get { return urlSuffix; }
            set { urlSuffix = value; }
        }

        public string URLDescription
        {
            get { return urlDescription; }
            set { urlDescription = value; }
        }

        public string CollaborationServer
        {
            get { return collaborationServer; }
            set { collaborationServer = value; }
        }

        public bool SplitProject
        {
            get { return splitProject; }
            set { splitProject = value; }
        }

        public string[] SplitExpression
        {
            get { return splitExpression; }
            set { splitExpression = value; }
        }

        public DateTime CreationDate
        {
            get { return creationDate; }
            set { creationDate = value; }
        }

        public List<ColorPattern> ColorPatternList
        {
            get { return colorPatternList; }
            set { colorPatternList = value; }
        }

        public List<AttributeProperty> AttributePropertyList
        {
            get { return attributePropertyList; }
            set { attributePropertyList = value; }
        }
        
        public List<string> PropertyList
        {
            get { return propertyList; }
            set { propertyList = value; }
        }

        public List<Module> ModulesList
        {
            get { return modulesList; }
            set { modulesList = value; }
        }

        public PDMSData PDMSSettings
        {
            get { return pdmsSettings; }
            // Copies the given settings into the existing instance rather than storing the given
            // reference, so the caller's object and this project stay independent.
            set { pdmsSettings.CopyFrom(value); }
        }

        public EDMIData EDMISettings
        {
            get { return edmiSettings; }
            set { edmiSettings.CopyFrom(value); }
        }

        public string OMCFilename
        {
            get { return _OMCFilename; }
            set { _OMCFilename = value; }
        }

        public bool ExportOMC
        {
            get { return exportOMC; }
            set { exportOMC = value; }
        }

        public bool FulLog
        {
            get { return fulLog; }
            set { fulLog = value; }
        }

        public Textures TextureLocation
        {
            get { return textureLocation; }
            set { textureLocation = value; }
        }

        public string TextureURL
        {
            get { return textureURL; }
            set { textureURL = value; }
        }

        public UInt32 Version
        {
            get { return version; }
            set { version = value; }
        }

        public string NewGUIDs
        {
            get { return newGUIDs; }
            set { newGUIDs = value; }
        }

        public string UpdatedGUIDs
        {
            get { return updatedGUIDs; }
            set { updatedGUIDs = value; }
        }

        public string DeletedGUIDs
        {
            get { return deletedGUIDs; }
            set { deletedGUIDs = value; }
        }


        /// <summary>
        /// Resets the project settings to their defaults.
        /// </summary>
        public void Reset()
        {
            // Goes through the property setters, so the path trimming and the in-place clearing of
            // the PDMS and EDMI settings apply here too.
            ExportVRML = false;
            Name = "";
            ProjectType = (ZoneType)ZoneType.GetValues(typeof(ZoneType)).GetValue(0);
            OutputLocation = "";
            InputLocation = "";
            CreationDate = DateTime.MinValue;
            // The lists are emptied in place, so code holding a reference to one of them sees it
            // become empty.
            ColorPatternList.Clear();
            AttributePropertyList.Clear();
            PropertyList.Clear();
            OrientationAxis = UpAxis.ZAxis;
            OrientationSystem = Orientation.RightHanded;
            URLStub = "";
            URLSuffix = "";
            URLDescription = "";
            CollaborationServer = "";
            ModulesList.Clear();
            SplitProject = false;
            SplitExpression = new string[] { };
            PDMSSettings.Clear();
            EDMISettings.Clear();
            OMCFilename = "";
            ExportOMC = false;
            ExportOMX = true;
            FulLog = false;
            TextureLocation = Textures.Embedded;
            TextureURL = "";
            // All GUID lists are cleared.
            Version = 0;
            newGUIDs = "";
            updatedGUIDs = "";
            deletedGUIDs = "";
        }

        public void CopyFrom(ProjectData source)
        {
            // Reset first so the AddRange calls below start from empty lists; without it, the
            // source's items would be appended to this project's old ones.
            Reset();
            ExportVRML = source.ExportVRML;
            Name = source.Name;
            ProjectType = source.ProjectType;
            OutputLocation = source.OutputLocation;
            InputLocation = source.InputLocation;
            CreationDate = source.CreationDate;
            // AddRange copies element references, not the elements, so both projects share the
            // same ColorPattern objects and any other reference-type items.
            ColorPatternList.AddRange(source.ColorPatternList);
            AttributePropertyList.AddRange(source.AttributePropertyList);
            PropertyList.AddRange(source.PropertyList);
            OrientationAxis = source.OrientationAxis;
            OrientationSystem = source.OrientationSystem;
            URLStub = source.URLStub;
            URLSuffix = source.URLSuffix;
            URLDescription = source.URLDescription;
            CollaborationServer = source.CollaborationServer;
            ModulesList.AddRange(source.ModulesList);
            SplitProject = source.SplitProject;
            // When the source's array is null, this keeps the empty array that Reset set.
            if (source.SplitExpression != null)
            {
                // A fresh array of the same length, so replacing an entry in one project's array
                // does not change the other's; the strings themselves are immutable.
                this.SplitExpression = new string[source.SplitExpression.Length];
                source.SplitExpression.CopyTo(this.SplitExpression, 0);
            }
            // Runs through the setters, which call CopyFrom on the objects this project already
            // owns.
            PDMSSettings = source.PDMSSettings;
            EDMISettings = source.EDMISettings;
            OMCFilename = source.OMCFilename;
            ExportOMC = source.ExportOMC;
            ExportOMX = source.ExportOMX;
            TextureLocation = source.TextureLocation;
            TextureURL = source.TextureURL;
            Version = source.Version;
            // FulLog and all GUID lists are copied as well.
            FulLog = source.FulLog;
            this.newGUIDs = source.NewGUIDs;
            this.updatedGUIDs = source.UpdatedGUIDs;
            this.deletedGUIDs = source.DeletedGUIDs;
        }

        /// <summary>
        /// Orders ProjectData by creationDate, newest first.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(ProjectData other)
        {
            // DateTime.CompareTo gives a positive result when this date is later; negating it
            // makes the later project compare as smaller, so List.Sort places it first. The
            // negation cannot overflow because DateTime.CompareTo only returns -1, 0 or 1.
            return -CreationDate.CompareTo(other.CreationDate);
        }
    }    
}
