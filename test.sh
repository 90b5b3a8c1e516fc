#!/usr/bin/env bash
# Installs what is missing, builds, and runs every test inside a private network namespace
# under its own Xvfb. Exit code 0 only when all pass.
NS=${NS:-obtevan_test}
. "$(dirname "$0")/common.sh"
install_deps
build_all
dotnet build -v q -nologo "$ROOT/tests/ObteVan.Tests.csproj"
make_netns; make_far
stop_stubs
start_xvfb ${XDISP:-98}
# The runner lies beside the tests, so that the program's start-up folder holds its data files.
T="$ROOT/tests/bin/Debug/net48"
cp -n ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/* "$T/"
start_rails "$ROOT/tests/bin/rail.log"
start_cameras "$ROOT/tests/bin/camera.log"
DESK=${DESK:-/dev/ttyS89}; start_desk "$ROOT/tests/bin/desk"
set +e
cd "$T"
in_ns env DISPLAY=$DISPLAY MONO_IOMAP=all LD_PRELOAD="$ROOT/stubs/bin/libptyfix.so" OBTEVAN_DESK=$DESK mono xunit.console.exe ObteVan.Tests.dll -noshadow -parallel none 2>&1 | tee "$ROOT/tests/bin/last-run.txt"
rc=${PIPESTATUS[0]}
stop_stubs; pkill -f "link=$DESK," || true
exit $rc
