#!/usr/bin/env bash
# Builds and starts the site on ports of its own, runs the tests against it, and stops the site.
set -e
cd "$(dirname "$0")"
export PORT=${PORT:-8190}
export SITE_URL=http://127.0.0.1:$PORT/
log=$(mktemp)
./run.sh >"$log" 2>&1 &
site=$!
trap 'kill $site; wait $site; rm -f "$log"' EXIT
for i in $(seq 120); do
  curl -sf -o /dev/null --max-time 60 "${SITE_URL}Default.aspx" && break
  kill -0 $site 2>/dev/null || { cat "$log"; exit 1; }
  sleep 1
done
dotnet test tests -nologo || { cat "$log"; exit 1; }
