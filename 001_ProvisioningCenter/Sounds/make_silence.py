#!/usr/bin/env python3
"""Writes the placeholder sounds of this folder (the game's own sounds are not to be had).

Run from anywhere: python3 make_silence.py. Standard library only.
One silent WAV (PCM, 8 kHz, 8-bit mono, 0.05 s) for each file that Utility's static constructor
loads (002_ProvisioningLib/src/DataExtensions.cs:185-200), named exactly as the code names it.
"""
import os
import wave

HERE = os.path.dirname(os.path.abspath(__file__))

NAMES = [
    "Ship2Bell.wav", "CashRegister.wav", "Chickens2.wav", "BeepPing.wav",
    "defeat.wav", "Chop2.wav", "BUILD.WAV", "INFFIRE1.WAV",
    "aaaaagh.wav", "INFFIRE2.WAV", "ouch3.wav", "zzzt.wav",
    "yeah.wav", "Applause.wav", "panzerliedopen.wav", "panzerliedwin.wav",
]


def main():
    for name in NAMES:
        with wave.open(os.path.join(HERE, name), "wb") as w:
            w.setnchannels(1)
            w.setsampwidth(1)
            w.setframerate(8000)
            w.writeframes(b"\x80" * 400)  # 8-bit PCM is unsigned: 0x80 is silence


if __name__ == "__main__":
    main()
