#!/usr/bin/env bash
# Stand-in do banco de dados do hospital (SMART): um PostgreSQL 15 local com as tabelas que o worker usa.
# Uso, como root: bash stubs/smart-db/iniciar.sh [banco]   (banco padrão: smart)
# Instala o postgresql se faltar, liga o cluster 15/main, cria o usuário smart (senha smart)
# e recria o banco com schema.sql e exemplo.sql.
set -euo pipefail
banco="${1:-smart}"
pasta="$(cd "$(dirname "$0")" && pwd)"

if ! command -v pg_ctlcluster >/dev/null; then
    apt-get update -q && apt-get install -y -q postgresql
fi
pg_lsclusters -h | grep -Eq '^15 +main .*online' || pg_ctlcluster 15 main start

comoPostgres() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qtA "$@"; }
[ "$(comoPostgres -c "SELECT 1 FROM pg_roles WHERE rolname = 'smart'")" = 1 ] \
    || comoPostgres -c "CREATE ROLE smart LOGIN CREATEDB PASSWORD 'smart'"
comoPostgres -c "DROP DATABASE IF EXISTS \"$banco\" WITH (FORCE)" -c "CREATE DATABASE \"$banco\" OWNER smart"
PGPASSWORD=smart psql -h 127.0.0.1 -U smart -d "$banco" -v ON_ERROR_STOP=1 -q -f "$pasta/schema.sql" -f "$pasta/exemplo.sql"
echo "Banco $banco pronto em 127.0.0.1:5432 (usuário smart)"
