#!/usr/bin/env bash
# The portal's start, stop and test commands.
#   ./portal.sh start   builds everything, starts MariaDB, the stand-ins, fastcgi-mono-server4 and nginx
#   ./portal.sh stop    stops them
#   ./portal.sh test    stops a started site, starts everything on a fresh database, runs the tests, stops
set -eu
ROOT=$(cd "$(dirname "$0")" && pwd)
cd "$ROOT"
SQL_PORT=14330
DB_PORT=3307
STORAGE_PORT=14380

build() {
    dotnet build src/GarviVan.csproj -nologo -v q
    for stub in SqlServerStandIn StorageStandIn AutoSplit; do
        dotnet build stubs/$stub -c Release -nologo -v q
    done
}

# a service-account key of our own for the storage client (never committed)
make_key() {
    [ -f src/firebase-service-account-key.json ] && return 0
    openssl genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:2048 -out .run/key.pem 2> /dev/null
    cat > src/firebase-service-account-key.json <<EOF
{
  "type": "service_account",
  "project_id": "portal-local",
  "private_key_id": "local",
  "private_key": "$(awk '{printf "%s\\n", $0}' .run/key.pem)",
  "client_email": "portal@portal-local.iam.gserviceaccount.com",
  "client_id": "1",
  "token_uri": "http://127.0.0.1:$STORAGE_PORT/token"
}
EOF
    rm .run/key.pem
}

wait_port() {
    for _ in $(seq 1 120); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.5
    done
    echo "nothing answers on 127.0.0.1:$1" >&2
    return 1
}

start() {
    STATE=$ROOT/.run/$1
    mkdir -p "$STATE"
    build
    make_key
    if [ ! -d "$STATE/mysql" ]; then
        mariadb-install-db --no-defaults --datadir="$STATE/mysql" --auth-root-authentication-method=normal \
            --skip-test-db > "$STATE/mysql-install.log"
    fi
    mariadbd --no-defaults --datadir="$STATE/mysql" --socket="$STATE/mysql.sock" --port=$DB_PORT \
        --bind-address=127.0.0.1 --user="$(whoami)" --pid-file="$STATE/mysql.pid" \
        --log-error="$STATE/mysql.err" < /dev/null > /dev/null 2>&1 &
    echo $! > "$ROOT/.run/pids"
    wait_port $DB_PORT
    mariadb --socket="$STATE/mysql.sock" -uroot < db/schema.sql
    dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll $SQL_PORT \
        "Server=127.0.0.1;Port=$DB_PORT;User ID=root;Database=garvivan" < /dev/null > "$STATE/sqlserver-standin.log" 2>&1 &
    echo $! >> "$ROOT/.run/pids"
    dotnet stubs/StorageStandIn/bin/Release/net10.0/StorageStandIn.dll $STORAGE_PORT "$STATE/storage" \
        < /dev/null > "$STATE/storage-standin.log" 2>&1 &
    echo $! >> "$ROOT/.run/pids"
    (cd src && MONO_IOMAP=all exec fastcgi-mono-server4 --applications=/:"$ROOT/src" \
        --socket=tcp:127.0.0.1:9000 < /dev/null > "$STATE/fastcgi.log" 2>&1) &
    echo $! >> "$ROOT/.run/pids"
    mkdir -p .run/nginx-body .run/nginx-fastcgi .run/nginx-proxy
    nginx -p "$ROOT" -c conf/nginx.conf < /dev/null > /dev/null 2>&1 &
    echo $! >> "$ROOT/.run/pids"
    wait_port $SQL_PORT
    wait_port $STORAGE_PORT
    wait_port 9000
    wait_port 8080
    echo "The portal runs at http://127.0.0.1:8080/login.aspx"
}

stop() {
    [ -f .run/pids ] || return 0
    pkill -f "fastcgi-mono-server4.exe --applications=/:$ROOT/src" || true
    while read -r pid; do kill "$pid" 2>/dev/null || true; done < .run/pids
    rm -f .run/pids
    sleep 2
}

case "${1:-}" in
    start) stop; start site ;;
    stop) stop ;;
    test)
        stop
        rm -rf .run/test
        trap stop EXIT
        start test
        dotnet test tests/Portal.Tests -nologo
        ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
