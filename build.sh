#!/usr/bin/env bash
# Builds every part of the product (Telmelia.slnx); "./build.sh test" also runs all tests under Mono
# and closes with the plain line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
if [ "${1:-}" != run-tests ]; then
  dotnet build Telmelia.slnx -nologo -v q -clp:ErrorsOnly || exit 1
  [ "${1:-}" = test ] || exit 0
  if [ -z "${DISPLAY:-}" ] && command -v xvfb-run >/dev/null; then
    exec xvfb-run -a -s "-screen 0 1280x1024x24" "$0" run-tests
  fi
  exec "$0" run-tests
fi

packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results=$(mktemp -d)
status=0
for dll in tests/*/bin/Debug/*.Tests.dll; do
  [ -f "$dll" ] || continue
  name=$(basename "$dll" .dll)
  echo "== $name"
  mono "$runner" "$dll" -nologo -noshadow -xml "$results/$name.xml" || status=1
done
python3 - "$results" <<'PY'
import sys, glob, xml.etree.ElementTree as ET
passed = failed = skipped = 0
for f in glob.glob(sys.argv[1] + "/*.xml"):
    for a in ET.parse(f).getroot().iter("assembly"):
        passed += int(a.get("passed", 0)); failed += int(a.get("failed", 0)) + int(a.get("errors", 0))
        skipped += int(a.get("skipped", 0))
print(f"{passed} passed, {failed} failed" + (f", {skipped} skipped" if skipped else ""))
PY
rm -rf "$results"
exit $status

