/*
 * Holds a scanner's model name with its PID and VID numbers.
 */
namespace MyDevice
{
    using System;

    public struct ScannerID
    {
        public string Model;
        public UInt16 PID;
        public UInt16 VID;
    }
}
