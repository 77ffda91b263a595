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
    start)
        dotnet build example -o site/bin
        mkdir -p site/DesktopModules/Scriptagility
        cp src/*.as?x site/DesktopModules/Scriptagility/
        cp example/web.config example/*.as?x site/
        pkill -f fastcgi-mono-server4 || true
        nohup fastcgi-mono-server4 /applications=/:"$PWD/site/" /socket=tcp:127.0.0.1:9000 > site/fastcgi.log 2>&1 &
        cat > /etc/nginx/sites-enabled/default <<CONF
server {
    listen 127.0.0.1:8080;
    root $PWD/site;
    location / {
        include /etc/nginx/fastcgi_params;
        fastcgi_param PATH_INFO "";
        fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        fastcgi_pass 127.0.0.1:9000;
    }
}
CONF
        service nginx restart
        echo "Serving http://127.0.0.1:8080/Default.aspx" ;;
esac
