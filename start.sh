#!/usr/bin/env bash
# Builds and starts the program under Mono in Xvfb with two screens (see README).
set -e
cd "$(dirname "$0")"
dotnet build src/AppManager.csproj -nologo -v q
bash stubs/build.sh src/bin/Debug/net48
export MONO_IOMAP=all PATH="$PWD/stubs/explorer:$PATH"
exec xvfb-run -a -s "-screen 0 1280x800x24 -screen 1 1024x768x24 +xinerama" mono src/bin/Debug/net48/AppManager.exe "$@"
