#!/usr/bin/env bash
# Builds the module, its start and the stand-ins, and starts the SQL Server stand-in (stubs/SqlServer)
# on a loopback port with fresh databases from sql/ and the sample data.
#   bash vistas.sh test    runs every test under Mono and prints "N passed, N failed"
#   bash vistas.sh start   opens the module through the start (example/) on the sample data
# Both stop the stand-in when they end. Under no display they run inside xvfb-run.
set -u
cd "$(dirname "$0")"
modo=${1:-test}
export MONO_IOMAP=all
proyectos="stubs/SqlServer example tests"
[ "$modo" = start ] && proyectos="stubs/SqlServer example"
for p in $proyectos; do
  dotnet build "$p" -nologo -v q -clp:ErrorsOnly || exit 1
done
datos=$(mktemp -d)
puerto=$((20000 + RANDOM % 20000))
usuario=sa
password=Vistas.2026
e=stubs/SqlServer
dotnet $e/bin/Debug/net10.0/SqlServer.dll $puerto "$datos" $usuario $password \
  empresa=sql/empresa.sql empresa=$e/empresa-ejemplo.sql relaciones=sql/relaciones.sql relaciones=$e/relaciones-ejemplo.sql \
  pruebas=sql/empresa.sql pruebas=$e/empresa-ejemplo.sql vacia=sql/empresa.sql > "$datos/servidor.log" 2>&1 &
servidor=$!
trap 'kill $servidor 2>/dev/null; rm -rf "$datos"' EXIT
for i in $(seq 100); do grep -q listening "$datos/servidor.log" && break; sleep 0.2; done
grep -q listening "$datos/servidor.log" || { cat "$datos/servidor.log"; exit 1; }
pantalla=""
[ -z "${DISPLAY:-}" ] && pantalla="xvfb-run -a -s -screen\ 0\ 1280x800x24"
if [ "$modo" = start ]; then
  eval $pantalla mono example/bin/Debug/net48/Example.exe "localhost,$puerto" empresa relaciones $usuario $password
  exit
fi
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
VISTAS_SQL_SERVER="localhost,$puerto" VISTAS_SQL_USER=$usuario VISTAS_SQL_PASSWORD=$password \
  eval timeout 1200 $pantalla mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -xml "$datos/resultado.xml" "${@:2}"
codigo=$?
aprobadas=$(grep -o 'passed="[0-9]*"' "$datos/resultado.xml" | head -1 | tr -dc 0-9)
fallidas=$(grep -o 'failed="[0-9]*"' "$datos/resultado.xml" | head -1 | tr -dc 0-9)
echo "${aprobadas:-0} passed, ${fallidas:-0} failed"
[ $codigo -eq 0 ] && [ "${fallidas:-1}" = 0 ]
