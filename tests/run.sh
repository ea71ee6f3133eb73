#!/usr/bin/env bash
# Builds and runs all the tests against the MongoDB stand-in of stubs/, then stops the stand-in.
cd "$(dirname "$0")/.." || exit 1
npm ci --prefix stubs || exit 1
node stubs/mongod.js &
server=$!
dotnet test tests
status=$?
kill "$server"
exit "$status"
