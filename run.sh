#!/usr/bin/env bash
# Builds and starts the Galaxy back office: MariaDB, fastcgi-mono-server4 and nginx on http://127.0.0.1:8080/.
#   ./run.sh        start it and keep it running until Ctrl-C
#   ./run.sh test   start it, run the tests, stop what it started
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD

if ! command -v fastcgi-mono-server4 mcs nginx mariadbd >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel mono-fastcgi-server4 nginx-light mariadb-server
fi
(cd src && npm install --no-audit --no-fund --loglevel=error)
dotnet build src/GalaxyBackEnd.csproj -nologo -v q

if ! service mariadb status >/dev/null; then
    service mariadb start
    started_db=1
fi
mysql -e "CREATE DATABASE IF NOT EXISTS galaxy;
    CREATE USER IF NOT EXISTS 'galaxy'@'localhost' IDENTIFIED BY 'galaxy';
    GRANT ALL ON galaxy.* TO 'galaxy'@'localhost';"
mysql galaxy < db/galaxy.sql

mkdir -p run/tmp
nginx=(nginx -p "$root/run/" -c "$root/conf/nginx.conf" -e "$root/run/error.log")
stop() {
    "${nginx[@]}" -s stop 2>/dev/null || true
    kill "${fastcgi:-}" 2>/dev/null || true
    if [ -n "${started_db:-}" ]; then service mariadb stop; fi
}
trap stop EXIT
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
fastcgi=$!
"${nginx[@]}"

for _ in $(seq 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/Products/Index && break
    sleep 2
done

if [ "${1:-}" = test ]; then
    node --test tests/
else
    echo "Galaxy back office: http://127.0.0.1:8080/Products/Index (Ctrl-C stops it)"
    wait "$fastcgi"
fi
