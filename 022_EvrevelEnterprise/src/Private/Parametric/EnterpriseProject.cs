using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

namespace Evrevel.Enterprise.Private.Parametric
{
    /// <summary>
    /// Project identity, including equality and hash code, is based only on the URL attribute.
    /// </summary>
    class EnterpriseProject : EnterpriseParametricObject, Project
    {
        private ObjectRenderContext _solid;
        private ObjectRenderContext _wired;
        private ObjectRenderContext _meshed;

        /// <summary>
        /// The three render contexts are created once per wrapper, so Solid, Wired and Meshed
        /// always return the same instances.
        /// </summary>
        public EnterpriseProject(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
        {
            _solid = new PSolidObjectRenderContext(this);
            _wired = new PWiredObjectRenderContext(this);
            _meshed = new PMeshedObjectRenderContext(this);
        }

        public string Name
        {
            get
            {
                // Assumes the attribute exists; if it is missing, the null result throws here.
                // Title and URL below work the same way.
                StringAttribute nameAttribute = (StringAttribute)(GetAttribute("Name"));
                return nameAttribute.GetValue();
            }
        }

        public string Title
        {
            get
            {
                StringAttribute titleAttribute = (StringAttribute)(GetAttribute("Title"));
                return titleAttribute.GetValue();
            }
        }

        public string URL
        {
            get
            {
                StringAttribute urlAttribute = (StringAttribute)(GetAttribute("URL"));
                return urlAttribute.GetValue();
            }
        }

        private void GetObjectsByType(string typeName, ParametricObject parametricObject, List<ParametricObject> objects)
        {
            // The match uses an interface name on the runtime type, so typeName must be a name
            // that GetInterface accepts.
            if(parametricObject.GetType().GetInterface(typeName) != null)
                objects.Add(parametricObject);

            ((EnterpriseParametricObject)parametricObject).GetChildrenByType(typeName, objects);
        }

        /// <summary>
        /// Retrieve all ParametricObjects in the model of a specific type
        /// </summary>
        /// <param name="typeName">A string specifying the type of object to be retrieved</param>
        /// <returns></returns>
        public ParametricObject[] GetObjectsByType(string typeName)
        {
            List<ParametricObject> objects = new List<ParametricObject>();

            // Tries the name as given first, then qualified with each plugin namespace in order,
            // and uses the first match. The resolved Type is used only to decide whether to
            // search; the recursion still receives the original string.
            Type type = Type.GetType(typeName);
            if(type == null)
            {
                string[] plugins = new string[]{"Evrevel.Enterprise.Parametric","Evrevel.Enterprise.Ifc","Evrevel.Enterprise.ISO15926"};
                foreach(string plugin in plugins)
                {
                    type = Type.GetType(String.Format("{0}.{1}", plugin, typeName));
                    if(type != null) break;
                }
            }

            // not found this type, return empty array
            if (type == null)
                return objects.ToArray();

            GetObjectsByType(typeName, this, objects);

            return objects.ToArray();
        }

        private void GetObjectsByType<T>(ParametricObject parametricObject, List<T> objects)
        {
            if(parametricObject == null)
                return;
            
            // Matches by the interface's full name, so a T that is a class rather than an
            // interface never matches.
            if (parametricObject.GetType().GetInterface(typeof(T).ToString()) != null)
                objects.Add((T)(object)parametricObject);

            ((EnterpriseParametricObject)(object)parametricObject).GetChildrenByType<T>(objects);
        }

        /// <summary>
        /// Retrieve all ParametricObjects in the model of a specific type
        /// </summary>
        /// <returns></returns>
        public T[] GetObjectsByType<T>()
        {
            List<T> objects = new List<T>();
            GetObjectsByType<T>(this, objects);
            return objects.ToArray();
        }

        /// <summary>
        /// Two projects are equal when their URLs are equal by ordinal comparison; two null URLs
        /// also count as equal.
        /// </summary>
        public bool Equals(Project other)
        {
            if (((object)other) == null)
                return false;
            return string.Equals(this.URL, other.URL);
        }

        public override bool Equals(object other)
        {
            if (((object)other) == null)
                return false;

            EnterpriseProject otherProject = other as EnterpriseProject;
            if (((object)otherProject) == null)
                return false;

            return Equals(otherProject);
        }

        /// <summary>
        /// The object casts avoid recursing into this operator when checking for null.
        /// </summary>
        public static bool operator ==(EnterpriseProject A, EnterpriseProject B)
        {
            if (((object)A == null) || ((object)B == null))
                return Object.Equals(A, B);

            return A.Equals(B);
        }

        public static bool operator !=(EnterpriseProject A, EnterpriseProject B)
        {
            if (((object)A == null) || ((object)B == null))
                return !Object.Equals(A, B);

            return !A.Equals(B);
        }

        /// <summary>
        /// Throws a NullReferenceException when URL is null, even though Equals accepts that case.
        /// </summary>
        public override int GetHashCode()
        {
            return this.URL.GetHashCode();
        }

        public ObjectRenderContext Solid()
        {
            return _solid;
        }

        public ObjectRenderContext Meshed()
        {
            return _meshed;
        }

        public ObjectRenderContext Wired()
        {
            return _wired;
        }

        /// <summary>
        /// Set a user defined custom color for every object in the project
        /// </summary>
        /// <param name="color">Color to set</param>
        public void SetColor(Color color)
        {
            // The color travels as its ARGB integer in decimal text.
            this.DispatchMessage("CustomAppearance", color.ToArgb().ToString());
        }

        /// <summary>
        /// Get the user defined custom color for every object in the project. If not set, <see cref="System.Drawing.Color.Empty"/> will be returned
        /// </summary>
        /// <returns>The user defined custom color of the project. If not set, <see cref="System.Drawing.Color.Empty"/> will be returned</returns>
        public Color GetColor()
        {
            // If there is no custom color flag, the native side is asked to refresh the appearance
            // before CustomColor is read.
            BoolAttribute hasCustomColor = (BoolAttribute)(GetAttribute("HasCustomColor"));
            if (hasCustomColor == null || !hasCustomColor.GetValue()) // The project has no custom color info, query the color from Enterprise
                this.DispatchMessage("GetAppearance"); // Query custom color of the project

            ColorAttribute customColorAttribute = (ColorAttribute)(GetAttribute("CustomColor"));
            
            if (customColorAttribute == null)
                return Color.Empty;

            return customColorAttribute.GetValue();
        }

        /// <summary>
        /// Reset the color of the project
        /// </summary>
        public void ResetColor()
        {
            this.DispatchMessage("ResetCustomAppearance");
        }
    }
}
