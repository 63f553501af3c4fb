#!/usr/bin/env bash
# Starts the micro-service registry stand-in (wap_registry.py) in the background unless its port already listens,
# and waits until it does. Idempotent.  Settings: WAPREGISTRY_PORT (8096), WAPREGISTRY_LOG (logs/registered.log here).
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${WAPREGISTRY_PORT:-8096}"
export WAPREGISTRY_PORT="$PORT"
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if port_open; then
  echo "[wap-registry] already listening on 127.0.0.1:$PORT"
  exit 0
fi
mkdir -p "$HERE/logs"
nohup setsid python3 "$HERE/wap_registry.py" >>"$HERE/logs/registry.log" 2>&1 </dev/null &
echo $! >"$HERE/logs/registry.pid"
for _ in $(seq 1 50); do port_open && break; sleep 0.1; done
port_open || { echo "[wap-registry] did not start; last log lines:"; tail -n 20 "$HERE/logs/registry.log"; exit 1; }
echo "[wap-registry] ready on 127.0.0.1:$PORT (registrations: ${WAPREGISTRY_LOG:-$HERE/logs/registered.log}, GET http://127.0.0.1:$PORT/)"
