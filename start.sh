#!/usr/bin/env bash
# Starts the stand-in servers if they are not running, then the program (Program.Main) on the
# platform stand-in: its screen is printed as text, commands are read from standard input.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/dienste.sh >&2
source "${LANTATO_DIENSTE:-/tmp/lantato-dienste}/env"
dotnet build 002_LANTATO/LANTATO.csproj -nologo > /tmp/lantato-build.log || { cat /tmp/lantato-build.log >&2; exit 1; }
exec dotnet 002_LANTATO/bin/Debug/net10.0/LANTATO.dll "$@"
