#!/usr/bin/env bash
# Starts the game server stand-in and the player together; the player reads typed commands from standard input.
set -euo pipefail
cd "$(dirname "$0")/../.."
port=${PORT:-8090}
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q > /dev/null
dotnet build examples/Player/Player.csproj -nologo -v q > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" > "${TMPDIR:-/tmp}/gameserver.log" 2>&1 &
server=$!
trap 'kill $server 2> /dev/null' EXIT
sleep 1
MAIN_RES_IP="http://127.0.0.1:$port/main/" dotnet examples/Player/bin/Debug/net10.0/Player.dll
