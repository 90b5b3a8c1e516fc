#!/usr/bin/env python3
# Stand-in for a network PTZ keyboard and for the IP camera it drives over TCP (the traffic the
# program captures, src/Clavier/Clavier_TCP.cs).
#   tcpkbd.py camera                  the camera: listens on TCP 8000 (its SDK port) and 80 (HTTP,
#                                     ONVIF), prints each segment it receives
#   tcpkbd.py CAMERA_IP KEY [N]       the keyboard: connects to the camera and sends the frame of KEY
#                                     (preset N), one TCP segment per frame part
import select, socket, sys, time

def txt(s): return s.encode()
def frame(h): return bytes.fromhex(h)
def http(path, body=""):
    return txt("PUT %s HTTP/1.1\r\nHost: camera\r\nContent-Length: %d\r\n\r\n%s" % (path, len(body), body))
def onvif(body): return http("/onvif/ptz_service", "<s:Envelope><s:Body>%s</s:Body></s:Envelope>" % body)
PAD = "00" * 32
def ptz(kind, n, split=False):
    head = '<s:Envelope><s:Body><tptz:%s><tptz:ProfileToken>p1</tptz:ProfileToken>' % kind
    tail = '<tptz:PresetToken>%d</tptz:PresetToken></tptz:%s></s:Body></s:Envelope>' % (n, kind)
    if not split:
        return (80, [http("/onvif/ptz_service", head + tail)])
    # The same frame in two segments, the token in the second one.
    return (80, [http("/onvif/ptz_service", head), txt(tail)])

# Port 8000: binary frames; port 80: HTTP, ONVIF and the HTTP keyboard's binary preset frames (call2,
# set2). Each entry gives (port, [segments]).
KEYS = {
    "focus+": lambda n: (8000, [frame(PAD + "010000000E")]),
    "focus+up": lambda n: (8000, [frame(PAD + "01FFFFFFF1")]),
    "focus-": lambda n: (8000, [frame(PAD + "010000000D")]),
    "focus-up": lambda n: (8000, [frame(PAD + "01FFFFFFF2")]),
    "call": lambda n: (8000, [frame(PAD + "8CE748952B5200000000000100000027000000" + "%02X" % n)]),
    "set": lambda n: (8000, [frame(PAD + "8CE748952B5200000000000100000008000000" + "%02X" % n)]),
    # The program looks for these markers at fixed places counted from the start of the TCP header
    # (20 bytes: start.sh turns TCP timestamps off on both sides).
    "goto-cx": lambda n: (8000, [frame("11" * 38 + "002700" + "0000%02X" % n)]),
    "set-cx": lambda n: (8000, [frame("11" * 32 + "000000010068000000" + "%02X0000" % n)]),
    "call2": lambda n: (80, [frame(PAD + "F01898EB49C000000000000100000027000000" + "%02X" % n)]),
    "set2": lambda n: (80, [frame(PAD + "F01898EB49C000000000000100000008000000" + "%02X" % n)]),
    "http-focus+": lambda n: (80, [http("/ISAPI/PTZCtrl/channels/1/continuous", "<FocusData><focus>-60</focus></FocusData>")]),
    "http-focus-": lambda n: (80, [http("/ISAPI/PTZCtrl/channels/1/continuous", "<FocusData><focus>60</focus></FocusData>")]),
    "http-focus-up": lambda n: (80, [http("/ISAPI/PTZCtrl/channels/1/continuous", "<FocusData><focus>0</focus></FocusData>")]),
    "dahua+": lambda n: (80, [onvif("<timg:Move><timg:Focus>\n<tt:Continuous>\n<tt:Speed>1</tt:Speed></tt:Continuous></timg:Focus></timg:Move>")]),
    "dahua-": lambda n: (80, [onvif("<timg:Move><timg:Focus>\n<tt:Continuous>\n<tt:Speed>-1</tt:Speed></tt:Continuous></timg:Focus></timg:Move>")]),
    "dahua-stop": lambda n: (80, [onvif("<timg:Stop><timg:VideoSourceToken>v1</timg:VideoSourceToken></timg:Stop>")]),
    "genetec+": lambda n: (80, [onvif("<Move><Focus><Continuous><Speed>1</Speed></Continuous></Focus></Move>")]),
    "genetec-": lambda n: (80, [onvif("<Move><Focus><Continuous><Speed>-1</Speed></Continuous></Focus></Move>")]),
    "geovision+": lambda n: (80, [onvif("<ContinuousFocus><Speed>1</Speed></ContinuousFocus>")]),
    "geovision-": lambda n: (80, [onvif("<ContinuousFocus><Speed>-1</Speed></ContinuousFocus>")]),
    "geovision-stop": lambda n: (80, [onvif("<StopFocus/>")]),
    "android-goto": lambda n: (80, [onvif("<GotoPreset><PresetToken>%d</PresetToken></GotoPreset>" % n)]),
    "onvif-goto": lambda n: ptz("GotoPreset", n),
    "onvif-set": lambda n: ptz("SetPreset", n),
    "onvif-goto-split": lambda n: ptz("GotoPreset", n, True),
    "onvif-set-split": lambda n: ptz("SetPreset", n, True),
    "isapi-goto": lambda n: (80, [http("/ISAPI/PTZCtrl/channels/1/presets/%d/goto" % n)]),
    "isapi-set": lambda n: (80, [http("/ISAPI/PTZCtrl/channels/1/presets/%d" % n, "<PTZPreset><id>%d</id></PTZPreset>" % n)]),
}

def camera():
    srv = []
    for port in (8000, 80):
        s = socket.socket()
        s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
        s.bind(("0.0.0.0", port))
        s.listen()
        srv.append(s)
    print("camera: listening on TCP 8000 and 80", flush=True)
    conns = []
    while True:
        for s in select.select(srv + conns, [], [])[0]:
            if s in srv:
                conns.append(s.accept()[0])
                continue
            data = s.recv(4096)
            if not data:
                conns.remove(s)
                s.close()
                continue
            me, peer = s.getsockname(), s.getpeername()
            t = data.replace(b"\r\n", b" ").decode("latin-1")
            print("camera %s:%d <- %s: %s" % (me[0], me[1], peer[0], t if t.isprintable() else data.hex().upper()), flush=True)

def keyboard(ip, key, n):
    port, parts = KEYS[key](n)
    with socket.create_connection((ip, port)) as s:
        s.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)
        for p in parts:
            s.sendall(p)
            time.sleep(0.2)
    print("keyboard -> %s:%d: %s %s" % (ip, port, key, n))

if len(sys.argv) > 1 and sys.argv[1] == "camera":
    camera()
elif len(sys.argv) > 2 and sys.argv[2] in KEYS:
    keyboard(sys.argv[1], sys.argv[2], int(sys.argv[3]) if len(sys.argv) > 3 else 1)
else:
    sys.exit("usage: tcpkbd.py camera | tcpkbd.py CAMERA_IP KEY [N]\nkeys: " + " ".join(KEYS))
