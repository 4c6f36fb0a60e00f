using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

namespace Evrevel.Enterprise.Private.Parametric {
  /// <summary>
  /// Represents an individual project.
  /// </summary>
  internal class EnterpriseProject : EnterpriseParametricObject, Project {
    /// <summary>
    /// The three render contexts are created once per project and returned as the same instances by
    /// Solid, Wired and Meshed on every call.
    /// </summary>
    public EnterpriseProject(EnterpriseInstance enterpriseInstance, int id)
      : base(enterpriseInstance, id) {
      _solid = new PSolidObjectRenderContext(this);
      _wired = new PWiredObjectRenderContext(this);
      _meshed = new PMeshedObjectRenderContext(this);
    }

    private ObjectRenderContext _solid;
    private ObjectRenderContext _wired;
    private ObjectRenderContext _meshed;

    #region Custom properties

    /// <summary>
    /// Returns the project name.
    /// </summary>
    public string Name {
      get {
        // A direct cast, so an attribute of another type throws InvalidCastException, and a
        // missing attribute returning null would throw on GetValue.
        StringAttribute attributeValue = (StringAttribute)GetAttribute("Name");
        return attributeValue.GetValue();
      }
    }

    /// <summary>
    /// Returns the project title.
    /// </summary>
    public string Title {
      get {
        StringAttribute attributeValue = (StringAttribute)GetAttribute("Title");
        return attributeValue.GetValue();
      }
    }

    /// <summary>
    /// Returns the project URL.
    /// </summary>
    public string URL {
      get {
        StringAttribute attributeValue = (StringAttribute)GetAttribute("URL");
        return attributeValue.GetValue();
      }
    }

    /// <summary>
    /// Returns all the objects that implement the specified interface.
    /// </summary>
    /// <param name="typeName">Interface type name; or the partial name after the assembly name.</param>
    /// <param name="parametricObject">The parametric object being visited during recursive calls.</param>
    /// <param name="objects">Accumulates the parametric objects during recursive calls.</param>
    private void GetObjectsByType(string typeName, ParametricObject parametricObject, List<ParametricObject> objects) {
      // Matches on the interface name alone, so a short name such as "IfcWall" works here as long
      // as the type declares it.
      if (parametricObject.GetType().GetInterface(typeName) != null) {
        objects.Add(parametricObject);
      }
      // Every node passed in is cast directly, so a ParametricObject that is not an
      // EnterpriseParametricObject throws InvalidCastException.
      Evrevel.Enterprise.Private.Parametric.EnterpriseParametricObject epo = (Evrevel.Enterprise.Private.Parametric.EnterpriseParametricObject)parametricObject;
      epo.GetChildrenByType(typeName, objects);
    }

    /// <summary>
    /// Returns all the objects that implement the specified interface as an array.
    /// </summary>
    /// <param name="typeName">Interface type name; or the partial name after the assembly name.</param>
    public ParametricObject[] GetObjectsByType(string typeName) {
      List<ParametricObject> objects = new List<ParametricObject>();
      // The name is first tried as given, then under each known namespace prefix; for "IfcWall"
      // the second try is "Evrevel.Enterprise.Ifc.IfcWall".
      Type myType = Type.GetType(typeName);
      if (myType == null) {
        string[] ASSEMBLYNAMES = { 
          "Evrevel.Enterprise.Parametric",
          "Evrevel.Enterprise.Ifc",
          "Evrevel.Enterprise.ISO15926"
        };
        foreach (string assemblyName in ASSEMBLYNAMES) {
          myType = Type.GetType(string.Format("{0}.{1}", assemblyName, typeName));
          if (myType != null) {
            break;
          }
        }
      }
      // An unresolvable name yields an empty array rather than an exception.
      if (myType == null) {
        return objects.ToArray();
      }
      // The resolved type only gates the search; the walk still matches on the original typeName
      // string.
      GetObjectsByType(typeName, this, objects);
      return objects.ToArray();
    }

