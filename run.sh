#!/usr/bin/env bash
# Builds everything and serves the site on http://127.0.0.1:8080/ until stopped:  bash run.sh
# Builds, serves the site on a fresh database, runs the tests, then stops:        bash run.sh test
set -u
cd "$(dirname "$0")"
top=$PWD
mkdir -p .run
dotnet build WebScriptingStartup.slnx || exit 1

db=.run/site.db
if [ "${1:-}" = test ]; then
    db=.run/test.db
    rm -f "$db"
fi

pids=()
stop() { kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null; }
trap stop EXIT
trap 'exit 130' INT TERM

dotnet stubs/SqlServer/bin/SqlServer.dll 14330 "$db" src/App_Data/Schema.sql &
pids+=($!)
fastcgi-mono-server4 /applications=/:"$top/src" /socket=tcp:127.0.0.1:9000 > .run/fastcgi.log 2>&1 &
pids+=($!)
nginx -p "$top/" -c "$top/nginx.conf" -e .run/error.log &
pids+=($!)

# The first request compiles the site, which takes a while.
for i in $(seq 120); do
    curl -sf -o /dev/null http://127.0.0.1:8080/About.aspx && break
    sleep 1
done
echo "serving http://127.0.0.1:8080/"

if [ "${1:-}" = test ]; then
    dotnet test tests/ --no-build
    exit $?
fi
wait
