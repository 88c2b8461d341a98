#!/usr/bin/env python3
"""Stand-in for the meter: a Modbus RTU slave on a pseudo-terminal.

python3 stubs/device.py LINK ADDR REG=VALUE...  (numbers decimal or 0x hex)
LINK (e.g. /dev/ttyUSB0) becomes a symlink to the terminal; the device answers as slave ADDR from
the registers given: 0x03 and 0x04 read them, 0x10 writes them. A register not given gets exception
code 2; another address or a bad CRC gets no reply. Runs until ended, then removes LINK.
"""
import os, select, signal, struct, sys, tty


def crc(data):
    value = 0xFFFF
    for byte in data:
        value ^= byte
        for _ in range(8):
            value = (value >> 1) ^ 0xA001 if value & 1 else value >> 1
    return struct.pack('<H', value)


def answer(frame, addr, regs):
    if len(frame) < 4 or frame[0] != addr or crc(frame[:-2]) != frame[-2:]:
        return None
    function = frame[1]
    start, count = struct.unpack('>HH', frame[2:6]) if len(frame) >= 8 else (0, 0)
    wanted = range(start, start + count)
    if function not in (0x03, 0x04, 0x10):
        body = bytes([function | 0x80, 1])
    elif not count or any(r not in regs for r in wanted):
        body = bytes([function | 0x80, 2])
    elif function == 0x10:
        for i, r in enumerate(wanted):
            regs[r] = struct.unpack('>H', frame[7 + 2 * i:9 + 2 * i])[0]
        body = frame[1:6]
    else:
        body = bytes([function, 2 * count]) + b''.join(struct.pack('>H', regs[r]) for r in wanted)
    reply = bytes([addr]) + body
    return reply + crc(reply)


def main():
    link, addr = sys.argv[1], int(sys.argv[2], 0)
    regs = {int(k, 0): int(v, 0) for k, v in (a.split('=') for a in sys.argv[3:])}
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        while True:
            frame = os.read(master, 256)
            # RTU frames end in silence: take bytes until the line is quiet.
            while select.select([master], [], [], 0.01)[0]:
                frame += os.read(master, 256)
            reply = answer(frame, addr, regs)
            if reply:
                os.write(master, reply)
    finally:
        os.remove(link)


if __name__ == '__main__':
    main()
