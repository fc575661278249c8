#!/usr/bin/env bash
# Builds the app and serves it: nginx (HTTPS on $HTTPS_PORT, plain HTTP on $HTTP_PORT) in front of
# fastcgi-mono-server4. Stays in the foreground until stopped. SKIP_BUILD=1 skips install and build.
set -euo pipefail
cd "$(dirname "$0")/.."
root=$PWD
HTTPS_PORT=${HTTPS_PORT:-8443}
HTTP_PORT=${HTTP_PORT:-8080}
run=${RUN_DIR:-$root/run}
[ "${SKIP_BUILD:-0}" = 1 ] || bash scripts/build.sh
mkdir -p "$run/tmp"

if [ ! -f "$run/cert.pem" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=localhost" \
        -keyout "$run/key.pem" -out "$run/cert.pem" 2>/dev/null
fi

cat > "$run/nginx.conf" <<CONF
user root;
worker_processes 1;
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 256; }
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/tmp/body;
    fastcgi_temp_path $run/tmp/fastcgi;
    proxy_temp_path $run/tmp/proxy;
    uwsgi_temp_path $run/tmp/uwsgi;
    scgi_temp_path $run/tmp/scgi;
    server {
        listen 127.0.0.1:$HTTPS_PORT ssl;
        listen 127.0.0.1:$HTTP_PORT;
        ssl_certificate $run/cert.pem;
        ssl_certificate_key $run/key.pem;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME $root/src\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass unix:$run/fastcgi.sock;
        }
    }
}
CONF

export MONO_IOMAP=all
export LD_LIBRARY_PATH="$root/stubs/native/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
rm -f "$run/fastcgi.sock"
fastcgi-mono-server4 /applications=/:"$root/src" /socket=unix:"$run/fastcgi.sock" /printlog=true \
    > "$run/fastcgi.log" 2>&1 &
fcgi=$!
trap 'kill $fcgi 2>/dev/null; [ -f "$run/nginx.pid" ] && kill $(cat "$run/nginx.pid") 2>/dev/null; exit 0' INT TERM EXIT
for _ in $(seq 1 100); do [ -S "$run/fastcgi.sock" ] && break; sleep 0.2; done
chmod 666 "$run/fastcgi.sock" 2>/dev/null || true
echo "Serving https://127.0.0.1:$HTTPS_PORT and http://127.0.0.1:$HTTP_PORT (logs in $run)"
nginx -c "$run/nginx.conf" &
wait $!
