#!/usr/bin/env bash
# Builds every project of the solution and runs the tests under Mono, inside Xvfb when no display is set.
set -euo pipefail
cd "$(dirname "$0")/.."
# ART=<folder> builds into that artifacts folder instead (several builds side by side); extra arguments go to the runner.
if [ -n "${ART:-}" ]; then
  dotnet build MikuMikuMoving.slnx -c Release -v q -nologo -clp:ErrorsOnly --artifacts-path "$ART"
  out="$ART/bin/MikuMikuMoving.Tests/release"
else
  dotnet build MikuMikuMoving.slnx -c Release -v q -nologo -clp:ErrorsOnly
  out=tests/MikuMikuMoving.Tests/bin/Release
fi
runner="$out/xunit.console.exe"
export MONO_IOMAP=all
# A native crash prints its trace and ends the process at once instead of waiting for a debugger.
export MONO_DEBUG=no-gdb-backtrace
# No X input method: Mono's X11 driver crashed now and then in XFilterEvent on the splash thread for a key pressed in a
# window that had just closed (as the README's start command).
export MONO_WINFORMS_XIM_STYLE=disabled
cmd=(timeout -k 10 1200 mono "$runner" "$out/MikuMikuMoving.Tests.dll" -noshadow -noappdomain -parallel none -xml "$out/results.xml" "$@")
if [ -z "${DISPLAY:-}" ]; then cmd=(xvfb-run -a -s "-screen 0 1600x1000x24" "${cmd[@]}"); fi
# Each run starts as a first start: no results, settings or layouts left by an earlier run (a saved timeline zoom moved clicks).
rm -f "$out/results.xml" "$out/Setting.xml" "$out/DockLayout.xml" "$out/CommandBarLayout.xml"
# Nor Mono's own memory (~/.mono/mwf_config): a file dialog opened in a remembered folder that had been deleted
# since then (Desktop where there is none) and refused the typed path, so J58's Save dialog stayed open.
rm -rf "$out/home"; mkdir -p "$out/home"; export HOME="$(cd "$out/home" && pwd)"
set +e; "${cmd[@]}"; rc=$?
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try: r = ET.parse(sys.argv[1]).getroot()
except Exception: print("0 passed, 1 failed"); sys.exit(1)
p = sum(int(a.get("passed", 0)) for a in r.iter("assembly")); f = sum(int(a.get("failed", 0)) + int(a.get("errors", 0)) for a in r.iter("assembly"))
s = sum(int(a.get("skipped", 0)) for a in r.iter("assembly"))
print(f"{p} passed, {f} failed" + (f", {s} skipped" if s else ""))
sys.exit(0 if p > 0 and f == 0 else 1)
PY
green=$?; set -e
# libgdiplus now and then aborts in its font clean-up while the runner's process ends, after the results are written
# (the program has ended by then: closing it is part of the run); such an end counts by the results.
if [ $rc -ge 124 ] && [ $green -eq 0 ]; then echo "note: the test runner ended with $rc after writing its results"; rc=0; fi
exit $rc
