#!/usr/bin/env bash
# Installs and builds what is missing, makes the network namespace, starts the stand-ins,
# then the program (on $DISPLAY, or on an Xvfb it starts when there is none).
. "$(dirname "$0")/common.sh"
install_deps
[ -f "$BIN/ObteVan.exe" ] && [ -f "$ROOT/stubs/rail/bin/Debug/net48/RailStub.exe" ] && [ -f "$ROOT/stubs/bin/hub4com.exe" ] || build_all
make_netns
LOG=/tmp/$NS; mkdir -p $LOG
stop_stubs
start_rails $LOG/rail.log
start_desk $LOG/desk
if [ -z "$DISPLAY" ]; then start_xvfb 99; echo "No display: the program runs on Xvfb $DISPLAY (screenshot: import -window root -display $DISPLAY shot.png)"; fi
cat <<INFO
Stand-ins: rails 127.0.0.2 and 127.0.0.3 (log $LOG/rail.log); desk on port ${DESK#/dev/}, write to it with: printf '[S+30]' > $LOG/desk
com0com folder: $ROOT/stubs   hub4com folder: $ROOT/stubs/bin   program and dome SDK calls: $LOG/obtevan.log
INFO
cd "$BIN"
in_ns env DISPLAY=$DISPLAY MONO_IOMAP=all LD_PRELOAD="$ROOT/stubs/bin/libptyfix.so" OBTEVAN_JOYSTICK=${OBTEVAN_JOYSTICK:-} mono ObteVan.exe 2>&1 | tee $LOG/obtevan.log
