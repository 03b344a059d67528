#!/usr/bin/env bash
# Starts the game: builds it, starts the server stand-in on 127.0.0.1 (port RUNNER_SERVER_PORT,
# default 8642), points the game at it through the proxy setting, and runs the example host, which
# reads commands from stdin. The server stops when the host ends.
set -euo pipefail
cd "$(dirname "$0")"
port="${RUNNER_SERVER_PORT:-8642}"
dotnet build Runner.sln -v q -nologo >&2
dotnet stubs/server/bin/Debug/net10.0/RunnerServer.dll --port "$port" 2>>"${RUNNER_SERVER_LOG:-/dev/null}" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.1; done
http_proxy="http://127.0.0.1:$port" dotnet host/bin/Debug/net10.0/RunnerHost.dll
