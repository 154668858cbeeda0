#!/usr/bin/env bash
# bash start.sh            builds, starts the Mercari stand-in on 127.0.0.1:18080, points MerPro at it
#                          and opens MerPro's main window (under Xvfb when there is no DISPLAY).
# bash start.sh license [email-or-key] [app-id]
#                          starts the licence-server stand-in on 127.0.0.1:18081 and runs
#                          LicenseUtility's example against it.
set -e
cd "$(dirname "$0")"
dotnet build MerPro.sln -c Release -nologo -v q >/dev/null
stubs=stubs/Server/bin/Release/net48/StubServer.exe
if [ "$1" = license ]; then
  mono $stubs license 18081 & stub=$!
  trap 'kill $stub' EXIT
  sleep 1
  mono LicenseUtility/example/bin/Release/net48/LicenseExample.exe "${2:-user@example.com}" "${3:-1}"
  exit
fi
out=MerPro/bin/Release/net48
sed -i 's|key="MercariServer" value="[^"]*"|key="MercariServer" value="http://127.0.0.1:18080"|' $out/MerPro.exe.config
mono $stubs mercari 18080 & stub=$!
trap 'kill $stub' EXIT
sleep 1
if [ -n "$DISPLAY" ]; then mono $out/MerPro.exe; else xvfb-run -a -s "-screen 0 1280x800x24" mono $out/MerPro.exe; fi
