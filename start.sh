#!/usr/bin/env bash
# Starts the program.
#   start.sh           PostgreSQL and the stand-ins in stubs/, then the web site (pages, ASMX services and the
#                      Web API) under fastcgi-mono-server4 behind nginx on http://127.0.0.1:8080
#   start.sh services  only PostgreSQL and the stand-ins in stubs/ (SQL Server replacement, SMS gateway)
#   start.sh sender    the services, then the member-notice sender (006) in the foreground
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
what="${1:-site}"
for s in stubs/*/run.sh; do
    [ -f "$s" ] && bash "$s"
done
case "$what" in
    services) ;;
    site) bash 004_JalviNo/run-site.sh ;;
    sender)
        dotnet build 006_DAL/WxMessageSend.csproj -c Release
        cd 006_DAL/bin/Release/net48 && exec mono WxMessageSend.exe
        ;;
    *) echo "usage: start.sh [site|services|sender]" >&2; exit 2 ;;
esac
