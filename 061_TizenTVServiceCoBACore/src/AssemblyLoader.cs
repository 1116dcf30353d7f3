/*
 * Creates objects from assembly files by reflection, either by exported type name or by passing an
 * interface type to ReflectionEliminator.BPILoader.
 */
using System;
using System.Linq;
using System.Reflection;
using Tizen.TV.Dotnet;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class AssemblyLoader
    {
        public static object CreateByName(string dllName, string className)
        {
            var dll = Assembly.LoadFile(dllName);
            if (dll != null)
            {
                // Matches the simple Type.Name, so the first exported type with that name in any
                // namespace wins; with no match, CreateInstance receives null and throws
                // ArgumentNullException.
                var type = dll.ExportedTypes.FirstOrDefault(type => type.Name == className);
                object instance = Activator.CreateInstance(type);
                if (instance != null)
                {
                    return instance;
                }
            }

            throw new Exception("Could not load type " + className + " from assembly " + dllName);
        }

        public static T CreateByIface<T>(string dllName) where T : class
        {
            TypeInfo typeInfo = typeof(T).GetTypeInfo();
            return (T)ReflectionEliminator.BPILoader.Invoke(typeInfo, dllName);
        }
    }

}
