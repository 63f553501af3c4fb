#!/usr/bin/env bash
# Starts the web site: fastcgi-mono-server4 on 127.0.0.1:9000 serving 004_JalviNo/src, behind nginx on
# 127.0.0.1:8080 (nginx.conf.in). Idempotent: a part already listening is left running. Waits for both ports.
#   run-site.sh          build the site if its assembly is missing, then start
#   run-site.sh stop     stop what this script started
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
site="$here/src"
run="${JALVINO_SITE_RUN:-/tmp/jalvino-site}"
mkdir -p "$run"
export MONO_IOMAP=all

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

wait_port() {
    for _ in $(seq 1 60); do
        listening "$1" && return 0
        sleep 1
    done
    echo "run-site.sh: nothing listens on 127.0.0.1:$1 (see $run)" >&2
    return 1
}

stop_pid() {
    local f="$run/$1.pid"
    if [ -f "$f" ]; then
        local pid; pid="$(cat "$f")"
        if kill -0 "$pid" 2>/dev/null; then kill "$pid"; fi
        rm -f "$f"
    fi
}

if [ "${1:-start}" = "stop" ]; then
    stop_pid nginx
    stop_pid fastcgi
    exit 0
fi

if [ ! -f "$site/bin/JalviNo.Web.dll" ]; then
    dotnet build "$here/JalviNo.Web.csproj" -c Release
fi

if ! listening 9000; then
    nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 /loglevels=Error,Warning \
        /logfile="$run/fastcgi.log" >"$run/fastcgi.out" 2>&1 &
    echo $! >"$run/fastcgi.pid"
fi
wait_port 9000

if ! listening 8080; then
    sed "s|@RUN@|$run|g" "$here/nginx.conf.in" >"$run/nginx.conf"
    nginx -c "$run/nginx.conf" -g "daemon on;"
fi
wait_port 8080
echo "site: http://127.0.0.1:8080/Login.aspx"
