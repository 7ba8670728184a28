/*
 * Loads an assembly from a file path. Because the class is a MarshalByRefObject, it can be called
 * across application domains.
 */
using System;
using System.Reflection;

namespace elmeTia.Utilities.AssemblyLoader
{
    public class Cl_AssemblyLoader : MarshalByRefObject
    {
        public Assembly GetAssembly(string AssemblyPath)
        {
             return Assembly.LoadFrom(AssemblyPath);
        }
    }
}
