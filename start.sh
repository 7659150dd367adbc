#!/bin/sh
# Starts WeldeLor (the Airoha updater) or CyleRex (the audio-chip/MCU updater) under Mono on the
# stand-ins; the devices are read from $STUB_STATE_DIR (default: ./state).
top=$(cd "$(dirname "$0")" && pwd)
cd "$top/src/$1/bin/Debug/net48" || exit 1
export MONO_IOMAP=all LD_LIBRARY_PATH="$top/stubs/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" STUB_STATE_DIR="${STUB_STATE_DIR:-$top/state}"
exec mono "$1.exe"
