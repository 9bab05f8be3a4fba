/*
 * Holds a server name and password from a native callback: Create copies them out of unmanaged
 * memory, and the two properties hand them back as char arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedSteam.CallbackStructures
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct GameServerChangeRequested
    {
        /// <summary>
        /// Marshaled inline as a fixed 64-element array, so the struct's layout matches a
        /// fixed-size native buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        char[] rgchServer;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        char[] rgchPassword;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "0#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "1#")]
        internal static GameServerChangeRequested Create(IntPtr data, int dataSize)
        {
            // NativeHelpers.ConvertStruct does all the copying, with both arguments passed through
            // unchanged.
            return NativeHelpers.ConvertStruct<GameServerChangeRequested>(data, dataSize);
        }

        public char[] RgchServer
        {
            // Returns the array reference itself, so a caller's changes to its elements show up
            // here too.
            get { return rgchServer; }
        }

        public char[] RgchPassword
        {
            get { return rgchPassword; }
        }
    }
}
