using System.IO;
using Mono.Cecil;

namespace ReflectionEliminatorManager
{
    /// <summary>
    /// Finds a plug-in DLL's fixed entry: the public method of that name on the public type of that full name.
    /// </summary>
    public static class EntryPointFinder
    {
        /// <summary>The entry method, or null when the DLL is not a .NET assembly or has no such type or method.</summary>
        public static MethodDefinition GetEntryPoint(string dllPath, string typeName, string methodName)
        {
            ModuleDefinition module;
            try
            {
                module = ModuleDefinition.ReadModule(dllPath, new ReaderParameters { InMemory = true });
            }
            catch (global::System.BadImageFormatException e)
            {
                Tizen.Log.Error(ReflectionEliminatorManager.LogTag, dllPath + " : " + e.Message);
                return null;
            }
            catch (IOException e)
            {
                Tizen.Log.Error(ReflectionEliminatorManager.LogTag, dllPath + " : " + e.Message);
                return null;
            }

            TypeDefinition type = module.GetType(typeName);
            if (type == null || !type.IsPublic)
            {
                Tizen.Log.Info(ReflectionEliminatorManager.LogTag, "No " + typeName + " in " + dllPath);
                return null;
            }
            foreach (MethodDefinition method in type.Methods)
            {
                if (method.Name == methodName && method.IsPublic)
                {
                    Tizen.Log.Info(ReflectionEliminatorManager.LogTag, "Entry point : " + method.FullName);
                    return method;
                }
            }
            Tizen.Log.Info(ReflectionEliminatorManager.LogTag, "No " + typeName + "." + methodName + " in " + dllPath);
            return null;
        }
    }
}
