#!/usr/bin/env bash
# Builds everything and runs all tests under mono, in a virtual X display for the forms.
# The tests start the SQL Server stand-in (stubs/SqlServer) themselves and stop it after.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GarnoNix.sln
packages=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')
cd tests/GarnoNix.Tests/bin/Debug/net48
status=0
MONO_IOMAP=all xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  GarnoNix.Tests.dll -noappdomain -xml test-results.xml || status=$?
grep -o 'passed="[0-9]*" failed="[0-9]*"' test-results.xml | head -1 | sed 's/passed="\([0-9]*\)" failed="\([0-9]*\)"/\1 passed, \2 failed/'
exit $status
