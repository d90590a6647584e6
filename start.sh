#!/usr/bin/env bash
# Starts the add-in the way Outlook does: the application server stand-in (stubs/AppServer) and the
# Outlook host (stubs/OutlookHost) on a copy of the example store, both under Mono.
#   ./start.sh [host arguments]      (see stubs/OutlookHost/OutlookHost.cs; ./build.sh first)
# The working folder ($DORVERO_WORK, default ~/dorvero-work) holds the store (John Doe's), the
# example INI, the server's data file and the add-in's own files (%APPDATA%); it is made on the
# first start: delete it to start afresh.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
work=${DORVERO_WORK:-$HOME/dorvero-work}
export MONO_IOMAP=all XDG_CONFIG_HOME="$work/appdata"
# The add-in picks its label file by the culture (text-en-US.xml, text-da-DK.xml).
case "${LANG:-C}" in C|C.*|POSIX) export LANG=en_US.UTF-8 ;; esac
if [ ! -d "$work/store" ]; then
  mkdir -p "$work/appdata"
  cp -r stubs/OutlookHost/example/store stubs/OutlookHost/example/dorvero.ini stubs/AppServer/data.txt "$work/"
  # The document system's working folder, whose map folders the filed mails go to.
  mkdir -p "$work/dorvero/map/meraud" "$work/dorvero/map/merasav"
  # The example appointments are dated from today: DAY+1 is tomorrow.
  for day in $(grep -oh 'DAY[-+][0-9]*' "$work"/store/Calendar/*.txt | sort -u); do
    sed -i "s/${day}T/$(date -d "${day#DAY} days" +%F)T/" "$work"/store/Calendar/*.txt
  done
fi
if [ -f bin/AppServer/AppServer.exe ]; then
  mono bin/AppServer/AppServer.exe 7000 "$work/data.txt" > "$work/server.log" &
  server=$!
  trap 'kill $server' EXIT
fi
cd "$work"
host=(mono "$root/bin/OutlookHost/OutlookHost.exe" "$work/store" --user jdoe@acme.example "$@")
if [ -n "${DISPLAY:-}" ]; then "${host[@]}"; else xvfb-run -a "${host[@]}"; fi
