#!/usr/bin/env bash
# Stand-ins for the servers LANTATO talks to, on this machine only (127.0.0.1):
#   * MariaDB (Debian's mariadb-server) with the club database `lantato` from 002_LANTATO/sql,
#   * the web service stand-in stubs/WebService (for the remote WebService.php; it holds NO licence:
#     every request that carries a licence key is answered "0"), port 5080,
#   * an FTP server (Debian's python3-pyftpdlib) serving Version.txt for the update check, port 2121.
# Run as root on Debian. Idempotent: installs what is missing (apt-get update once first), starts what
# is not running, leaves running services alone.
#
#   bash stubs/dienste.sh [start]   install/start everything; creates the database if it is missing
#   bash stubs/dienste.sh neu       the same, but drops and recreates `lantato` (an empty club database)
#   bash stubs/dienste.sh stop      stops the web service and FTP stand-ins this script started, and MariaDB
#   bash stubs/dienste.sh status
#
# Clients need the values it prints, also written to $LANTATO_DIENSTE/env (source it):
#   export WEB_SERVICE=http://127.0.0.1:5080/   export FTP_SERVER=127.0.0.1:2121
# Environment (all optional):
#   LANTATO_DIENSTE      state folder: logs, pid files, env, ftp/ (default /tmp/lantato-dienste)
#   LANTATO_WS_PORT      web service port (5080)         LANTATO_FTP_PORT   FTP port (2121)
#   LANTATO_FTP_DIR      folder the FTP server serves (default $LANTATO_DIENSTE/ftp)
#   LANTATO_FTP_VERSION  written to Version.txt (default 1.0.8 when the file is missing)
#   LANTATO_DB           MySqlConnector connection string for the web service (default user lantato on
#                        127.0.0.1:3306, the one this script creates)
#   LANTATO_DB_NAME      the database's name (default lantato), for a second set of stand-ins
#   LANTATO_DB_NEU=1     same as `neu`
set -euo pipefail

HIER=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
REPO=$(dirname "$HIER")
SQL_DIR="$REPO/002_LANTATO/sql"
ZUSTAND=${LANTATO_DIENSTE:-/tmp/lantato-dienste}
WS_PORT=${LANTATO_WS_PORT:-5080}
FTP_PORT=${LANTATO_FTP_PORT:-2121}
FTP_DIR=${LANTATO_FTP_DIR:-$ZUSTAND/ftp}
DB_NAME=${LANTATO_DB_NAME:-lantato}
export LANTATO_DB=${LANTATO_DB:-"Server=127.0.0.1;Port=3306;Database=$DB_NAME;User ID=lantato;Password=lantato"}
AKTION=${1:-start}
[ "${LANTATO_DB_NEU:-}" = 1 ] && [ "$AKTION" = start ] && AKTION=neu

mkdir -p "$ZUSTAND"
exec 9>"$ZUSTAND/lock"   # one run at a time; started services get 9>&- so they do not hold it
flock 9

log() { echo "dienste: $*" >&2; }
fehler() { log "FEHLER: $*"; exit 1; }

# ---------------------------------------------------------------------------------------------- helpers
# pid_lebt FILE MARKER: the process of the pid file lives and is ours (its command line has MARKER).
pid_lebt() { [ -f "$1" ] && grep -qa -- "$2" "/proc/$(cat "$1")/cmdline" 2>/dev/null; }

mariadb_laeuft() { command -v mysqladmin >/dev/null && mysqladmin --protocol=socket ping >/dev/null 2>&1; }

