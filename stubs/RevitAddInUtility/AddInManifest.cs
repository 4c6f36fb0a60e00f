// Stand-in for the manifest part of Autodesk's RevitAddInUtility (Revit is a host program that
// can't be had here). Only the members the installer (035) calls. Reads and writes real .addin
// XML files: a <RevitAddIns> root holding <AddIn Type="Application"> entries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.RevitAddIns {
    /// <summary>One external application entry of a manifest.</summary>
    public class RevitAddInApplication {
        public RevitAddInApplication(string name, string assembly, Guid addInId, string fullClassName, string vendorId) {
            Name = name;
            Assembly = assembly;
            AddInId = addInId;
            FullClassName = fullClassName;
            VendorId = vendorId;
        }

        public string Name { get; set; }
        public string Assembly { get; set; }
        public Guid AddInId { get; set; }
        public string FullClassName { get; set; }
        public string VendorId { get; set; }
        public string VendorDescription { get; set; }

        internal static RevitAddInApplication Read(XElement e) {
            Guid id;
            Guid.TryParse((string)e.Element("AddInId") ?? (string)e.Element("ClientId"), out id);
            return new RevitAddInApplication((string)e.Element("Name"), (string)e.Element("Assembly"), id,
                (string)e.Element("FullClassName"), (string)e.Element("VendorId")) {
                VendorDescription = (string)e.Element("VendorDescription"),
            };
        }

        internal XElement Write() {
            var e = new XElement("AddIn", new XAttribute("Type", "Application"),
                new XElement("Name", Name),
                new XElement("Assembly", Assembly),
                new XElement("AddInId", AddInId.ToString()),
                new XElement("FullClassName", FullClassName),
                new XElement("VendorId", VendorId));
            if (VendorDescription != null)
                e.Add(new XElement("VendorDescription", VendorDescription));
            return e;
        }
    }

    /// <summary>The content of one .addin file.</summary>
    public class RevitAddInManifest {
        // Entries other than applications (e.g. commands) of a loaded file, written back unchanged.
        private readonly List<XElement> others = new List<XElement>();

        public RevitAddInManifest() {
            AddInApplications = new List<RevitAddInApplication>();
        }

        /// <summary>Path of the file; null until the manifest is loaded or first saved.</summary>
        public string Name { get; private set; }

        public List<RevitAddInApplication> AddInApplications { get; private set; }

        internal static RevitAddInManifest Load(string path) {
            var manifest = new RevitAddInManifest { Name = path };
            foreach (XElement e in XDocument.Load(path).Root.Elements("AddIn")) {
                if ((string)e.Attribute("Type") == "Application")
                    manifest.AddInApplications.Add(RevitAddInApplication.Read(e));
                else
                    manifest.others.Add(e);
            }
            return manifest;
        }

        public void Save() {
            if (Name == null)
                throw new InvalidOperationException("The manifest has no file yet; use SaveAs.");
            SaveAs(Name);
        }

        public void SaveAs(string path) {
            new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement("RevitAddIns", AddInApplications.Select(a => a.Write()), others)).Save(path);
            Name = path;
        }
    }

    public static class AddInManifestUtility {
        public static RevitAddInManifest GetRevitAddInManifest(string path) {
            return RevitAddInManifest.Load(path);
        }
    }
}
