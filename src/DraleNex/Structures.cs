/*
 * Declares two structs that hold device details: one with the JSON-sourced text fields, and one
 * with fixed numeric header fields, an 8-character signature and a length, with the JSON struct
 * nested inside. The outer struct's ToString merges both into one readable line.
 */
using System;
using System.Runtime.InteropServices;

namespace DraleNex
{
    #region 085.dll用
    /// <summary>
    /// JSONデータ構造体(v5.1.0)
    /// </summary>
    public struct NS_DEVICE_INFO_085_JSON
    {
        /// <summary>
        /// 製品型番
        /// </summary>
        public string ProductName;
        /// <summary>
        /// デバイス型番
        /// </summary>
        public string DeviceName;
        /// <summary>
        /// シリアル番号
        /// </summary>
        public string SerialNo;
        /// <summary>
        /// Capability
        /// </summary>
        public string Capability;
        /// <summary>
        /// デバイスタイプ
        /// </summary>
        public string DeviceType;
        /// <summary>
        /// VID
        /// </summary>
        public string VID;
        /// <summary>
        /// PID
        /// </summary>
        public string PID;
        /// <summary>
        /// SCSIポート番号
        /// </summary>
        public string ScsiPort;
        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IpAddr;
    };

    /// <summary>
    /// デバイス情報構造体(v5.1.0)
    /// </summary>
    public struct NS_DEVICE_INFO_085
    {
        /// <summary>
        /// Fields sit in declaration order, so reordering or inserting fields changes the marshaled
        /// layout.
        /// </summary>
        public byte QR;

        public byte Type;

        public UInt16 Code;

        public UInt32 Option;

        /// <summary>
        /// The signature is marshaled inline as exactly 8 chars, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] signature;
        
        public Int32 Length;

        /// <summary>
        /// JsonData is embedded by value, and its string fields stay null until assigned.
        /// </summary>
        public NS_DEVICE_INFO_085_JSON JsonData;

        public override string ToString()
        {
            // String.Format prints null strings as empty text. Code, signature and Length are left
            // out, and Option prints as a decimal number.
            string desc = String.Format("Type: {0}, model name: {1}, device name: {2}, option: {3}, serialNo: {4}, capability: {5}, deviceType: {6}, VID: {7}, PID: {8}, scsiPort: {9}, IP: {10}",
                    this.Type,
                    this.JsonData.ProductName,
                    this.JsonData.DeviceName,
                    this.Option,
                    this.JsonData.SerialNo,
                    this.JsonData.Capability,
                    this.JsonData.DeviceType,
                    this.JsonData.VID,
                    this.JsonData.PID,
                    this.JsonData.ScsiPort,
                    this.JsonData.IpAddr
                    );
            return desc;
        }
    }
    #endregion
}
