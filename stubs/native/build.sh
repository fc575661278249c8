#!/bin/sh
# Builds the native stand-ins libadvapi32.so and libkernel32.so (for WinAPIs.cs) into $1 (default: stubs/native/bin).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here/bin}
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -o "$out/libadvapi32.so" "$here/advapi32.c" -lcrypt
gcc -shared -fPIC -O2 -Wall -o "$out/libkernel32.so" "$here/kernel32.c"
