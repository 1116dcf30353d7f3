using System;
using System.Collections.Generic;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace ReflectionEliminatorManager
{
    /// <summary>
    /// Rewrites the platform's reflection-eliminator library (Tizen.TV.Dotnet.ReflectionEliminator) so that its
    /// loaders call the fixed entries of the installed plug-in DLLs directly instead of through reflection.
    /// Each loader (ComponentLoader, ViewPluginLoader) has a method DirectInvoke(string dllName, out object result)
    /// that answers false until rewritten. For each entry added, a method DirectInvoke_&lt;dll&gt; is added to that
    /// loader: it creates the factory and a new manager, calls entry(ref manager) and returns the manager; and
    /// DirectInvoke gets in front: "if (dllName == "&lt;dll&gt;") { result = DirectInvoke_&lt;dll&gt;(); return true; }".
    /// The call sits in its own method so that a plug-in DLL is loaded only when its own call runs.
    /// </summary>
    public class ReflectionEliminatorManager
    {
        internal static readonly string LogTag = "DOTNET_REFLECTION_ELIMINATOR";

        private const string LoaderTypeName = "Tizen.TV.Dotnet.ReflectionEliminator";
        private const string DirectInvokeName = "DirectInvoke";

        /// <summary>The loader (nested in ReflectionEliminator) that serves each entry type.</summary>
        private static readonly Dictionary<string, string> LoaderOfEntryType = new Dictionary<string, string>
        {
            { "Tizen.Tv.App.CoBA.Components.Factory", "ComponentLoader" },
            { "Tizen.TV.Service.ViewPlugin.Factory", "ViewPluginLoader" },
        };

        private readonly ModuleDefinition module;

        /// <summary>Reads the library to rewrite (into memory: it may be saved over the same path).</summary>
        public ReflectionEliminatorManager(string dllPath)
        {
            module = ModuleDefinition.ReadModule(dllPath, new ReaderParameters { InMemory = true });
        }

        /// <summary>
        /// Adds the direct call of a plug-in's entry (from EntryPointFinder) to its loader. An entry of a type no
        /// loader serves, or not of the form "instance entry(ref Manager)", is an ArgumentException. A DLL that
        /// already has its direct call is left as it is.
        /// </summary>
        public void AddDirectInvokeMethods(MethodDefinition entryPoint)
        {
            if (entryPoint == null)
            {
                throw new ArgumentNullException(nameof(entryPoint));
            }
            if (!LoaderOfEntryType.TryGetValue(entryPoint.DeclaringType.FullName, out string loaderName))
            {
                throw new ArgumentException("No loader calls " + entryPoint.DeclaringType.FullName, nameof(entryPoint));
            }
            if (entryPoint.IsStatic || entryPoint.Parameters.Count != 1 || !(entryPoint.Parameters[0].ParameterType is ByReferenceType byRef))
            {
                throw new ArgumentException("Not an entry of the form instance " + entryPoint.Name + "(ref Manager): " + entryPoint.FullName, nameof(entryPoint));
            }

            TypeDefinition loader = FindLoader(loaderName);
            MethodDefinition directInvoke = FindMethod(loader, DirectInvokeName);
            string dllName = entryPoint.Module.Assembly.Name.Name;
            string callName = DirectInvokeName + "_" + dllName;
            foreach (MethodDefinition existing in loader.Methods)
            {
                if (existing.Name == callName)
                {
                    Tizen.Log.Info(LogTag, "Already added : " + dllName);
                    return;
                }
            }

            MethodDefinition call = CreateDirectCall(callName, entryPoint, byRef.ElementType);
            loader.Methods.Add(call);
            AddDispatch(directInvoke, dllName, call);
            Tizen.Log.Info(LogTag, "Add direct invoke : " + loaderName + " " + dllName + " -> " + entryPoint.FullName);
        }

        /// <summary>Writes the rewritten library.</summary>
        public void SaveModule(string dllPath)
        {
            module.Write(dllPath);
        }

        private TypeDefinition FindLoader(string loaderName)
        {
            TypeDefinition outer = module.GetType(LoaderTypeName);
            if (outer != null)
            {
                foreach (TypeDefinition nested in outer.NestedTypes)
                {
                    if (nested.Name == loaderName)
                    {
                        return nested;
                    }
                }
            }
            throw new InvalidOperationException("No loader " + LoaderTypeName + "." + loaderName + " in " + module.FileName);
        }

        private static MethodDefinition FindMethod(TypeDefinition type, string name)
        {
            foreach (MethodDefinition method in type.Methods)
            {
                if (method.Name == name)
                {
                    return method;
                }
            }
            throw new InvalidOperationException("No " + type.FullName + "." + name);
        }

        /// <summary>static object DirectInvoke_dll() { var m = new Manager(); new Factory().entry(ref m); return m; }</summary>
        private MethodDefinition CreateDirectCall(string name, MethodDefinition entryPoint, TypeReference managerType)
        {
            TypeReference manager = module.ImportReference(managerType);
            MethodReference factoryCtor = module.ImportReference(DefaultConstructor(entryPoint.DeclaringType));
            MethodReference managerCtor = module.ImportReference(DefaultConstructor(managerType.Resolve()));
            MethodReference entry = module.ImportReference(entryPoint);

            var method = new MethodDefinition(name, MethodAttributes.Private | MethodAttributes.Static | MethodAttributes.HideBySig, module.TypeSystem.Object);
            method.Body.Variables.Add(new VariableDefinition(manager));
            method.Body.InitLocals = true;
            ILProcessor il = method.Body.GetILProcessor();
            il.Emit(OpCodes.Newobj, managerCtor);
            il.Emit(OpCodes.Stloc_0);
            il.Emit(OpCodes.Newobj, factoryCtor);
            il.Emit(OpCodes.Ldloca_S, method.Body.Variables[0]);
            il.Emit(OpCodes.Callvirt, entry);
            if (entryPoint.ReturnType.MetadataType != MetadataType.Void)
            {
                il.Emit(OpCodes.Pop);
            }
            il.Emit(OpCodes.Ldloc_0);
            il.Emit(OpCodes.Ret);
            return method;
        }

        private static MethodDefinition DefaultConstructor(TypeDefinition type)
        {
            foreach (MethodDefinition method in type.Methods)
            {
                if (method.IsConstructor && !method.IsStatic && method.Parameters.Count == 0)
                {
                    return method;
                }
            }
            throw new ArgumentException(type.FullName + " has no constructor without parameters");
        }

        /// <summary>In front of DirectInvoke: if (dllName == "name") { result = call(); return true; }</summary>
        private void AddDispatch(MethodDefinition directInvoke, string dllName, MethodDefinition call)
        {
            var stringEquals = new MethodReference("op_Equality", module.TypeSystem.Boolean, module.TypeSystem.String);
            stringEquals.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            stringEquals.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));

            ILProcessor il = directInvoke.Body.GetILProcessor();
            Instruction next = directInvoke.Body.Instructions[0];
            var code = new List<Instruction>
            {
                il.Create(OpCodes.Ldarg_0),
                il.Create(OpCodes.Ldstr, dllName),
                il.Create(OpCodes.Call, module.ImportReference(stringEquals)),
                il.Create(OpCodes.Brfalse, next),
                il.Create(OpCodes.Ldarg_1),
                il.Create(OpCodes.Call, call),
                il.Create(OpCodes.Stind_Ref),
                il.Create(OpCodes.Ldc_I4_1),
                il.Create(OpCodes.Ret),
            };
            for (int i = code.Count - 1; i >= 0; i--)
            {
                il.InsertBefore(directInvoke.Body.Instructions[0], code[i]);
            }
        }
    }
}