    /// <summary>
    /// Returns all the objects that implement the specified interface.
    /// </summary>
    /// <param name="parametricObject">The parametric object being visited during recursive calls.</param>
    /// <param name="objects">Accumulates the parametric objects during recursive calls.</param>
    private void GetObjectsByType<T>(ParametricObject parametricObject, List<T> objects) {
      if (parametricObject == null) {
        return;
      }
      // Matching uses the full name of T, so T should be an interface; a class type never matches
      // GetInterface.
      if (parametricObject.GetType().GetInterface(typeof(T).ToString()) != null) {
        objects.Add((T)parametricObject);
      }
      Evrevel.Enterprise.Private.Parametric.EnterpriseParametricObject epo = (Evrevel.Enterprise.Private.Parametric.EnterpriseParametricObject)parametricObject;
      epo.GetChildrenByType<T>(objects);
    }

    /// <summary>
    /// Returns all the objects that implement the specified interface.
    /// </summary>
    /// <typeparam name="T">The type (i.e interface) of the results to filter on. T must be derived from ParametricObject.</typeparam>
    public T[] GetObjectsByType<T>() {
      List<T> objects = new List<T>();
      this.GetObjectsByType<T>(this, objects);
      return objects.ToArray();
    }

    #endregion

    #region Overriden methods

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The object to compare with the current object.</param>
    public bool Equals(Project other) {
      // Two projects are equal when their URL strings are equal, whatever their ids; two null URLs
      // also compare equal.
      if (other == null) {
        return false;
      }
      return String.Equals(URL, other.URL);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The object to compare with the current object.</param>
    public override bool Equals(object other) {
      if (other == null) {
        return false;
      }
      // Only EnterpriseProject instances can be equal here, even though Equals(Project) accepts
      // any Project.
      EnterpriseProject otherProject = other as EnterpriseProject;
      if (otherProject == null) {
        return false;
      }
      return this.Equals(otherProject);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="A">The left side.</param>
    /// <param name="B">The right side.</param>
    public static bool operator == (EnterpriseProject A, EnterpriseProject B) {
      // The casts to Object avoid calling this operator recursively; two nulls are equal and one
      // null is not.
      if ((Object)A == null || (Object)B == null) {
        return Object.Equals(A, B);
      }
      return A.Equals(B);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="A">The left side.</param>
    /// <param name="B">The right side.</param>
    public static bool operator != (EnterpriseProject A, EnterpriseProject B) {
      if ((Object)A == null || (Object)B == null) {
        return !Object.Equals(A, B);
      }
      return !A.Equals(B);
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    public override int GetHashCode() {
      // Hashes on URL to stay consistent with Equals; a null URL throws NullReferenceException
      // here.
      return URL.GetHashCode();
    }

    #endregion Overriden methods

    #region Rendering

    /// <summary>
    /// Returns the project's solid renderable object context.
    /// </summary>
    public ObjectRenderContext Solid() {
      return _solid;
    }

    /// <summary>
    /// Returns the project's meshed renderable object context.
    /// </summary>
    public ObjectRenderContext Meshed() {
      return _meshed;
    }

    /// <summary>
    /// Returns the project's wired renderable object context.
    /// </summary>
    public ObjectRenderContext Wired() {
      return _wired;
    }

    #endregion Rendering

    #region Coloring

    /// <summary>
    /// Sets the color for the project.
    /// </summary>
    /// <param name="color">Color to set.</param>
    public void SetColor(Color color) {
      // The color is sent as its signed ARGB integer in decimal text, e.g. opaque red is "-65536".
      this.DispatchMessage("CustomAppearance", color.ToArgb().ToString());
    }

    /// <summary>
    /// Gets the project's color.
    /// </summary>
    public Color GetColor() {
      BoolAttribute hasCustom = (BoolAttribute)this.GetAttribute("HasCustomColor");
      // When no custom color is set, an appearance request is dispatched first so that CustomColor
      // may be filled before it is read.
      if (hasCustom == null || hasCustom.GetValue() == false) {
        this.DispatchMessage("GetAppearance");
      }
      ColorAttribute colorAttribute = (ColorAttribute)this.GetAttribute("CustomColor");
      if (colorAttribute == null) {
        // Color.Empty means no color attribute is available, which differs from a black or
        // transparent color.
        return Color.Empty;
      }
      return colorAttribute.GetValue();
    }

    /// <summary>
    /// Resets the custom color for the project.
    /// </summary>
    public void ResetColor() {
      this.DispatchMessage("ResetCustomAppearance");
    }

    #endregion
  }
}
