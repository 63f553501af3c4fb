#!/usr/bin/env bash
# Starts the program's services.
#   start.sh services  PostgreSQL and the stand-ins in stubs/ (SQL Server replacement, SMS gateway)
#   start.sh sender    the services, then the member-notice sender (006) in the foreground
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
what="${1:-services}"
for s in stubs/*/run.sh; do
    [ -f "$s" ] && bash "$s"
done
case "$what" in
    services) ;;
    sender)
        dotnet build 006_DAL/WxMessageSend.csproj -c Release
        cd 006_DAL/bin/Release/net48 && exec mono WxMessageSend.exe
        ;;
    *) echo "usage: start.sh [services|sender]" >&2; exit 2 ;;
esac
