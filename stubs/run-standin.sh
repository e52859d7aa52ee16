#!/usr/bin/env bash
# Stand-in for the device hardware (not the maker's firmware): builds the pty shim and the device
# stand-in when missing, then runs the stand-in (stop it with Ctrl-C or kill; the serial link is removed).
# With no arguments it plays three devices on /dev/ttyUSB9 and 127.0.0.2-4:
#   SN0001 A001 (SG30KTL) address 1, SN0002 A002 (SG60KTL) address 2, SN0003 A080 (SG110CX) address 3.
# Any arguments are passed to DeviceStandIn.exe instead (see --help).
# The program then runs with: LD_PRELOAD=<this folder>/ptyshim.so mono iConfig.exe
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
command -v mono >/dev/null || { echo "mono is missing: apt-get install -y mono-complete" >&2; exit 1; }
[ -f "$here/ptyshim.so" ] || gcc -shared -fPIC -o "$here/ptyshim.so" "$here/ptyshim.c" -ldl
exe="$here/DeviceStandIn/bin/Release/net48/DeviceStandIn.exe"
[ -f "$exe" ] || dotnet build "$here/DeviceStandIn" -c Release -v q >&2
if [ $# -eq 0 ]; then
  set -- --dev SN0001,A001,1,127.0.0.2 --dev SN0002,A002,2,127.0.0.3 --dev SN0003,A080,3,127.0.0.4
fi
serial=/dev/ttyUSB9 prev=
for a in "$@"; do [ "$prev" = --serial ] && serial="$a"; prev="$a"; done
mono "$exe" "$@" &
pid=$!
# Mono ends on SIGTERM without cleaning up: remove the serial link here.
cleanup() { kill "$pid" 2>/dev/null || true; wait "$pid" 2>/dev/null || true; [ -L "$serial" ] && rm -f "$serial"; exit 0; }
trap cleanup TERM INT
wait "$pid"
