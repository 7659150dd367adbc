#!/bin/sh
# Builds the stand-ins and both programs, then runs the tests under Mono (needs DISPLAY).
set -e
top=$(cd "$(dirname "$0")" && pwd)
"$top/stubs/build.sh"
dotnet build "$top/tests/Tests.csproj"
cd "$top/tests/bin/Debug/net48"
mkdir -p FW
export MONO_IOMAP=all LD_LIBRARY_PATH="$top/stubs/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
status=0
mono "$runner" Tests.dll -parallel none | tee test-output.txt || status=$?
awk '/Tests  Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed" }' test-output.txt
exit $status
