#!/usr/bin/env bash
# Installs what the program needs from Debian. Safe to run again: it installs only what is missing.
set -euo pipefail
packages="mono-complete mono-fastcgi-server4 nginx-light postgresql"
missing=""
for p in $packages; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
