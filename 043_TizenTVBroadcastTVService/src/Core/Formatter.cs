/*
 * Holds a pair of in-memory buffers around one exchange. Serialize writes an object tree into the
 * input stream, and GetInputStream returns those bytes. The output stream is filled either from a
 * byte buffer or by copying the input stream, then rewound so Deserialize can read it.
 * TreeNodeType lists the node kinds that Serializer puts in each header.
 */
using System;
using System.IO;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    internal class Formatter : IDisposable
    {
        private MemoryStream inputStream;
        private MemoryStream outputStream;
        private bool disposed = false;

        internal Formatter()
        {
            inputStream = new MemoryStream();
            outputStream = new MemoryStream();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            if (inputStream != null)
            {
                inputStream.Dispose();
                inputStream = null;
            }
            if (outputStream != null)
            {
                outputStream.Dispose();
                outputStream = null;
            }
            disposed = true;
        }

        ~Formatter()
        {
            Dispose(false);
        }

        internal byte[] GetInputStream()
        {
            return inputStream.ToArray();
        }

        /// <summary>
        /// Each call writes at the current position and then rewinds, so a second call overwrites
        /// from the start instead of appending.
        /// </summary>
        internal void SerializeOutputStream(byte[] buffer, int offset, uint count)
        {
            outputStream.Write(buffer, offset, (int)count);
            outputStream.Position = 0;
        }

        internal byte[] GetOutputStream()
        {
            return outputStream.ToArray();
        }

        internal void Serialize(TagAttribute attr, object obj)
        {
            // Disposing the serializer also disposes inputStream; GetInputStream still works
            // because ToArray returns a closed MemoryStream's contents.
            using (Serializer serializer = new Serializer(inputStream))
            {
                serializer.Serialize(attr, obj);
            }
        }

        internal void Deserialize(object obj)
        {
            using (Deserializer Deserializer = new Deserializer(outputStream))
            {
                Deserializer.Deserialize(obj);
            }
        }

        internal void CopyStreamFromInputToOutput()
        {
            for (int i = 0; i < inputStream.Length; i++)
            {
                outputStream.WriteByte(inputStream.ToArray()[i]);
            }
            outputStream.Position = 0;
        }

        /// <summary>
        /// Serializer.WriteHeader shifts these values left by two into a header byte.
        /// </summary>
        internal enum TreeNodeType : short
        {
            LeafFixed = 0,
            LeafVariable = 1,
            BranchList = 2,
            BranchMap = 3
        };
    }
}
