using System;
using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Turns a native Bluetooth error code into the exception the product API throws.
    /// </summary>
    internal static class BluetoothErrorFactory
    {
        internal const string LogTag = "Tizen.TV.Network.Bluetooth";

        /// <summary>
        /// Throws for the given code: InvalidParameter gives ArgumentException, every other code an
        /// InvalidOperationException whose message names the error (e.g. "NotEnabled").
        /// </summary>
        internal static void ThrowBluetoothException(int exception)
        {
            BluetoothError error = (BluetoothError)exception;
            if (error == BluetoothError.InvalidParameter)
            {
                throw new ArgumentException("Invalid parameter");
            }
            throw new InvalidOperationException(error.ToString());
        }
    }
}
