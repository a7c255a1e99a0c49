#!/usr/bin/env bash
# The start: builds, starts the servers' stand-in (arguments go to it, e.g. --channels 2), waits for it, then runs the
# host, which reads your input; the servers stop with the host.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/Server -v q -nologo -clp:ErrorsOnly
dotnet build examples/Host -v q -nologo -clp:ErrorsOnly
dotnet run --no-build --project stubs/Server -- "$@" &
server=$!
trap 'kill $server 2> /dev/null' EXIT
until (echo > /dev/tcp/127.0.0.1/18080) 2> /dev/null; do sleep 0.2; done
dotnet run --no-build --project examples/Host
