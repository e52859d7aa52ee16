#!/usr/bin/env bash
# Starts the device stand-in (three devices: /dev/ttyUSB9 and 127.0.0.2-4), then the program from its
# output folder, with the pty shim so that Mono's SerialPort can open the stand-in's serial link.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$here/iConfig.csproj" -v q >&2
"$here/stubs/run-standin.sh" "$@" > "$here/bin/standin.log" 2>&1 &
standin=$!
trap 'kill $standin 2>/dev/null || true' EXIT
sleep 3
cd "$here/bin/Debug/net48"
LD_PRELOAD="$here/stubs/ptyshim.so" MONO_IOMAP=all mono iConfig.exe