# "SELECT 1" in the protocol's encoding (WebService.Verschlüsselung) is "CSTE L1E"; the answer is "1".
ws_antwortet() {
    [ "$(curl -s -m 5 --data 'code=&typ=0&sql=CSTE+L1E' "http://127.0.0.1:$WS_PORT/" 2>/dev/null)" = 1 ]
}

# User and password the update check sends (FTPConnector.cs), accepted exactly.
ftp_zugang() {
    local datei="$REPO/002_LANTATO/src/FTPConnector.cs"
    FTP_USER=$(sed -n 's/.*const string FTP_USER = "\(.*\)";.*/\1/p' "$datei" 2>/dev/null | head -n1)
    FTP_PW=$(sed -n 's/.*const string FTP_PW = "\(.*\)";.*/\1/p' "$datei" 2>/dev/null | head -n1)
    FTP_USER=${FTP_USER:-<FTP_USER>}
    FTP_PW=${FTP_PW:-<FTP_PASSWORD>}
}

ftp_antwortet() {
    curl -s -m 5 --user "$FTP_USER:$FTP_PW" "ftp://127.0.0.1:$FTP_PORT/Version.txt" >/dev/null 2>&1
}

warte() {   # warte SECONDS COMMAND...
    local n=$1; shift
    for _ in $(seq "$n"); do "$@" && return 0; sleep 1; done
    return 1
}

stoppe_pid() {   # stoppe_pid NAME MARKER: only a process this script started, by its pid file
    local datei="$ZUSTAND/$1.pid"
    if pid_lebt "$datei" "$2"; then
        kill "$(cat "$datei")" 2>/dev/null || true
        for _ in $(seq 20); do pid_lebt "$datei" "$2" || break; sleep 0.5; done
        log "$1 gestoppt"
    fi
    rm -f "$datei"
}

# ---------------------------------------------------------------------------------------------- steps
pakete() {
    local fehlt=()
    for p in mariadb-server python3-pyftpdlib socat; do
        dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || fehlt+=("$p")
    done
    [ ${#fehlt[@]} -eq 0 ] && return 0
    [ "$(id -u)" = 0 ] || fehler "fehlende Pakete ${fehlt[*]}: als root ausführen"
    log "installiere ${fehlt[*]}"
    apt-get update -q >"$ZUSTAND/apt.log" 2>&1 9>&- || { tail -n 20 "$ZUSTAND/apt.log" >&2; fehler "apt-get update"; }
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends "${fehlt[@]}" >>"$ZUSTAND/apt.log" 2>&1 9>&- \
        || { tail -n 20 "$ZUSTAND/apt.log" >&2; fehler "apt-get install ${fehlt[*]}"; }
}

mariadb_starten() {
    mariadb_laeuft && return 0
    log "starte MariaDB"
    # No systemd here: the SysV script, else mysqld_safe directly.
    if [ -x /etc/init.d/mariadb ]; then
        setsid /etc/init.d/mariadb start >>"$ZUSTAND/mariadb.log" 2>&1 9>&- || true
    fi
    if ! warte 5 mariadb_laeuft; then
        install -d -o mysql -g mysql /run/mysqld
        setsid mysqld_safe >>"$ZUSTAND/mariadb.log" 2>&1 </dev/null 9>&- &
    fi
    warte 60 mariadb_laeuft || { tail -n 30 "$ZUSTAND/mariadb.log" >&2; fehler "MariaDB startet nicht"; }
}

datenbank() {   # datenbank neu|wenn-fehlt
    if [ "$1" != neu ] && mysql -uroot -e "USE $DB_NAME" 2>/dev/null; then return 0; fi
    log "lege die Datenbank $DB_NAME neu an (aus 002_LANTATO/sql)"
    mysql -uroot <<SQL
DROP DATABASE IF EXISTS $DB_NAME;
CREATE DATABASE $DB_NAME CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'lantato'@'localhost' IDENTIFIED BY 'lantato';
CREATE USER IF NOT EXISTS 'lantato'@'127.0.0.1' IDENTIFIED BY 'lantato';
ALTER USER 'lantato'@'localhost' IDENTIFIED BY 'lantato';
ALTER USER 'lantato'@'127.0.0.1' IDENTIFIED BY 'lantato';
GRANT ALL PRIVILEGES ON $DB_NAME.* TO 'lantato'@'localhost';
GRANT ALL PRIVILEGES ON $DB_NAME.* TO 'lantato'@'127.0.0.1';
SQL
    for f in schema.sql seed.sql; do
        mysql -uroot --default-character-set=utf8mb4 "$DB_NAME" <"$SQL_DIR/$f" || fehler "$f lädt nicht"
    done
}

webservice_starten() {
    ws_antwortet && return 0
    if ! pid_lebt "$ZUSTAND/webservice.pid" LANTATO.WebService.dll; then
        log "baue und starte den Web-Service-Stand-in auf 127.0.0.1:$WS_PORT"
        dotnet build "$HIER/WebService/WebService.csproj" -c Release -nologo -v q >"$ZUSTAND/webservice-build.log" 2>&1 9>&- \
            || { tail -n 30 "$ZUSTAND/webservice-build.log" >&2; fehler "stubs/WebService baut nicht"; }
        local dll="$HIER/WebService/bin/Release/net10.0/LANTATO.WebService.dll"
        setsid dotnet "$dll" --urls "http://127.0.0.1:$WS_PORT" >>"$ZUSTAND/webservice.log" 2>&1 </dev/null 9>&- &
        echo $! >"$ZUSTAND/webservice.pid"
    fi
    warte 60 ws_antwortet || { tail -n 30 "$ZUSTAND/webservice.log" >&2; fehler "der Web-Service-Stand-in antwortet nicht"; }
}

ftp_starten() {
    mkdir -p "$FTP_DIR"
    if [ -n "${LANTATO_FTP_VERSION:-}" ] || [ ! -f "$FTP_DIR/Version.txt" ]; then
        printf '%s' "${LANTATO_FTP_VERSION:-1.0.8}" >"$FTP_DIR/Version.txt"
    fi
    ftp_antwortet && return 0
    if ! pid_lebt "$ZUSTAND/ftp.pid" pyftpdlib; then
        log "starte den FTP-Stand-in auf 127.0.0.1:$FTP_PORT ($FTP_DIR)"
        # Debian's own python3: the pyftpdlib package lives there, not in another python3 on PATH.
        setsid /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -d "$FTP_DIR" -u "$FTP_USER" -P "$FTP_PW" \
            >>"$ZUSTAND/ftp.log" 2>&1 </dev/null 9>&- &
        echo $! >"$ZUSTAND/ftp.pid"
    fi
    warte 30 ftp_antwortet || { tail -n 30 "$ZUSTAND/ftp.log" >&2; fehler "der FTP-Stand-in antwortet nicht"; }
}

umgebung() {
    cat >"$ZUSTAND/env" <<EOF
export WEB_SERVICE=http://127.0.0.1:$WS_PORT/
export FTP_SERVER=127.0.0.1:$FTP_PORT
export LANTATO_FTP_DIR=$FTP_DIR
EOF
    cat "$ZUSTAND/env"
}

# ---------------------------------------------------------------------------------------------- main
ftp_zugang
case "$AKTION" in
    start|neu)
        pakete
        mariadb_starten
        if [ "$AKTION" = neu ]; then datenbank neu; else datenbank wenn-fehlt; fi
        webservice_starten
        ftp_starten
        umgebung
        ;;
    stop)
        stoppe_pid webservice LANTATO.WebService.dll
        stoppe_pid ftp pyftpdlib
        if mariadb_laeuft; then mysqladmin --protocol=socket shutdown && log "MariaDB gestoppt"; fi
        ;;
    status)
        mariadb_laeuft && echo "MariaDB: läuft" || echo "MariaDB: aus"
        ws_antwortet && echo "Web-Service 127.0.0.1:$WS_PORT: antwortet" || echo "Web-Service 127.0.0.1:$WS_PORT: aus"
        ftp_antwortet && echo "FTP 127.0.0.1:$FTP_PORT: antwortet" || echo "FTP 127.0.0.1:$FTP_PORT: aus"
        ;;
    *)
        fehler "unbekannt: $AKTION (start|neu|stop|status)"
        ;;
esac
