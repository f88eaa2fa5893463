#!/usr/bin/env bash
# Builds the program, the stand-ins (stubs/) and the tests, then runs the tests with xunit's
# net48 console runner under Mono inside Xvfb (two screens). Exits non-zero on any failure.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build tests/AppManager.Tests/AppManager.Tests.csproj -nologo -v q
bash stubs/build.sh src/bin/Debug/net48 tests/AppManager.Tests/bin/Debug/net48
export MONO_IOMAP=all PATH="$PWD/stubs/explorer:$PATH"
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
# -noappdomain: under Mono the runner's unload of the test AppDomain now and then hangs after the
# last test has finished.
xvfb-run -a -s "-screen 0 1280x800x24 -screen 1 1024x768x24 +xinerama" \
  mono "$runner" tests/AppManager.Tests/bin/Debug/net48/AppManager.Tests.dll -noshadow -noappdomain -parallel none -xml tests/results.xml 2>&1 | tee tests/results.txt
rc=${PIPESTATUS[0]}
python3 - <<'PY'
import xml.etree.ElementTree as ET
try:
    a = ET.parse("tests/results.xml").getroot().find("assembly")
    print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
except Exception:
    print("0 passed, 1 failed")
PY
exit $rc
