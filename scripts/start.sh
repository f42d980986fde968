#!/usr/bin/env bash
# Starts the add-in in the stand-in Outlook: Azurite and the web-service stand-in, then the host example
# (under Xvfb when there is no display). Arguments go to the example (the host's major version, e.g. 12).
set -euo pipefail
cd "$(dirname "$0")/.."
[ -d node_modules/azurite ] || npm ci --no-audit --no-fund
dotnet build DallaZa.sln --artifacts-path artifacts -v q -nologo
export SERVICE_PORT=${SERVICE_PORT:-3000} BLOB_PORT=${BLOB_PORT:-10000}
bash stubs/services.sh start
trap 'bash stubs/services.sh stop' EXIT
run=(mono artifacts/bin/Example/debug/Example.exe "http://127.0.0.1:$SERVICE_PORT" "$@")
if [ -z "${DISPLAY:-}" ]; then xvfb-run -a -s "-screen 0 1400x900x24" "${run[@]}"; else "${run[@]}"; fi
