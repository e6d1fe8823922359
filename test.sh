#!/usr/bin/env bash
# Installs and starts the stand-in servers the tests need, builds the solution and runs all tests.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/dienste.sh
source "${LANTATO_DIENSTE:-/tmp/lantato-dienste}/env"
dotnet test LANTATO.sln "$@"
