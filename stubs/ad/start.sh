#!/usr/bin/env bash
# Starts the Active Directory stand-in: slapd (Debian's slapd package) on 127.0.0.1:3389 with its own config,
# schema (ad.schema) and seed entries (seed.ldif) in a temp folder; nothing of the system's slapd is used.
# Idempotent: does nothing when it already answers. Stop it with: kill "$(cat /tmp/mmw-ad/slapd.pid)"
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dir="${AD_DIR:-/tmp/mmw-ad}"
port="${AD_PORT:-3389}"
if ldapsearch -x -H "ldap://127.0.0.1:$port" -b dc=corp,dc=local -s base dn >/dev/null 2>&1; then exit 0; fi
rm -rf "$dir" && mkdir -p "$dir/db"
cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $here/ad.schema
pidfile $dir/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
defaultsearchbase dc=corp,dc=local
access to attrs=userPassword by self write by anonymous auth by * none
access to * by users write by * read
database mdb
suffix dc=corp,dc=local
rootdn cn=admin,dc=corp,dc=local
rootpw Admin#2016
directory $dir/db
CONF
slapadd -f "$dir/slapd.conf" -l "$here/seed.ldif"
slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$port/"
for i in $(seq 50); do
  ldapsearch -x -H "ldap://127.0.0.1:$port" -b dc=corp,dc=local -s base dn >/dev/null 2>&1 && exit 0
  sleep 0.2
done
echo "slapd did not start" >&2; exit 1
