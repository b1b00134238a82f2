#!/usr/bin/env bash
# The start command: the replacement backend (stubs/Server) on a loopback port, and the app's start program (start/) pointed at it.
# PORT chooses the port (default 5080); SIGNIN_EMAIL, SIGNIN_FIRST_NAME, SIGNIN_LAST_NAME the account the sign-in stand-in signs in.
# Ctrl+C stops both.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-5080}"

dotnet build stubs/Server/Server.csproj
dotnet build start/Start.csproj

dotnet run --no-build --project stubs/Server -- --port "$PORT" &
server=$!
trap 'kill -TERM "$server" 2>/dev/null || true' EXIT
until (echo > "/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; do
  kill -0 "$server" 2>/dev/null || { echo "The replacement backend did not start." >&2; exit 1; }
  sleep 0.2
done

SERVER_BASE_URL="http://127.0.0.1:$PORT/api" dotnet run --no-build --project start
