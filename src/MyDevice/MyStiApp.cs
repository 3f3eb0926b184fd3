/*
 * Looks up the command line that GetRegKey returns for a name under the still-image Registered
 * Applications key. It reduces that command line to the program path by cutting off the
 * /StiDevice:%1 argument and stripping the quotes.
 */
using System;
using Microsoft.Win32;

namespace MyDevice{
    #region My Sti App Class

    public static class MyStiApp {
        public const string RegisteredAppReg= @"SOFTWARE\Microsoft\Windows\CurrentVersion\StillImage\Registered Applications";
        static readonly string StiArg1 = "/StiDevice:%1".ToLower();
        static readonly string StiArg2 = "/StiEvent:%2".ToLower();

        public static string GetStiRegisteredApp(string stiName){
                return ExtractStiRegApp(MySystem.MyRegistryWOW6432.GetRegKey(
                    MySystem.RegHive.HKEY_LOCAL_MACHINE,RegisteredAppReg,stiName));
        }

        static string ExtractStiRegApp(string stiSetting){
            if(string.IsNullOrEmpty(stiSetting)){
                return "";
            }
            int start = stiSetting.ToLower().IndexOf(StiArg1);
            string regApp="";
            // start > 1 requires a character before the argument, and start - 1 drops that
            // separator. For example, "\"C:\app.exe\" /StiDevice:%1 /StiEvent:%2" gives
            // C:\app.exe.
            if(start>1){
                regApp = stiSetting.Substring(0,start-1).Trim(new char[] {'"'}).Trim();
            }else{
                regApp=stiSetting.Trim(new char[] { '"' }).Trim();
            }
            return regApp;
        }
    }
    #endregion
}
