#!/usr/bin/env bash
# Builds everything, starts Azurite and the web-service stand-in, runs the xunit tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
[ -d node_modules/azurite ] || npm ci --no-audit --no-fund
dotnet build DallaZa.sln --artifacts-path artifacts -v q -nologo
export SERVICE_PORT=${SERVICE_PORT:-3100} BLOB_PORT=${BLOB_PORT:-10100}
bash stubs/services.sh start
trap 'bash stubs/services.sh stop' EXIT
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/*/tools/net48 | tail -1)/xunit.console.exe
# a home of its own: the add-in's settings (Mono's registry) and its folders start empty
home=$(mktemp -d)
set +e
HOME=$home EVTENIX_SERVICE_URL=http://127.0.0.1:$SERVICE_PORT xvfb-run -a mono "$runner" artifacts/bin/DallaZa.Tests/debug/DallaZa.Tests.dll -noshadow -parallel none | tee artifacts/test.log
status=${PIPESTATUS[0]}
set -e
grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+' artifacts/test.log | tail -1 | awk -F'[:,] ' '{print "tests: " ($2-$6-$4) " passed, " ($6+$4) " failed"}'
exit $status
