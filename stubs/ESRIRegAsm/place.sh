#!/bin/sh
# Places the ESRIRegAsm stand-in in the current folder where Installer1's command resolves under
# Mono: under the names "\ArcGIS\bin\ESRIRegAsm.exe" and "/ArcGIS/bin/ESRIRegAsm.exe", quotes included.
exe="$(dirname "$0")/bin/Debug/net48/ESRIRegAsm.exe"
mkdir -p '"/ArcGIS/bin'
cp "$exe" '"\ArcGIS\bin\ESRIRegAsm.exe"'
cp "$exe" '"/ArcGIS/bin/ESRIRegAsm.exe"'
chmod +x '"\ArcGIS\bin\ESRIRegAsm.exe"' '"/ArcGIS/bin/ESRIRegAsm.exe"'
