// Stand-in for the TV platform's Tizen.TV.Dotnet.ReflectionEliminator (reflection-eliminator.dll). Part 035
// rewrites this library: it fills each loader's DirectInvoke with a direct call of the fixed entry of every
// installed DLL (chosen by the DLL's file name). A DLL without a direct call is served by reflection.
// Each loader loads the named DLL and calls the same fixed entry that 035 names:
//   ComponentLoader  -> Tizen.Tv.App.CoBA.Components.Factory.GetComponents(ref ComponentVersionManager)
//   ViewPluginLoader -> Tizen.TV.Service.ViewPlugin.Factory.GetViewPlugin(ref ViewPluginVersionManager)
//   BPILoader        -> Tizen.Tv.App.CoBA.ViewDB.ImplDB.Alloc()
// The filled manager (or the allocated object) is returned.
using System;
using System.IO;
using System.Reflection;

namespace Tizen.TV.Dotnet
{
    public static class ReflectionEliminator
    {
        public static class ComponentLoader
        {
            public static object Invoke(string dllPath)
            {
                Load(dllPath);
                if (DirectInvoke(Path.GetFileNameWithoutExtension(dllPath), out object result))
                {
                    return result;
                }
                return CallFactory(dllPath, "Tizen.Tv.App.CoBA.Components.Factory", "GetComponents");
            }

            /// <summary>Empty here: 035's rewrite puts one direct call per installed DLL (by its name) in front.</summary>
            private static bool DirectInvoke(string dllName, out object result)
            {
                result = null;
                return false;
            }
        }

        public static class ViewPluginLoader
        {
            public static object Invoke(string dllPath)
            {
                Load(dllPath);
                if (DirectInvoke(Path.GetFileNameWithoutExtension(dllPath), out object result))
                {
                    return result;
                }
                return CallFactory(dllPath, "Tizen.TV.Service.ViewPlugin.Factory", "GetViewPlugin");
            }

            /// <summary>Empty here: 035's rewrite puts one direct call per installed DLL (by its name) in front.</summary>
            private static bool DirectInvoke(string dllName, out object result)
            {
                result = null;
                return false;
            }
        }

        public static class BPILoader
        {
            public static object Invoke(TypeInfo interfaceType, string dllPath)
            {
                Type type = Load(dllPath).GetType("Tizen.Tv.App.CoBA.ViewDB.ImplDB", true);
                MethodInfo alloc = type.GetMethod("Alloc", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes);
                object result = alloc != null ? alloc.Invoke(null, null) : Activator.CreateInstance(type);
                if (interfaceType != null && result != null && !interfaceType.IsInstanceOfType(result))
                {
                    throw new InvalidCastException(type.FullName + " does not implement " + interfaceType.FullName);
                }
                return result;
            }
        }

        private static Assembly Load(string dllPath)
        {
            return Assembly.LoadFrom(Path.GetFullPath(dllPath));
        }

        /// <summary>Creates the factory, hands it a new manager by reference and returns the manager it filled.</summary>
        private static object CallFactory(string dllPath, string typeName, string methodName)
        {
            Type type = Load(dllPath).GetType(typeName, true);
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null || method.GetParameters().Length != 1 || !method.GetParameters()[0].ParameterType.IsByRef)
            {
                throw new MissingMethodException(typeName, methodName);
            }
            Type managerType = method.GetParameters()[0].ParameterType.GetElementType();
            object[] args = { Activator.CreateInstance(managerType) };
            method.Invoke(Activator.CreateInstance(type), args);
            return args[0];
        }
    }
}
