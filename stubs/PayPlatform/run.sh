#!/usr/bin/env bash
# Starts the payment platform stand-in (pay_platform.py) in the background unless its port already listens,
# and waits until it does. Idempotent.  Settings: PAYPLATFORM_PORT (8095), PAYPLATFORM_LOG (sent.log here).
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${PAYPLATFORM_PORT:-8095}"
export PAYPLATFORM_PORT="$PORT"
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if port_open; then
  echo "[pay-platform] already listening on 127.0.0.1:$PORT"
  exit 0
fi
mkdir -p "$HERE/logs"
nohup setsid python3 "$HERE/pay_platform.py" >>"$HERE/logs/platform.log" 2>&1 </dev/null &
echo $! >"$HERE/logs/platform.pid"
for _ in $(seq 1 50); do port_open && break; sleep 0.1; done
port_open || { echo "[pay-platform] did not start; last log lines:"; tail -n 20 "$HERE/logs/platform.log"; exit 1; }
echo "[pay-platform] ready on 127.0.0.1:$PORT (requests: ${PAYPLATFORM_LOG:-$HERE/sent.log}, GET http://127.0.0.1:$PORT/)"
