/*
 * Converts a NUL-terminated UTF-8 native string into a managed string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.ContentService
{
    static class ContentDBAPIUtils
    {
        public static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return "";
            // Finds the length by reading byte by byte up to the first zero. For example, bytes 7B
            // 7D 00 give len 2 and the string "{}". A null pointer or a leading zero byte yields
            // "".
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            if (len == 0)
                return "";
            byte[] buffer = new byte[len];
            Marshal.Copy(ptr, buffer, 0, buffer.Length);
            return Encoding.UTF8.GetString(buffer);
        }
    }
}
