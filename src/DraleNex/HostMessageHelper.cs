using System;
using System.Runtime.InteropServices;
using VirtualScannerLink;

namespace DraleNex
{
    public static class HostMessageHelper
    {
        /// <summary>
        /// 228 bytes: the packed layout of HostMessage.
        /// </summary>
        public static readonly int HostMessageSize = Marshal.SizeOf(typeof(HostMessage));

        public static byte[] GetHostMessageBytes(HostMessage hostMessage)
        {
            return GetBytes(hostMessage);
        }

        /// <summary>
        /// The HostMessage packed in the first HostMessageSize bytes.
        /// </summary>
        public static HostMessage GetHostMessage(byte[] data)
        {
            return GetStruct<HostMessage>(data);
        }

        /// <summary>
        /// A struct's marshaled bytes; its arrays must hold exactly their SizeConst elements.
        /// </summary>
        internal static byte[] GetBytes<T>(T value)
        {
            byte[] data = new byte[Marshal.SizeOf(typeof(T))];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return data;
        }

        /// <summary>
        /// The struct marshaled from the start of data, which must hold at least its size.
        /// </summary>
        internal static T GetStruct<T>(byte[] data)
        {
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
