/*
 * Exports a stdcall entry point named JalnoRa that returns a new Salaus_dll as an IDispatch
 * object.
 */
using System.Runtime.InteropServices;

namespace JalnoRa
{
    internal static class UnmanagedExports
    {
        [DllExport("JalnoRa", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        private static object JalnoRa()
        {
            return new JalnoRa.Salaus_dll();
        }

    }
}
