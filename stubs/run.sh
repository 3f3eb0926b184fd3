#!/bin/sh
# Starts Virtual Scanner Link under Xvfb with its stand-ins: the scanner driver's registry entries
# (install-driver.sh), model.ini, two stand-in scanners answering on 127.0.0.1 and 127.0.0.2, and
# a settings.xml searching those two addresses when there is none yet. Arguments go to the
# program (-lang=1028).
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/StandInScanner/StandInScanner.csproj -nologo -v q
app=bin/Debug/net48
standin=stubs/StandInScanner/bin/Debug/net48/StandInScanner.exe

sh stubs/install-driver.sh 0001 SIM0001 SI-1000
sh stubs/install-driver.sh 0002 SIM0002 SI-2000
cp stubs/model.ini $app/

settings="/usr/share/VSL/$(id -un)/settings.xml"
mkdir -p "$(dirname "$settings")"
[ -f "$settings" ] || printf '<VirtualScannerLink>\n  <ipList>127.0.0.1;127.0.0.2</ipList>\n</VirtualScannerLink>\n' > "$settings"

mono $standin answer 127.0.0.1 SI-1000 SIM0001 0x0638 0x2BB1 &
first=$!
mono $standin answer 127.0.0.2 SI-2000 SIM0002 0x0638 0x2BB1 &
second=$!
trap 'kill $first $second 2>/dev/null' EXIT
MONO_IOMAP=all xvfb-run -a mono $app/VirtualScannerLink.exe "$@"
