namespace VirtualScannerLink
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;

    public enum ErrorHostMessage
    {
        /// <summary>
        /// Members after ERR_SUCCESS take consecutive values, so inserting or reordering members
        /// changes every later code.
        /// </summary>
        ERR_SUCCESS = 0,            /* Scan success */
        ERR_HOST_NOT_FOUND,         /* Host not found */
        ERR_TIMEDOUT,               /* The operation timed out */
        ERR_CONNECT_ABORTED,        /* An established connection was aborted by the software in your host machine */
        ERR_IO_PENDING,             /* Overlapped I/O operation is in progress */
        ERR_OPERATION_ABORTED,      /* The I/O operation has been aborted because of either a thread exit or an application request */
        ERR_SCANNER_BUSY,           /* Previous scan in progress */
        ERR_DISCONNECT_OR_NOT,      /* Scanning aborted because of issuing DISCONNEC or not */
        ERR_ITS_YOUR_TURN,          /* It's your turn now! */
        ERR_SCANNER_MISSING,        /* 掃瞄器不存在 */
        ERR_CHECK_VID_PID,          /* Please check Vendor ID and Product ID */
        ERR_SCANNER_BUTTON_SHORT_PRESSED, /* 掃瞄器按鍵按下 */
        ERR_SCANNER_BUTTON_LONG_PRESSED,   /* long press */
        ERR_TIMEOUT_CHANGE,         /* timeout value changed */
        ERR_UNKNOWN,                /* Unknown error occurred during scanning */
        ERR_HAVEREALDEVICEPLUGIN,             /* Please uninstall some device plugins or use different scanner */
        ERR_SCANNER_BUSY_SCANNING,  /* Device is busy scanning */
        ERR_SCANNER_READY,          /* Device plugged or closed */
        ERR_GET_CLIENT_INFO,        /* Get Client Information */
        ERR_GET_CLIENT_INFO_UNICODE // Get Client Information as Unicode
    }

    public delegate void HostBackFunc(HostMessage hostMessage);

    /// <summary>
    /// Fixed packed layout: three 32-char arrays, a 4-byte message code and 128 data bytes; the
    /// arrays must hold exactly SizeConst elements when marshaled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HostMessage
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] szHostIP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] szModelName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] szSN;
        public UInt32 dwMessage;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] bData;
    }

    public struct MySettingStruct
    {
        public string lcid;
        public int timeout;
        public List<string> ipList;
        public string connectedScanner; // device name save in SCM

        public bool autoLink;
        public bool autoClose;
        public bool allowSwitchDeivce;
        public bool autoReLink;
        /// <summary>
        /// Passed through GetSuitalbeAutoReLinkTime when assigned to AutoReLinkTime, which accepts
        /// 10 to 300 seconds or the values 1 to 5 read as minutes.
        /// </summary>
        public int autoReLinkTime;

        // For total scan client info
        public bool includeHostName;
        public bool includeName;
        public string name;
        public string username;
    }

    public enum MyVSAction
    {
        None = 0,
        Construct = 1,
        Load = 2,
        Initialize = 3,
        GetSupportedDevices = 4,
        Connect = 5,
        Disconnect = 6,
        Terminate = 7,
    }

    public struct MyVendorStruct
    {
        public string vendor;
        public string appFullPath;
        public Dictionary<string, string> functionGUID;
    }
}
