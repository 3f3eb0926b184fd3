namespace VirtualScannerLink
{
    /// <summary>
    /// The window message the re-link monitor posts when the linked scanner is found again.
    /// </summary>
    public static class VirtualScannerLinkMessage
    {
        public const int HWND_BROADCAST = 0xffff;
        public const int WM_USER = 0x0400;
        public const int WM_DEVICE_MESSAGE = WM_USER + 0x0100;
        public const int DEVICE_MESSAGE_READY = 1;
    }
}
