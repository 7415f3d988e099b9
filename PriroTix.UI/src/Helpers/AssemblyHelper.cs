/*
 * Keeps the app's main assembly and its name as static values set at startup, and finds any loaded
 * assembly by its simple name.
 */
using System;
using System.Linq;
using System.Reflection;

namespace PriroTix.UI.Helpers
{
    public static class AssemblyHelper
    {
        private static string m_MainAssemblyName;
        private static Assembly m_MainAssembly;

        public static string MainAssemblyName()
        {
            return m_MainAssemblyName;
        }

        public static Assembly MainAssembly()
        {
            return m_MainAssembly;
        }

        public static void SetMainAssemblyName(string mainAssemblyName)
        {
            if (!string.IsNullOrEmpty(mainAssemblyName))
            {
                m_MainAssemblyName = mainAssemblyName;
            }
        }

        /// <summary>
        /// Setting the assembly also overwrites the stored name with the assembly's own simple
        /// name. A null argument is ignored, as is a null or empty name in SetMainAssemblyName.
        /// </summary>
        public static void SetMainAssembly(Assembly mainAssembly)
        {
            if (mainAssembly != null)
            {
                m_MainAssembly = mainAssembly;
                m_MainAssemblyName = mainAssembly.GetName().Name;
            }
        }

        /// <summary>
        /// Matches names exactly, case included, against the assemblies loaded in the current
        /// domain. Returns null when none match or when the lookup throws.
        /// </summary>
        public static Assembly GetAssemblyByName(string assemblyName)
        {
            Assembly foundAssemblyType = null;
            try
            {
                foundAssemblyType = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
            }
            catch(Exception ex) { }
            return foundAssemblyType;
        }
    }
}
