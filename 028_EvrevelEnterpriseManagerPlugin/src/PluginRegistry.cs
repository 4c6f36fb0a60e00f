using System;
using System.Collections.Generic;
using Evrevel.Enterprise.Manager.Common;
using System.IO;
using System.Reflection;
namespace Evrevel.Enterprise.Manager.Plugin 
{
    /// <summary>
    /// Maps lower-cased file extensions to converter plugins; one plugin instance appears once per
    /// extension it handles.
    /// </summary>
    public class PluginRegistry
    {
        /// <summary>
        /// Keys are always lower-cased so lookups by extension ignore case.
        /// </summary>
        private Dictionary<string, ConverterPlugin> plugins;

        public PluginRegistry()
        {
            plugins = new Dictionary<string, ConverterPlugin>();
        }
		/// <summary>
		/// Returns all plugins registered.
		/// </summary>
		public  List<ConverterPlugin> GetPlugins()
		{
			List<ConverterPlugin> result = new List<ConverterPlugin>();
			foreach (ConverterPlugin plugin in plugins.Values)
			{
				// A plugin registered under several extensions shows up once per key, so
				// duplicates are dropped here.
				if (!result.Contains(plugin))
				{
					result.Add(plugin);
				}
			}
			return result;
		}

        public int PluginsCount
        {
            get
            {
                // Counts extensions, not distinct plugins; a plugin with three file types adds
                // three.
                return plugins.Count;
            }
        }
        /// <summary>
        /// Searches the specified directory and all subdirectories for plugins
        /// and registers them.
        /// </summary>
        public  void RegisterPlugins(string pluginPath)
        {
            // Only search if directory exists.
            if (!Directory.Exists(pluginPath))
                return;

            // Registers files in current directory.
            string[] files = Directory.GetFiles(pluginPath, "*.dll");
            // Libraries are registered before executables, and both before subdirectories, which
            // fixes the order of values for the first-plugin zone lookup.
            foreach (string file in files)
                RegisterPlugin(file);

            // Registers executables in current directory.
            files = Directory.GetFiles(pluginPath, "*.exe");
            foreach (string file in files)
                RegisterPlugin(file);

            // Search in directories.
            string[] directories = Directory.GetDirectories(pluginPath);
            foreach (string directory in directories)
                RegisterPlugins(directory);
        }

        /// <summary>
        /// Registers a single plugin.
        /// </summary>
        private  void RegisterPlugin(string file)
        {
            // Reading only the assembly name first skips native or unreadable files before loading
            // them.
            try
            {
                // Checks if this file is a .NET assembly first to make sure
                // that we don't raise 'Module load' exception on Assembly.Load.
                AssemblyName asmName = AssemblyName.GetAssemblyName(file);
            }
            catch (FileNotFoundException)
            {
                return;
            }
            catch (BadImageFormatException)
            {
                return;
            }
            catch (FileLoadException)
            {
                return;
            }
            Assembly asm;
            try
            {
                // Any load failure silently skips the file.
                asm = Assembly.LoadFile(file);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                // This is an assembly.
                Type[] types = asm.GetTypes();
                foreach (Type type in types)
                {
                    // We check an attribute instead of checking if the type
                    // implements the ConverterPlugin interface as these could come from
                    // different assemblies but with same namespace.
                    // They can't be casted/sent even if they have the same methods.
                    // That is inheritance in .NET, it checks the namespace and the assembly.
                    if (type.IsAbstract == false && type.IsDefined(typeof(ConverterPluginAttribute), true))
                    {
                        // Requires a public parameterless constructor; a failure here or a type
                        // not implementing ConverterPlugin aborts the rest of this assembly.
                        ConverterPlugin plugin = (ConverterPlugin)Activator.CreateInstance(type);
                        foreach (string fileType in plugin.GetFileTypes())
                        {
                            // Add throws on an extension already taken, which ends registration of
                            // the remaining types in this assembly; earlier ones stay.
                            plugins.Add(fileType.ToLower(), plugin);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public ConverterPlugin GetPluginByName(string name)
        {
            foreach (ConverterPlugin plugin in plugins.Values)
            {
                // Exact, case-sensitive comparison; the first match in dictionary order wins.
                if (plugin.GetPluginName() == name)
                    return plugin;
            }
            return null;
        }

        public ConverterPlugin GetPluginByExtension(string fileExtension)
        {
            // Throws on a null extension.
            if (plugins.ContainsKey(fileExtension.ToLower()))
                return plugins[fileExtension.ToLower()];
            else
                return null;
        }

        public ZoneType GetIntialPluginZoneType()
        {
            // Returns the zone type of whichever plugin comes first in dictionary order.
            foreach (ConverterPlugin plugin in plugins.Values)
                return plugin.GetZoneType();
            // With no plugins, falls back to the lowest-valued ZoneType member.
            return (ZoneType)Enum.GetValues(typeof(ZoneType)).GetValue(0);
        }
    }
}
