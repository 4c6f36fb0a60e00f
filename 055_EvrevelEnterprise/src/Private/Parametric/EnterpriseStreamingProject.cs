using Evrevel.Enterprise;
using Evrevel.Enterprise.Private;
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise.Private.Parametric
{
    /// <summary>
    /// This object represents the main Evrevel project object. 
    /// </summary>
    internal class EnterpriseStreamingProject : EnterpriseProject, StreamingProject
    {
        /// <summary>
        /// Project attributes are read by name on each access. A missing attribute makes the cast
        /// yield null, and the following GetValue call then throws.
        /// </summary>
        public EnterpriseStreamingProject(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
	    {}

        /// <summary>
        /// A string attribute containing <b>Area</b>
        /// </summary>
        public string Area
        {
            get
            {
                StringAttribute attr = (StringAttribute)GetAttribute("Area");

                return attr.GetValue();
            }
        }

        /// <summary>
        /// A string attribute containing <b>File name</b>
        /// </summary>
        public string FileName
        {
            get
            {
                StringAttribute attr = (StringAttribute)GetAttribute("FileName");

                return attr.GetValue();
            }
        }

        /// <summary>
        /// A string attribute containing <b>Project id</b>
        /// </summary>
        public string GUID
        {
            get
            {
                StringAttribute attr = (StringAttribute)GetAttribute("GUID");

                return attr.GetValue();
            }
        }

        /// <summary>
        /// An integer attribute containing the <b>Version</b>
        /// </summary>
        public int Version
        {
            get
            {
                IntAttribute attr = (IntAttribute)GetAttribute("Version");

                return attr.GetValue();
            }
        }

        /// <summary>
        /// An integer attribute containing the <b>Project type</b>
        /// </summary>
        public int ProjectType
        {
            get
            {
                IntAttribute attr = (IntAttribute)GetAttribute("ProjectType");

                return attr.GetValue();
            }
        }

        /// <summary>
        /// A float attribute containing the <b>Threshold</b>
        /// </summary>
        public float Threshold
        {
            get
            {
                FloatAttribute attr = (FloatAttribute)GetAttribute("Threshold");

                return attr.GetValue();
            }
            // Threshold is the only writable attribute, and the value is written straight to the
            // engine attribute.
            set
            {
                FloatAttribute attr = (FloatAttribute)GetAttribute("Threshold");

                attr.SetValue(value);
            }
        }
		
		/// <summary>
		/// A bool attribute containing <b>IsActive</b>
		/// </summary>
        public bool IsActive
	    {
            get
            {
                BoolAttribute attr = (BoolAttribute)GetAttribute("IsActive");

                return attr.GetValue();
            }
	    }
    }
}
