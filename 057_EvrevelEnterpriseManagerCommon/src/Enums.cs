namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// Kind of model a project holds; the converter plug-in for a project is looked up by this name.
    /// </summary>
    public enum ZoneType
    {
        OMX,
        IFC,
        PDMS,
        CBIP
    }

    /// <summary>The model's up axis.</summary>
    public enum UpAxis
    {
        XAxis,
        YAxis,
        ZAxis
    }

    /// <summary>Handedness of the model's coordinate system.</summary>
    public enum Orientation
    {
        RightHanded,
        LeftHanded
    }

    /// <summary>Where the textures of a converted model are kept.</summary>
    public enum Textures
    {
        Embedded,
        Copy,
        Evrevel,
        FromDatabase,
        WebLocation,
        InModelFile
    }

    /// <summary>Which objects get a wireframe geometry too.</summary>
    public enum WireframeGenerationType
    {
        None,
        NONE = None,
        SpacesOnly,
        ONLY_FOR_SPACES = SpacesOnly,
        All
    }

    /// <summary>What an attribute pattern matches against.</summary>
    public enum AttributeType
    {
        Attribute,
        Property,
        Type
    }

    /// <summary>Role of an attribute property in the viewer.</summary>
    public enum AttributeRole
    {
        None,
        Name,
        Description,
        Search
    }

    /// <summary>
    /// Kind of project input. A primary file (File) and a database model (Edmi) are both converted by
    /// the file processor; the post-processing entry runs the post-processors.
    /// </summary>
    public enum InputDataType
    {
        File,
        PRIMARY_FILE = File,
        Edmi,
        SECONDARY_FILE = Edmi,
        PostProcess,
        POST_PROCESSOR = PostProcess,
        TypeOfPostProcessing = PostProcess,
        PdmsSite
    }
}
