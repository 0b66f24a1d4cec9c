/*
 * Stands in for WPFLocalizeExtension's LocalizeDictionary (the library is not served here).
 * Only what the programs call: the shared Instance, the current Culture, and
 * GetLocalizedObject<T>(assembly, dictionary, key, culture), which reads the named assembly's
 * embedded .resources whose last part is the dictionary name (e.g. "...Languages.Translations").
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace WPFLocalizeExtension.Engine
{
    public sealed class LocalizeDictionary
    {
        private static readonly LocalizeDictionary instance = new LocalizeDictionary();
        private readonly Dictionary<string, ResourceManager> managers = new Dictionary<string, ResourceManager>();

        public static LocalizeDictionary Instance { get { return instance; } }

        /// <summary>The culture lookups use; starts as the thread's UI culture.</summary>
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentUICulture;

        /// <summary>Returns the resource <paramref name="key"/> of the dictionary in the assembly, or null if none.</summary>
        public T GetLocalizedObject<T>(string assembly, string dictionary, string key, CultureInfo culture) where T : class
        {
            ResourceManager manager = GetManager(assembly, dictionary);
            if (manager == null || key == null)
                return null;
            return manager.GetObject(key, culture ?? Culture) as T;
        }

        private ResourceManager GetManager(string assemblyName, string dictionary)
        {
            string id = assemblyName + ":" + dictionary;
            lock (managers)
            {
                ResourceManager manager;
                if (managers.TryGetValue(id, out manager))
                    return manager;
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
                if (assembly == null)
                {
                    try { assembly = Assembly.Load(new AssemblyName(assemblyName)); }
                    catch (Exception) { return null; }
                }
                string suffix = "." + dictionary + ".resources";
                string resource = assembly.GetManifestResourceNames()
                    .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.Ordinal) || n == dictionary + ".resources");
                if (resource != null)
                    manager = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly);
                managers[id] = manager;
                return manager;
            }
        }
    }
}
