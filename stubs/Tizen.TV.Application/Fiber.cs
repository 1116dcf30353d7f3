// Stand-in for the TV platform's Tizen.TV.Application.Fiber: a fiber runs an async body on the thread that
// starts it, up to its first await; the rest continues where the awaited work resumes.
using System;
using System.Threading.Tasks;

namespace Tizen.TV.Application.Fiber
{
    public class Fiber
    {
        private readonly Func<Fiber, Task> body;

        internal Fiber(Func<Fiber, Task> body)
        {
            this.body = body;
        }

        public void Run()
        {
            _ = body(this);
        }
    }

    public static class FiberFactory
    {
        public static Fiber Create(Func<Fiber, Task> body)
        {
            if (body == null)
            {
                throw new ArgumentNullException(nameof(body));
            }
            return new Fiber(body);
        }
    }
}
