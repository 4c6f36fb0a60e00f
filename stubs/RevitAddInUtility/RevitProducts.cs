// Stand-in for the installed-products part of Autodesk's RevitAddInUtility (Revit is a host
// program that can't be had here). Only the members the installer (035) calls. The Revit products
// set up on this machine are read from the registry: one subkey per product (any name) under
// HKEY_CURRENT_USER\Software\galtenix\RevitProducts, with the values Name (the product's name),
// Version (e.g. 2019), AddInFolder (the product's per-user add-in folder) and, optionally,
// Product (a ProductType name, e.g. Viewer; Revit when missing). No key: no product.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Autodesk.RevitAddIns {
    public enum RevitVersion {
        Unknown,
        Rv2015,
        Rv2016,
        Rv2017,
        Rv2018,
        Rv2019,
        Rv2020,
        Rv2021,
    }

    public enum ProductType {
        Revit,
        Viewer,
    }

    /// <summary>One installed Revit product.</summary>
    public class RevitProduct {
        public string Name { get; private set; }
        public RevitVersion Version { get; private set; }
        public ProductType Product { get; private set; }
        public string CurrentUserAddInFolder { get; private set; }

        internal static RevitProduct Read(RegistryKey key) {
            RevitVersion version;
            ProductType product;
            if (!Enum.TryParse("Rv" + key.GetValue("Version"), out version))
                version = RevitVersion.Unknown;
            Enum.TryParse(key.GetValue("Product", "Revit") as string, out product);
            return new RevitProduct {
                Name = key.GetValue("Name") as string,
                Version = version,
                Product = product,
                CurrentUserAddInFolder = key.GetValue("AddInFolder") as string,
            };
        }
    }

    public class RevitProductCollection : List<RevitProduct> {
    }

    public static class RevitProductUtility {
        private const string ProductsKey = @"Software\galtenix\RevitProducts";

        /// <summary>The Revit products listed under ProductsKey.</summary>
        public static RevitProductCollection GetAllInstalledRevitProducts() {
            var products = new RevitProductCollection();
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey(ProductsKey)) {
                if (root == null)
                    return products;
                foreach (string name in root.GetSubKeyNames()) {
                    using (RegistryKey key = root.OpenSubKey(name))
                        products.Add(RevitProduct.Read(key));
                }
            }
            return products;
        }
    }
}
