#!/usr/bin/env bash
# Builds the report grid if needed and starts the example site on http://127.0.0.1:8080/Default.aspx
# (Mono's FastCGI server behind nginx) with the local SMTP server on 127.0.0.1:2525, all in the background.
# `./run.sh stop` stops them.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
run="$root/.run"
for p in nginx fastcgi smtp; do
  [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null || true
  rm -f "$run/$p.pid"
done
[ "${1:-}" = stop ] && exit 0

dll="$root/src/bin/FTReportGrid.dll"
if [ ! -f "$dll" ] || [ -n "$(find "$root/src" -name '*.cs' -newer "$dll")" ]; then
  dotnet build "$root/src/FTReportGrid.csproj"
fi
mkdir -p "$run/nginx"
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$run/Maildir" > "$run/smtp.log" 2>&1 &
echo $! > "$run/smtp.pid"
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/nginx;
  fastcgi_temp_path $run/nginx;
  proxy_temp_path $run/nginx;
  uwsgi_temp_path $run/nginx;
  scgi_temp_path $run/nginx;
  server {
    listen 127.0.0.1:8080;
    root $root/src;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$run/nginx.conf"

# The first request compiles the pages.
for i in $(seq 60); do
  curl -sf -o /dev/null http://127.0.0.1:8080/Default.aspx && break
  [ "$i" = 60 ] && { echo "the site did not start: see $run/fastcgi.log" >&2; exit 1; }
  sleep 2
done
echo "Report: http://127.0.0.1:8080/Default.aspx (also ?device=mobile and ?device=tablet)"
echo "Mail sent from the report lands in $run/Maildir/new"
echo "The error log is $root/src/App_Data/ErrorLog.txt"
