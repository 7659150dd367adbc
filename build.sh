#!/bin/sh
# Builds the stand-ins and both programs, then runs the tests under Mono (needs DISPLAY);
# arguments go to the xunit runner (e.g. -method "*Retry*").
set -e
top=$(cd "$(dirname "$0")" && pwd)
"$top/stubs/build.sh"
dotnet build "$top/tests/Tests.csproj"
cd "$top/tests/bin/Debug/net48"
mkdir -p FW
export MONO_IOMAP=all LD_LIBRARY_PATH="$top/stubs/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
# The runner sits beside the tests and runs them in its own AppDomain, so that ApplicationBase is
# this folder with its trailing slash, as the programs' paths expect.
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/* .
status=0
mono xunit.console.exe Tests.dll -noappdomain -parallel none "$@" > test-output.txt 2>&1 || status=$?
cat test-output.txt
awk '/Tests  Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed" }' test-output.txt
exit $status
