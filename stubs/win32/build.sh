#!/bin/sh
# Builds the stand-ins for the Windows DLLs (see win32.c) into the folder given (default lib/):
# Mono finds libuser32.so and the others beside the assembly that calls them, or on LD_LIBRARY_PATH.
set -e
cd "$(dirname "$0")"
out="${1:-lib}"
mkdir -p "$out"
for name in user32 shell32 shlwapi comctl32; do
    [ "$out/lib$name.so" -nt win32.c ] || gcc -shared -fPIC -O2 -Wall -o "$out/lib$name.so" win32.c -lgdiplus
done
