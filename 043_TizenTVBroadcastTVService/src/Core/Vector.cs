/*
 * Declares Vector<T>, a List<T> subclass whose two constructors only forward to List<T>.
 */
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    class Vector<T> : List<T>
    {
        public Vector() : base()
        {
        }

        public Vector(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}
