#!/usr/bin/env bash
# Starts the online shop stand-in (online_shop.py) in the background unless its port already listens,
# and waits until it does. Idempotent.  Settings: ONLINESHOP_PORT (8094), ONLINESHOP_LOG (sent.log here).
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${ONLINESHOP_PORT:-8094}"
export ONLINESHOP_PORT="$PORT"
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if port_open; then
  echo "[online-shop] already listening on 127.0.0.1:$PORT"
  exit 0
fi
mkdir -p "$HERE/logs"
nohup setsid python3 "$HERE/online_shop.py" >>"$HERE/logs/shop.log" 2>&1 </dev/null &
echo $! >"$HERE/logs/shop.pid"
for _ in $(seq 1 50); do port_open && break; sleep 0.1; done
port_open || { echo "[online-shop] did not start; last log lines:"; tail -n 20 "$HERE/logs/shop.log"; exit 1; }
echo "[online-shop] ready on 127.0.0.1:$PORT (requests: ${ONLINESHOP_LOG:-$HERE/sent.log}, GET http://127.0.0.1:$PORT/)"
