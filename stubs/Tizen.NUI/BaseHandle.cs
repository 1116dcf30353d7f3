// Stand-in for the toolkit's handle classes (Tizen.NUI): BaseHandle with its dispose pattern,
// Animatable, Container (the child list shared by views and layers), and the event delegate types (ReturnTypeEventHandler:
// the handler of an event that answers, such as Window.InterceptTouchEvent).
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.NUI
{
    public delegate R EventHandlerWithReturnType<T, U, R>(T source, U e);

    public delegate TResult ReturnTypeEventHandler<in TSource, in TEvent, out TResult>(TSource source, TEvent e);

    public class Disposable : IDisposable
    {
        protected bool disposed;

        public void Dispose()
        {
            Dispose(DisposeTypes.Explicit);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(DisposeTypes type)
        {
            disposed = true;
        }
    }

    public class BaseHandle : BindableObject, IDisposable
    {
        private static int nextId = 1;
        protected bool disposed;

        public BaseHandle()
        {
            ObjectId = global::System.Threading.Interlocked.Increment(ref nextId) - 1;
        }

        internal int ObjectId { get; }

        public string StyleId { get; set; }

        protected internal bool Disposed => disposed;

        /// <summary>True until the handle is disposed.</summary>
        public bool HasBody() => !disposed;

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            Dispose(DisposeTypes.Explicit);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(DisposeTypes type)
        {
            disposed = true;
        }

        public static bool operator true(BaseHandle handle) => handle is object && handle.HasBody();
        public static bool operator false(BaseHandle handle) => !(handle is object && handle.HasBody());
    }

    public class Animatable : BaseHandle
    {
    }

    /// <summary>Holds the child views of a view or a layer.</summary>
    public abstract class Container : Animatable
    {
        internal readonly List<View> children = new List<View>();

        public List<View> Children => children;

        public uint ChildCount => (uint)children.Count;

        public uint GetChildCount() => ChildCount;

        public virtual void Add(View child)
        {
            if (child == null || child == this)
            {
                return;
            }
            child.GetParent()?.Remove(child);
            children.Add(child);
            child.SetParent(this);
            OnChildAdd(child);
        }

        public virtual void Remove(View child)
        {
            if (child == null || !children.Remove(child))
            {
                return;
            }
            child.SetParent(null);
            OnChildRemove(child);
        }

        public View GetChildAt(uint index) => index < children.Count ? children[(int)index] : null;

        public abstract Container GetParent();

        public virtual void OnChildAdd(View view) { }
        public virtual void OnChildRemove(View view) { }

        /// <summary>The window this container shows on, or null when it is not on one.</summary>
        internal abstract Window OwnerWindow { get; }
    }
}
