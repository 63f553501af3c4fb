#!/usr/bin/env bash
# Starts the takeout and delivery platform stand-in (takeout_gateway.py) in the background unless its port already listens,
# and waits until it does. Idempotent.  Settings: TAKEOUTGATEWAY_PORT (8093), TAKEOUTGATEWAY_LOG (sent.log here).
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${TAKEOUTGATEWAY_PORT:-8093}"
export TAKEOUTGATEWAY_PORT="$PORT"
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if port_open; then
  echo "[takeout-gateway] already listening on 127.0.0.1:$PORT"
  exit 0
fi
mkdir -p "$HERE/logs"
nohup setsid python3 "$HERE/takeout_gateway.py" >>"$HERE/logs/gateway.log" 2>&1 </dev/null &
echo $! >"$HERE/logs/gateway.pid"
for _ in $(seq 1 50); do port_open && break; sleep 0.1; done
port_open || { echo "[takeout-gateway] did not start; last log lines:"; tail -n 20 "$HERE/logs/gateway.log"; exit 1; }
echo "[takeout-gateway] ready on 127.0.0.1:$PORT (requests: ${TAKEOUTGATEWAY_LOG:-$HERE/sent.log}, GET http://127.0.0.1:$PORT/)"
