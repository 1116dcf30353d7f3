/*
 * Wraps an object and calls its public methods by name through reflection, with a method table
 * built once in the constructor from the object's type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    // base class for proxies that call public methods of a wrapped object by name
    internal class DllProxy
    {
        private object wrappedObject;
        private Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public DllProxy(object wrappedObject)
        {
            if (wrappedObject == null)
            {
                throw new Exception("Can't make proxy to null object");
            }

            this.wrappedObject = wrappedObject;

            foreach (MethodInfo method in wrappedObject.GetType().GetMethods())
            {
                // Keyed by bare name, so overloaded public methods make Dictionary.Add throw
                // during construction.
                methods.Add(method.Name, method);
            }
        }

        protected void AssertMethodExists(string name)
        {
            if (methods.ContainsKey(name) == false)
            {
                throw new Exception("Method " + name + " does not exist in object of type " + wrappedObject.GetType().FullName);
            }
        }

        protected object Call(string name, params Object[] args)
        {
            // An unknown name throws KeyNotFoundException. Exceptions raised by the target arrive
            // wrapped in TargetInvocationException.
            return methods[name].Invoke(wrappedObject, args);
        }
    }
}
