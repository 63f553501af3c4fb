#!/usr/bin/env bash
# Starts the SMS gateway stand-in (sms_gateway.py) in the background unless its port already listens,
# and waits until it does. Idempotent.  Settings: SMSGATEWAY_PORT (8091), SMSGATEWAY_LOG (sent.log here).
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${SMSGATEWAY_PORT:-8091}"
export SMSGATEWAY_PORT="$PORT"
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if port_open; then
  echo "[sms-gateway] already listening on 127.0.0.1:$PORT"
  exit 0
fi
mkdir -p "$HERE/logs"
nohup setsid python3 "$HERE/sms_gateway.py" >>"$HERE/logs/gateway.log" 2>&1 </dev/null &
echo $! >"$HERE/logs/gateway.pid"
for _ in $(seq 1 50); do port_open && break; sleep 0.1; done
port_open || { echo "[sms-gateway] did not start; last log lines:"; tail -n 20 "$HERE/logs/gateway.log"; exit 1; }
echo "[sms-gateway] ready on 127.0.0.1:$PORT (messages: ${SMSGATEWAY_LOG:-$HERE/sent.log}, GET http://127.0.0.1:$PORT/sms/sent)"
