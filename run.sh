#!/bin/bash
# Starts Folder Monitor here, under Mono: builds the program when needed (the build puts the
# stand-ins for the Windows DLLs it calls, stubs/win32, beside it), puts stubs/bin (explorer.exe,
# xdg-open) first on PATH and runs the program with the given arguments (`debug` turns on trace
# logging).
# Without a desktop display: xvfb-run -a ./run.sh
set -e
root="$(cd "$(dirname "$0")" && pwd)"
exe="$root/FolderMonitor/bin/Debug/net48/FolderMonitor.exe"

if [ ! -f "$exe" ] || [ -n "$(find "$root"/FolderMonitor{,.Engine}/src "$root"/FolderMonitor{,.Engine}/*.csproj "$root"/stubs/{TinyIoC,WebView2,WindowsAPICodePack,win32} -newer "$exe" -print -quit)" ]; then
    dotnet build "$root/FolderMonitor/FolderMonitor.csproj"
fi

export PATH="$root/stubs/bin:$PATH"
export MONO_IOMAP=all
exec mono "$exe" "$@"
