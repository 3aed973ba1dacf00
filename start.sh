#!/bin/bash
# Installs what the price page needs, starts MariaDB, builds the page, serves it with
# fastcgi-mono-server4 behind nginx on 127.0.0.1:8080, and prints its URL.
set -e
cd "$(dirname "$0")"

missing=""
for package in curl mariadb-server mono-fastcgi-server4 mono-mcs libmono-system-web-extensions4.0-cil nginx-light; do
    dpkg -s $package > /dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing > /dev/null
fi

if ! mysqladmin ping > /dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe > /dev/null 2>&1 &)
    for i in $(seq 60); do mysqladmin ping > /dev/null 2>&1 && break; sleep 1; done
fi
mysql -e "USE pos" 2> /dev/null || mysql < db/pos.sql

dotnet build src -nologo -v q

pkill -f fastcgi-mono-server4 || true
nginx -p "$PWD" -c nginx.conf -s stop 2> /dev/null || true
(nohup fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 > /tmp/pricepage-fastcgi.log 2>&1 &)
nginx -p "$PWD" -c nginx.conf
for i in $(seq 60); do curl -s -o /dev/null http://127.0.0.1:8080/setNewProductGroupPrice.aspx && break; sleep 1; done

echo "http://127.0.0.1:8080/setNewProductGroupPrice.aspx"
