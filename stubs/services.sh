#!/usr/bin/env bash
# Starts/stops what the add-in talks to here: Azurite (the real Azure blob storage emulator, blob
# service only, data in a temporary folder, no telemetry) and the stand-in for the Evtenix web service (stubs/WebService).
#   stubs/services.sh start [path/to/WebService.exe]   (builds it into artifacts/ when not given)
#   stubs/services.sh stop
# Env: SERVICE_PORT (3000), BLOB_PORT (10000), SERVICES_DIR (pid files and logs),
#      UPDATE_VERSION / UPDATE_FILE (the installer the updates route offers).
set -euo pipefail
ROOT=$(cd "$(dirname "$0")/.." && pwd)
SERVICE_PORT=${SERVICE_PORT:-3000}
BLOB_PORT=${BLOB_PORT:-10000}
RUN=${SERVICES_DIR:-${TMPDIR:-/tmp}/evtenix-services-$SERVICE_PORT}

stop() {
  for name in webservice azurite; do
    if [ -f "$RUN/$name.pid" ]; then
      pid=$(cat "$RUN/$name.pid")
      kill "$pid" 2>/dev/null || true
      for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
      rm -f "$RUN/$name.pid"
    fi
  done
  [ -f "$RUN/azurite.dir" ] && rm -rf "$(cat "$RUN/azurite.dir")" "$RUN/azurite.dir"
  return 0
}

wait_for() { # name url pid
  for _ in $(seq 600); do
    curl -s -o /dev/null "$2" && return 0
    kill -0 "$3" 2>/dev/null || { echo "$1 exited, see $RUN/$1.log" >&2; cat "$RUN/$1.log" >&2; return 1; }
    sleep 0.1
  done
  echo "$1 did not answer at $2" >&2; return 1
}

start() {
  local exe=${1:-}
  if [ -z "$exe" ]; then
    dotnet build "$ROOT/stubs/WebService/WebService.csproj" --artifacts-path "$ROOT/artifacts" -nologo -v q >&2
    exe="$ROOT/artifacts/bin/WebService/debug/WebService.exe"
  fi
  [ -x "$ROOT/node_modules/.bin/azurite-blob" ] || (cd "$ROOT" && npm ci --no-audit --no-fund >&2)
  stop
  mkdir -p "$RUN"
  local data; data=$(mktemp -d "${TMPDIR:-/tmp}/azurite.XXXXXX")
  echo "$data" > "$RUN/azurite.dir"

  "$ROOT/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort "$BLOB_PORT" --location "$data" \
    --skipApiVersionCheck --loose --disableTelemetry > "$RUN/azurite.log" 2>&1 < /dev/null &
  echo $! > "$RUN/azurite.pid"

  local args=(--port "$SERVICE_PORT" --blob-endpoint "http://127.0.0.1:$BLOB_PORT/devstoreaccount1"
              --data "$ROOT/stubs/WebService/data.json")
  [ -n "${UPDATE_VERSION:-}" ] && args+=(--update-version "$UPDATE_VERSION")
  [ -n "${UPDATE_FILE:-}" ] && args+=(--update-file "$UPDATE_FILE")
  mono "$exe" "${args[@]}" > "$RUN/webservice.log" 2>&1 < /dev/null &
  echo $! > "$RUN/webservice.pid"

  wait_for azurite "http://127.0.0.1:$BLOB_PORT/devstoreaccount1?comp=list" "$(cat "$RUN/azurite.pid")" || { stop; exit 1; }
  wait_for webservice "http://127.0.0.1:$SERVICE_PORT/__state" "$(cat "$RUN/webservice.pid")" || { stop; exit 1; }
  echo "web service: http://127.0.0.1:$SERVICE_PORT  blob storage: http://127.0.0.1:$BLOB_PORT/devstoreaccount1  (logs in $RUN)"
}

case "${1:-}" in
  start) shift; start "$@" ;;
  stop) stop ;;
  *) echo "usage: $0 start [WebService.exe] | stop" >&2; exit 2 ;;
esac
