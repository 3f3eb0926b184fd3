#!/bin/sh
# Stand-in for the scanner driver's installation: writes into Mono's registry what it writes on
# Windows for one scanner: the still-image class key <number> of vendor Melrovik, the USB enum key
# Vid_0638&Pid_2bb1\<serial no>, and the STI registered application "Scanner Button Manager",
# here stubs/ButtonManager.exe. Mono keeps key names in lower case.
#   install-driver.sh <number> <serial no> <model>
set -e
[ $# -eq 3 ] || { echo "usage: $0 <number> <serial no> <model>" >&2; exit 1; }
registry="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine"
manager="$(cd "$(dirname "$0")" && pwd)/ButtonManager.exe"

write_key() { # <key path> <value lines>
    mkdir -p "$registry/$1"
    printf '<values>\n%s\n</values>\n' "$2" > "$registry/$1/values.xml"
}

write_key "system/currentcontrolset/control/class/{6bdd1fc6-810f-11d0-bec7-08002be2092f}/$1" \
"<value name=\"DriverDesc\" type=\"string\">$3</value>
<value name=\"ProviderName\" type=\"string\">Melrovik</value>
<value name=\"DeviceType\" type=\"int\">1</value>
<value name=\"SubClass\" type=\"string\">StillImage</value>
<value name=\"MatchingDeviceId\" type=\"string\">usb\\vid_0638&amp;pid_2bb1</value>
<value name=\"CreateFileName\" type=\"string\">\\\\.\\Usbscan$1</value>"

write_key "system/currentcontrolset/enum/usb/vid_0638&pid_2bb1/$(echo "$2" | tr 'A-Z' 'a-z')" \
"<value name=\"Driver\" type=\"string\">{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\$1</value>"

write_key "software/microsoft/windows/currentversion/stillimage/registered applications" \
"<value name=\"Scanner Button Manager\" type=\"string\">\"$manager\" /StiDevice:%1 /StiEvent:%2</value>"
