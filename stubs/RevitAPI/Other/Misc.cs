// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): the
// application object, exceptions, command attributes and element creation.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices {
    public enum LanguageType {
        English_USA,
        French,
    }

    /// <summary>The host application: its documents, settings and events.</summary>
    public class Application {
        private readonly Dictionary<string, DefinitionFile> sharedParameterFiles = new Dictionary<string, DefinitionFile>();

        public LanguageType Language { get; set; } = LanguageType.English_USA;
        public string VersionName { get; set; } = "Revit stand-in";
        public string VersionBuild { get; set; } = "0";
        public ProductType Product { get; set; } = ProductType.Revit;
        public string SharedParametersFilename { get; set; } = string.Empty;
        public DocumentSet Documents { get; } = new DocumentSet();

        internal void AddDocument(Document document) { Documents.Insert(document); }

        public DefinitionFile OpenSharedParameterFile() {
            if (string.IsNullOrEmpty(SharedParametersFilename))
                return null;
            // No file is read: any non-empty name yields an in-memory DefinitionFile, empty on
            // first use and the same object on later calls, whereas Revit reads the named file
            // from disk.
            if (!sharedParameterFiles.TryGetValue(SharedParametersFilename, out var file))
                sharedParameterFiles[SharedParametersFilename] = file = new DefinitionFile();
            return file;
        }

        /// <summary>Opens a document: here, one the host already holds under that path.</summary>
        public Document OpenDocumentFile(string path) {
            foreach (Document d in Documents)
                if (string.Equals(d.PathName, path, StringComparison.OrdinalIgnoreCase))
                    return d;
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The file " + path + " can't be opened.");
        }

        /// <summary>A new, empty project document in the given units (not saved yet).</summary>
        public Document NewProjectDocument(UnitSystem unitSystem) {
            var document = new Document(this, "Project");
            document.SetUnits(new Units(unitSystem));
            return document;
        }

        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
    }

    public enum ProductType {
        Revit,
        MEP,
        Architecture,
        Structure,
    }
}

namespace Autodesk.Revit.DB {
    public partial class DocumentSet : System.Collections.IEnumerable {
        internal readonly List<Document> items = new List<Document>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public bool Insert(Document document) { if (items.Contains(document)) return false; items.Add(document); return true; }
        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace Autodesk.Revit.Creation {
    public class Application {
        public CategorySet NewCategorySet() { return new CategorySet(); }
        public InstanceBinding NewInstanceBinding(CategorySet categories) { return new InstanceBinding(categories); }
        public TypeBinding NewTypeBinding(CategorySet categories) { return new TypeBinding(categories); }
    }

    /// <summary>Creates elements in a document; each call needs an open transaction.</summary>
    public class Document {
        private readonly Autodesk.Revit.DB.Document document;
        internal Document(Autodesk.Revit.DB.Document document) { this.document = document; }

        private void Check() {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Autodesk.Revit.DB.Structure.StructuralType structuralType) {
            Check();
            // structuralType is ignored here; in Revit it decides the new instance's structural
            // usage.
            return new FamilyInstance(document, symbol) { Location = new LocationPoint(location) };
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, Autodesk.Revit.DB.Structure.StructuralType structuralType) {
            var f = NewFamilyInstance(location, symbol, structuralType);
            f.LevelId = level.Id;
            return f;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, Autodesk.Revit.DB.Structure.StructuralType structuralType) {
            var f = NewFamilyInstance(location, symbol, level, structuralType);
            f.Host = host;
            // The instance's Room comes only from a host that is itself a Room and is null
            // otherwise; Revit finds the room from where the instance stands.
            f.Room = host as Autodesk.Revit.DB.Architecture.Room;
            return f;
        }

        public Autodesk.Revit.DB.Architecture.Room NewRoom(Level level, UV point) {
            Check();
            return new Autodesk.Revit.DB.Architecture.Room(document) { LevelId = level.Id, Location = new LocationPoint(new XYZ(point.U, point.V, level.Elevation)) };
        }

        public Autodesk.Revit.DB.Mechanical.Space NewSpace(Level level, UV point) {
            Check();
            return new Autodesk.Revit.DB.Mechanical.Space(document) { LevelId = level.Id, Location = new LocationPoint(new XYZ(point.U, point.V, level.Elevation)) };
        }

        /// <summary>An unplaced room or space in the phase (no level, no location), to be placed later.</summary>
        public Autodesk.Revit.DB.Architecture.Room NewRoom(Phase phase) {
            // The phase is ignored; Revit creates the unplaced room in that phase.
            Check();
            return new Autodesk.Revit.DB.Architecture.Room(document);
        }

        public Autodesk.Revit.DB.Mechanical.Space NewSpace(Phase phase) {
            Check();
            return new Autodesk.Revit.DB.Mechanical.Space(document);
        }
    }
}

namespace Autodesk.Revit.Exceptions {
    public class ApplicationException : System.ApplicationException {
        public ApplicationException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException {
        public InvalidOperationException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }

    public class InvalidObjectException : InvalidOperationException {
        public InvalidObjectException(string message) : base(message) { }
    }

    public class ArgumentException : ApplicationException {
        public ArgumentException(string message) : base(message) { }
    }

    public class ArgumentNullException : ArgumentException {
        public ArgumentNullException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException {
        public OperationCanceledException(string message) : base(message) { }
    }

    public class InternalException : ApplicationException {
        public InternalException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.Attributes {
    public enum TransactionMode {
        Automatic,
        Manual,
        ReadOnly,
    }

    public enum RegenerationOption {
        Manual,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute {
        /// <summary>
        /// The mode isn't kept; Revit's attribute exposes it as Mode, which the host reads to
        /// decide how the command may change the document.
        /// </summary>
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}
