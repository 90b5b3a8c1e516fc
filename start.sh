#!/usr/bin/env bash
# Installs and builds what is missing, makes the network namespace, starts the stand-ins,
# then the program (on $DISPLAY, or on an Xvfb it starts when there is none).
. "$(dirname "$0")/common.sh"
install_deps
[ -f "$BIN/ObteVan.exe" ] && [ -f "$ROOT/stubs/rail/bin/Debug/net48/RailStub.exe" ] && [ -f "$ROOT/stubs/bin/hub4com.exe" ] || build_all
make_netns; make_far
LOG=/tmp/$NS; mkdir -p $LOG
stop_stubs
start_rails $LOG/rail.log
start_cameras $LOG/camera.log
start_desk $LOG/desk
if [ -z "$DISPLAY" ]; then start_xvfb 99; echo "No display: the program runs on Xvfb $DISPLAY (screenshot: import -window root -display $DISPLAY shot.png)"; fi
cat <<INFO
Stand-ins: rails 127.0.0.2 and 127.0.0.3 (log $LOG/rail.log); desk on port $DESK, write to it with: printf '[S+30]' > $LOG/desk
com0com folder: $ROOT/stubs   hub4com folder: $ROOT/stubs/bin   program and dome SDK calls: $LOG/obtevan.log
TCP keyboard: capture on veth0 (10.213.7.1), joined to namespace $FAR (10.213.7.2, MAC 02:00:00:00:07:02);
a camera listens on TCP 8000 and 80 on both sides (log $LOG/camera.log). Send a key (N: preset) with
  destination side, camera 10.213.7.2: ip netns exec $NS python3 $ROOT/stubs/tcpkbd.py 10.213.7.2 KEY [N]
  source side, keyboard 10.213.7.2:    ip netns exec $FAR python3 $ROOT/stubs/tcpkbd.py 10.213.7.1 KEY [N]
  KEY (port 8000, then 80): $(python3 $ROOT/stubs/tcpkbd.py 2>&1 | sed -n 's/^keys: //p')
INFO
cd "$BIN"
in_ns env DISPLAY=$DISPLAY MONO_IOMAP=all LD_PRELOAD="$ROOT/stubs/bin/libptyfix.so" OBTEVAN_JOYSTICK=${OBTEVAN_JOYSTICK:-} mono ObteVan.exe 2>&1 | tee $LOG/obtevan.log
