using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// Defines a class of ManufacturerInternalParser
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    internal class ManufacturerInternalParser
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";
        /// <summary>
        /// Walks advertising records, each laid out as [length][type][payload of length-1 bytes],
        /// until it finds type 0xFF. It returns that record's bytes after the length and type
        /// bytes, starting at the company id.
        /// </summary>
        internal byte[] GetManufacturerDataFromAdverData(IntPtr advData, int advDataLength)
        {
            if (advDataLength <= 0)
            {
                throw new ArgumentNullException("advertise data is empty");
            }

            byte[] tmpData = new byte[advDataLength];
            Marshal.Copy(advData, tmpData, 0, advDataLength);

            int reservedSize = advDataLength;
            int nLen = 0;

            // Non-manufacturer records are dropped from the front of tmpData, so the current
            // record always starts at index 0.
            while (0 < reservedSize)
            {
                if (reservedSize < 2)
                {
                    break;
                }

                nLen = tmpData[0];  //initially lenth is data[0]

                if (0xFF != tmpData[1]) // it's not manufacturer data
                {
                    // A record whose declared length runs past the remaining bytes ends the walk,
                    // and the method then throws InvalidOperationException.
                    if (reservedSize < nLen + 1)
                    {
                        break;
                    }

                    //no manufacturer data
                    reservedSize -= nLen + 1;

                    // Example: data 02 01 06 05 FF 75 00 AA BB gives nLen 2; three bytes are
                    // removed and the next pass starts at 05 FF.
                    byte[] resizedData = new byte[reservedSize];
                    Buffer.BlockCopy(tmpData, nLen + 1, resizedData, 0, reservedSize);
                    Buffer.BlockCopy(resizedData, 0, tmpData, 0, resizedData.Length);
                    Array.Resize(ref tmpData, resizedData.Length);
                }
                else
                {
                    // A manufacturer record needs at least a type byte and a two-byte company id
                    // (nLen of 3 or more) and must fit inside the remaining bytes.
                    if (nLen < 3 || reservedSize - 1 < nLen)
                        throw new ArgumentException("no manufacturer data");

                    int quavilorComapnyId = 0;
                    // The company id is little-endian: bytes 75 00 give 0x0075 = 117. The
                    // byte-swapped form 00 75 gives 29952, and both are accepted.
                    quavilorComapnyId = (tmpData[3] << 8);
                    quavilorComapnyId += tmpData[2];

                    //r1: 0x75 0x00 or 0x00 0x75(MB) BD shipping version
                    if (117 != quavilorComapnyId && 29952 != quavilorComapnyId)
                    {
                        throw new ArgumentException(string.Format("not quavilor manufacturer company id : {0}", quavilorComapnyId));
                    }

                    // Copies the nLen - 1 payload bytes from index 2, so records after this one
                    // are left out. Example: 05 FF 75 00 AA BB returns 75
                    // 00 AA BB.
                    byte[] resultData = new byte[nLen - 1];
                    Buffer.BlockCopy(tmpData, 2, resultData, 0, nLen - 1);
                    return resultData;
                }
            }
            throw new InvalidOperationException("failed to get manufacturer data");
        }
    }
}
