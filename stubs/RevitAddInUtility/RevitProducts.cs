// Stand-in for the installed-products part of Autodesk's RevitAddInUtility (Revit is a host
// program that can't be had here). Only the members the installer (035) calls. No Revit is
// installed on this machine, so the list of installed products is always empty.
using System.Collections.Generic;

namespace Autodesk.RevitAddIns {
    public enum RevitVersion {
        Unknown,
        Rv2015,
    }

    public enum ProductType {
        Viewer,
    }

    /// <summary>One installed Revit product.</summary>
    public class RevitProduct {
        public string Name { get; private set; }
        public RevitVersion Version { get; private set; }
        public ProductType Product { get; private set; }
        public string CurrentUserAddInFolder { get; private set; }
    }

    public class RevitProductCollection : List<RevitProduct> {
    }

    public static class RevitProductUtility {
        /// <summary>The Revit products installed on this machine: none here.</summary>
        public static RevitProductCollection GetAllInstalledRevitProducts() {
            return new RevitProductCollection();
        }
    }
}
