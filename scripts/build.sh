#!/usr/bin/env bash
# Installs what a fresh machine lacks and builds the stand-ins, the web app and the tests.
set -euo pipefail
cd "$(dirname "$0")/.."

pkgs="mono-complete mono-fastcgi-server4 nginx-light openssl fonts-dejavu-core gcc libc6-dev libcrypt-dev curl"
missing=""
for p in $pkgs; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

# Sign-in stand-ins (LogonUser, CloseHandle) as native libraries for Mono's DllImport.
bash stubs/native/build.sh stubs/native/bin

# The four font files DemoFontResolver loads, copied from Debian's DejaVu fonts.
fonts=src/client/assets/fonts/hpfonts
mkdir -p "$fonts"
dv=/usr/share/fonts/truetype/dejavu
cp "$dv/DejaVuSans.ttf" "$fonts/hpsimplified_rg-webfont.ttf"
cp "$dv/DejaVuSans-Bold.ttf" "$fonts/hpsimplified-webfont.ttf"
cp "$dv/DejaVuSans.ttf" "$fonts/hpsimplifiedhans-regular-webfont.ttf"
cp "$dv/DejaVuSans-Bold.ttf" "$fonts/hpsimplifiedhans-bold-webfont.ttf"

dotnet build tests/IXVEVO.Selbelia.Web.Tests.csproj -nologo -v q -clp:ErrorsOnly
# Sends kernel32.dll to the CloseHandle stand-in (Debian's Mono maps kernel32 to __Internal).
cp stubs/native/IXVEVO.Selbelia.Web.dll.config src/bin/
cp stubs/native/IXVEVO.Selbelia.Web.dll.config tests/bin/
