#!/usr/bin/env bash
# Shared by start.sh and test.sh: Debian packages, build, network namespace, Xvfb.
set -e
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
NS=${NS:-obtevan}
BIN="$ROOT/src/bin/Debug/net48"
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

install_deps() {
    local need=""
    for p in mono-devel libgdiplus xvfb libpcap0.8 socat net-tools iproute2 imagemagick; do
        dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
    done
    if [ -n "$need" ]; then
        apt-get update -q
        DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
    fi
}

build_all() {
    dotnet build -v q -nologo "$ROOT/src/ObteVan.csproj"
    dotnet build -v q -nologo "$ROOT/stubs/rail/RailStub.csproj"
    make -s -C "$ROOT/stubs"
}

make_netns() {
    ip netns list | grep -qw "$NS" || ip netns add "$NS"
    ip netns exec "$NS" ip link set lo up
    ip netns exec "$NS" ip route replace 255.255.255.255 dev lo
}

# The network of the TCP keyboard and camera: a veth pair from the namespace (veth0, 10.213.7.1/24)
# to a second namespace $FAR (veth1, 10.213.7.2/24, MAC 02:00:00:00:07:02), a /24 used only between
# the two, so the MAC search's ping sweep stays inside. TCP timestamps are off on both sides, so
# TCP headers are 20 bytes, as the keyboards' frames the program reads expect.
FAR=${NS}_far
make_far() {
    ip netns list | grep -qw "$FAR" || ip netns add "$FAR"
    in_ns ip link show veth0 >/dev/null 2>&1 || in_ns ip link add veth0 type veth peer name veth1 netns "$FAR"
    ip netns exec "$FAR" ip link set veth1 address 02:00:00:00:07:02
    in_ns ip addr replace 10.213.7.1/24 dev veth0
    ip netns exec "$FAR" ip addr replace 10.213.7.2/24 dev veth1
    in_ns ip link set veth0 up; ip netns exec "$FAR" ip link set veth1 up; ip netns exec "$FAR" ip link set lo up
    in_ns sh -c 'echo 0 >/proc/sys/net/ipv4/tcp_timestamps'; ip netns exec "$FAR" sh -c 'echo 0 >/proc/sys/net/ipv4/tcp_timestamps'
}

# A camera on each side of the veth pair (TCP ports 8000 and 80), printing what the keyboard sends.
start_cameras() {
    : >"$1"
    in_ns python3 "$ROOT/stubs/tcpkbd.py" camera >>"$1" 2>&1 &
    ip netns exec "$FAR" python3 "$ROOT/stubs/tcpkbd.py" camera >>"$1" 2>&1 &
    sleep 0.5
}

# Runs a command inside the namespace.
in_ns() { ip netns exec "$NS" "$@"; }

# Ends what runs in the namespace (stand-ins of an earlier run).
stop_stubs() { ip netns pids "$NS" 2>/dev/null | xargs -r kill 2>/dev/null || true; ip netns pids "$FAR" 2>/dev/null | xargs -r kill 2>/dev/null || true; }

# The rail stand-in with two rails on the namespace's loopback.
start_rails() {
    in_ns mono "$ROOT/stubs/rail/bin/Debug/net48/RailStub.exe" 127.0.0.2=02:00:00:00:00:02 127.0.0.3=02:00:00:00:00:03 >"$1" 2>&1 &
    sleep 1
}

# The serial desk: a pty pair, $DESK (default /dev/ttyS90) for the program, $1 for the desk's messages.
start_desk() {
    DESK=${DESK:-/dev/ttyS90}
    pkill -f "link=$DESK," || true
    socat pty,link=$DESK,raw,echo=0 pty,link="$1",raw,echo=0 &
    sleep 0.5
}

start_xvfb() {
    local d=${1:-99}
    if ! pgrep -f "Xvfb :$d " >/dev/null; then
        rm -f "/tmp/.X11-unix/X$d" "/tmp/.X$d-lock"
        in_ns Xvfb ":$d" -screen 0 1600x1000x24 -nolisten tcp >/dev/null 2>&1 &
        for _ in $(seq 50); do [ -e "/tmp/.X11-unix/X$d" ] && break; sleep 0.1; done
    fi
    export DISPLAY=":$d"
}
