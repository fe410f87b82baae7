#!/usr/bin/env bash
# Builds the site and serves it at http://127.0.0.1:$PORT/ (8080 unless set) until stopped:
# Xvfb for the WinForms objects the pages make, fastcgi-mono-server4, and nginx in front.
set -e
cd "$(dirname "$0")"
port=${PORT:-8080}
dotnet build src/Site.csproj -nologo -v q
tmp=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; rm -rf "$tmp"' EXIT
trap 'exit 0' TERM INT
Xvfb -displayfd 3 -nolisten tcp 3>"$tmp/display" 2>/dev/null & pids+=($!)
while [ ! -s "$tmp/display" ]; do sleep 0.1; done
cat > "$tmp/nginx.conf" <<EOF
pid $tmp/nginx.pid;
error_log stderr;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$port;
    root $PWD/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$((port + 1));
    }
  }
}
EOF
# One request at a time: Mono's GDI+ text code (used by WinForms and by printing) crashes the
# process when two requests run it at once.
DISPLAY=:$(cat "$tmp/display") fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$((port + 1)) /maxconns=1 /maxreqs=1 & pids+=($!)
nginx -p "$tmp" -c "$tmp/nginx.conf" -g 'daemon off;' & pids+=($!)
echo "Serving http://127.0.0.1:$port/"
wait
