/*
 * Writes the XML project files into the output location. It writes search.omx when the project has
 * subprojects, then always writes <Name>.omx. The main file holds a grid object whose optional
 * attributes appear only when the matching setting is non-empty, or when a geometry file exists.
 * Values are escaped with SecurityElement.Escape.
 */
using System;
using System.IO;
using System.Security;
using System.Text;
using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
    class CreateProjectFilePostProcessor
    {
        private InputData item;
        private Project project;
        private Database db;

        public CreateProjectFilePostProcessor(InputData item, Project project, Database db)
        {
            this.item = item;
            this.project = project;
            this.db = db;
        }

        internal bool Process(ProcessController controller)
        {
            Logger.Message(controller.Status = item.Description = "Writing project file");
            // CreateSearchOMX returns nothing. The result of Process comes only from CreateOMX.
            if (project.Subprojects.Count > 0)
            {
                CreateSearchOMX();
            }
            return CreateOMX();
        }

        private bool CreateOMX()
        {
            // With Name "Site" and OutputLocation C:\out, the path is C:\out\Site.omx.
            string projectOMX = Path.Combine(project.Data.OutputLocation, project.Data.Name + ".omx");
            // Passing false overwrites any existing file. The encoding is UTF-8, which matches the
            // XML declaration written next.
            using (var sw = new StreamWriter(projectOMX, false, Encoding.UTF8))
            {
                // The header already contains its own line breaks and leaves the element open for
                // the attribute lines that follow. Escape turns "A&B" into "A&amp;B".
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<EvrevelEnterprise>\n  <ParametricObject Class=\"OEGGridObject\">\n    <Mapper Class=\"OEGGridMapper\"/>\n    <Attribute type=\"String\" name=\"Area\" value=\"{0}\"/>", SecurityElement.Escape(project.Data.Name));
                // The file is checked on disk with a backslash path, but written into the XML with
                // a forward slash.
                if (File.Exists(Path.Combine(project.Data.OutputLocation, @"geometry\" + project.Data.Name + ".oeg")))
                {
                    sw.WriteLine(@"    <Attribute type=""String"" name=""FileName"" value=""{0}""/>", SecurityElement.Escape(@"geometry/" + project.Data.Name + ".oeg"));
                }
                if (project.RootProject.Length > 0)
                {
                    // RootProject is joined directly to "project.db" with no separator, so it must
                    // end with its own separator. For example, "../" gives "../project.db".
                    sw.WriteLine(@"    <Attribute type=""String"" name=""SearchDatabase"" value=""{0}""/>", SecurityElement.Escape(project.RootProject + "project.db"));
                }
                if (project.Data.CollaborationServer.Length > 0)
                {
                    sw.WriteLine(@"    <Attribute type=""String"" name=""CollaborationServerUrl"" value=""{0}""/>", SecurityElement.Escape(project.Data.CollaborationServer));
                }
                if (project.Data.URLStub.Length > 0)
                {
                    sw.WriteLine(@"    <Attribute type=""String"" name=""URLStub"" value=""{0}""/>", SecurityElement.Escape(project.Data.URLStub));
                }
                if (project.Data.URLSuffix.Length > 0)
                {
                    sw.WriteLine(@"    <Attribute type=""String"" name=""URLSuffix"" value=""{0}""/>", SecurityElement.Escape(project.Data.URLSuffix));
                }
                if (project.Data.URLDescription.Length > 0)
                {
                    sw.WriteLine(@"    <Attribute type=""String"" name=""URLDescription"" value=""{0}""/>", SecurityElement.Escape(project.Data.URLDescription));
                }
                // Only CBIP projects get the fixed DefaultThreshold of 0.02.
                if (project.Data.ProjectType == ZoneType.CBIP)
                {
                    sw.WriteLine(@"    <Attribute type=""Float"" name=""DefaultThreshold"" value=""0.02"" />");
                }
                sw.WriteLine("  </ParametricObject>\n</EvrevelEnterprise>");
            }
            return true;
        }

        /// <summary>
        /// The content is fixed, and the database path project.db is relative to the file's folder.
        /// </summary>
        private void CreateSearchOMX()
        {
            string searchOMX = Path.Combine(project.Data.OutputLocation, "search.omx");
            using (var sw = new StreamWriter(searchOMX, false, Encoding.UTF8))
            {
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<EvrevelEnterprise>\n  <ParametricObject Class=\"OEGSearch\">\n    <Mapper Class=\"OEGSearchMapper\"/>\n    <Attribute type=\"String\" name=\"SearchDatabase\" value=\"project.db\"/>\n  </ParametricObject>\n</EvrevelEnterprise>\n");
            }
        }
    }
}
