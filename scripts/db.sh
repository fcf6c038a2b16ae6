#!/usr/bin/env bash
# Installs MariaDB when missing, starts it, makes the database and its user, and loads
# src/Database/schema.sql. Settings: DB_NAME, DB_USER, DB_PASSWORD (defaults match the
# example's and the tests' appsettings).
set -euo pipefail
DB_NAME="${DB_NAME:-cybevel}"
DB_USER="${DB_USER:-cybevel}"
DB_PASSWORD="${DB_PASSWORD:-cybevel}"
ROOT="$(cd "$(dirname "$0")/.." && pwd)"

if ! command -v mariadbd >/dev/null && ! [ -x /usr/sbin/mariadbd ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mariadbd-safe --user=mysql >/dev/null 2>&1 &)
    for _ in $(seq 1 60); do
        mariadb-admin ping --silent >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb -uroot <<SQL
CREATE DATABASE IF NOT EXISTS \`$DB_NAME\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'localhost';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL
mariadb -uroot "$DB_NAME" < "$ROOT/src/Database/schema.sql"
echo "MariaDB ready: database $DB_NAME, user $DB_USER"
