/*
 * Declares byte-packed, sequential layouts for network scanner messages, so they can be marshaled
 * to and from raw packet bytes without padding between fields. The device-info struct begins with
 * the same six fields as the header and request structs: QR, Type, Code, Option, signature and
 * Length. It then adds fixed-size address and name arrays, so the leading bytes of a device-info
 * message match the header's fields.
 */
namespace DraleNex
{
    using System;
    using System.Runtime.InteropServices;

    using VirtualScannerLink;
    #region Device Info
    /* Device Info */

    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct NS_DEVICE_INFO
    {
        public byte QR;
        public byte Type;
        public ushort Code;
        public UInt32 Option;
        /// <summary>
        /// SizeConst makes each array an inline block of fixed length, so every field after it sits
        /// at a fixed offset whatever the managed array holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] signature;
        public Int32 Length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] IpAddr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] MacAddr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public char[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] VendorName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] ProductName;
    }

    public struct NS_DEVICE_INFO_HEADER
    {
        public byte QR;
        public byte Type;
        public ushort Code;
        public UInt32 Option;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] signature;
        public Int32 Length;
    }

    /* Request Msg */

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NS_REQUEST_MSG
    {
        public byte QR;
        public byte Type;
        public ushort Code;
        public UInt32 Option;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] signature;
        public Int32 Length;
    }
    #endregion
}
