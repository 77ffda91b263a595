#!/usr/bin/env bash
# Installs what is missing, builds, and runs the tests ("test") or starts the example host ("start").
set -euo pipefail
cd "$(dirname "$0")"
pkgs="mono-runtime mono-fastcgi-server4 mariadb-server nginx-light"
if ! dpkg -s $pkgs > /dev/null 2>&1; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $pkgs
fi
service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS dnn; CREATE USER IF NOT EXISTS dnn@localhost IDENTIFIED BY 'dnn';
    GRANT ALL ON dnn.* TO dnn@localhost;"
mariadb dnn < stubs/Microsoft.ApplicationBlocks.Data/schema.sql

case "${1:-test}" in
    test) dotnet test tests ;;
esac
