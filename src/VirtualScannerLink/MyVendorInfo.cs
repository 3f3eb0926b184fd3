/*
 * Builds the case-insensitive vendor table that MyScannerManager checks before falling back to
 * Vendor.ini. The first access runs this static constructor, which in turn runs the static
 * constructors of MyMelrovikConst and MyBrotherConst and their path lookups.
 */
using System;
using System.Collections.Generic;

namespace VirtualScannerLink
{
    public class MyVendorInfo
    {
        //Lazy initialization.
        public static readonly Dictionary<string/*vendor, lower case*/, MyVendorStruct> Info;
        static MyVendorInfo()
        {
            Info = new Dictionary<string, MyVendorStruct>(StringComparer.InvariantCultureIgnoreCase);

            MyVendorStruct s1 = new MyVendorStruct
            {
                vendor = "melrovik",
                appFullPath = MyMelrovikConst.AppFullPathName,
                functionGUID = MyMelrovikConst.ScanFunctionGuid
            };
            MyVendorStruct s2 = new MyVendorStruct
            {
                vendor = "brother",
                appFullPath = MyBrotherConst.AppFullPathName,
                functionGUID = MyBrotherConst.ScanFunctionGuid
            };

            // Keys are the vendor strings. A duplicate key would throw inside the static
            // constructor and leave the type unusable.
            Info.Add(s1.vendor, s1);
            Info.Add(s2.vendor, s2);
            //Velbevan works on Melrovik's app.
            MyVendorStruct s3 = new MyVendorStruct
            {
                vendor = "obrefen",
                appFullPath = MyMelrovikConst.AppFullPathName,
                functionGUID = MyMelrovikConst.ScanFunctionGuid
            };
            // Three entries reference the same MyMelrovikConst path and the same dictionary
            // instance, so a change to that table shows up in all three.
            MyVendorStruct s4 = new MyVendorStruct
            {
                vendor = "velbevan",
                appFullPath = MyMelrovikConst.AppFullPathName,
                functionGUID = MyMelrovikConst.ScanFunctionGuid
            };

            Info.Add(s3.vendor, s3);
            Info.Add(s4.vendor, s4);
        }
    }
}
