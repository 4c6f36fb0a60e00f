/*
 * Presents a streaming project's stored string, integer and flag details as properties; Threshold
 * is the only one that can be written. Each property fetches its named attribute and casts it on
 * every access, with no null handling, so a missing attribute surfaces as NullReferenceException.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseStreamingProject : EnterpriseProject, StreamingProject
    {
        public EnterpriseStreamingProject(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {

        }

        public string Area
        {
            get
            {
                StringAttribute attribute = (StringAttribute)GetAttribute("Area");
                return attribute.GetValue();
            }
        }

        public string FileName
        {
            get
            {
                StringAttribute attribute = (StringAttribute)GetAttribute("FileName");
                return attribute.GetValue();
            }
        }

        /// <summary>
        /// The GUID is returned as a string exactly as the attribute holds it; it is not parsed
        /// into System.Guid here.
        /// </summary>
        public string GUID
        {
            get
            {
                StringAttribute attribute = (StringAttribute)GetAttribute("GUID");
                return attribute.GetValue();
            }
        }

        /// <summary>
        /// Version and ProjectType are plain ints, and this class does not map them to named
        /// values.
        /// </summary>
        public int Version
        {
            get
            {
                IntAttribute attribute = (IntAttribute)GetAttribute("Version");
                return attribute.GetValue();
            }
        }

        public int ProjectType
        {
            get
            {
                IntAttribute attribute = (IntAttribute)GetAttribute("ProjectType");
                return attribute.GetValue();
            }
        }

        /// <summary>
        /// This is the only setter in the class; the value goes to the float attribute without any
        /// range check.
        /// </summary>
        public float Threshold
        {
            get
            {
                FloatAttribute attribute = (FloatAttribute)GetAttribute("Threshold");
                return attribute.GetValue();
            }
            set
            {
                FloatAttribute attribute = (FloatAttribute)GetAttribute("Threshold");
                attribute.SetValue(value);
            }
        }

        public bool IsActive
        {
            get
            {
                BoolAttribute attribute = (BoolAttribute)GetAttribute("IsActive");
                return attribute.GetValue();
            }
        }
    }
}
