using System;
using System.Runtime.InteropServices;

namespace ManagedSteam
{
    internal static class NativeHelpers
    {
        /// <summary>
        /// Turns a native callback's data into the struct.
        /// </summary>
        internal static T ConvertStruct<T>(IntPtr data, int dataSize)
        {
            return Marshal.PtrToStructure<T>(data);
        }
    }
}
