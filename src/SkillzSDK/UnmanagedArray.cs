/*
 * Copies a byte array into unmanaged heap memory for native calls, exposing its pointer and
 * length; disposing through IDisposable frees that memory.
 */
using System;
using System.Runtime.InteropServices;

namespace SkillzSDK
{
    struct UnmanagedArray : IDisposable
    {
        private IntPtr dataIntPtr;
        private ulong dataLength;

        public UnmanagedArray(byte[] data)
        {
            dataLength = (ulong) data.Length;
            // An empty array throws here on data[0]; for bytes the size is one.
            dataIntPtr = Marshal.AllocHGlobal(Marshal.SizeOf(data[0]) * data.Length);
            Marshal.Copy(data, 0, dataIntPtr, data.Length);
        }

        public IntPtr IntPtr { get { return dataIntPtr; } }
        public ulong Length { get { return dataLength; } }

        void IDisposable.Dispose()
        {
            Marshal.FreeHGlobal(dataIntPtr);
        }
    }
}
