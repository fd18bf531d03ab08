#!/usr/bin/env bash
# Builds every program and runs all tests under Mono, with a registry of their own, on a virtual
# display (Xvfb) for the windows.
set -u
cd "$(dirname "$0")/.."
dotnet build Mivenor.slnx -nologo -v q || exit 1
export MONO_IOMAP=all PROCESSOR_ARCHITECTURE=AMD64 PATH="$PWD/stubs/cmd:$PWD/bin:$PATH"
export MONO_REGISTRY_PATH="$(mktemp -d)"
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
log=$(mktemp)
xvfb-run -a -s "-screen 0 1024x768x24" mono "$runner/xunit.console.exe" bin/tests/Mivenor.Dp.Tests.dll -noshadow -parallel none "$@" | tee "$log"
rc=${PIPESTATUS[0]}
# A runner that ended without its summary has failed, whatever its exit code.
grep -q "Total: " "$log" || rc=1
# The plain closing line: passed and failed counts from the runner's summary.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  awk '{t+=$1; e+=$2; f+=$3; s+=$4} END {printf "%d passed, %d failed, %d skipped\n", t-e-f-s, e+f, s}'
exit "$rc"
