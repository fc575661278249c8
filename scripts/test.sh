#!/usr/bin/env bash
# Builds everything and runs the tests under Mono; ends with "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
bash scripts/build.sh || { echo "0 passed, 1 failed"; exit 1; }

export MONO_IOMAP=all
export LD_LIBRARY_PATH="$PWD/stubs/native/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
runner=$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net48/xunit.console.exe | tail -1)
mono "$runner" tests/bin/IXVEVO.Selbelia.Web.Tests.dll -noshadow -parallel none -xml tests/bin/results.xml
rc=$?
passed=$(grep -o 'passed="[0-9]*"' tests/bin/results.xml 2>/dev/null | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' tests/bin/results.xml 2>/dev/null | head -1 | tr -dc 0-9)
echo "${passed:-0} passed, ${failed:-1} failed"
[ "$rc" -eq 0 ] && [ "${passed:-0}" -gt 0 ] && [ "${failed:-1}" -eq 0 ]
