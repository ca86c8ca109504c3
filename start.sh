#!/usr/bin/env bash
# Starts the SQL Server stand-in with its default data on 127.0.0.1,14330, then the program;
# the stand-in stops when the program's window closes.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GarnoNix.sln
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll 14330 stubs/SqlServer/data > standin.log &
standin=$!
trap 'kill $standin' EXIT
until grep -q listening standin.log; do sleep 0.2; done
cd GarnoNix.Scribe/bin/Debug/net48
MONO_IOMAP=all mono GarnoNix.Scribe.exe
