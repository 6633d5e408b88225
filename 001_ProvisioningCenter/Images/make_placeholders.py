#!/usr/bin/env python3
"""Writes the placeholder PNGs of this folder (the game's own art is not to be had).

Run from anywhere: python3 make_placeholders.py. Standard library only.

Every file is a small indexed-colour PNG with no pHYs chunk, so WPF reads it at 96 DPI and
BitmapImage.Width/Height equal the pixel size (RectCanvas.CreateImageRectangle sizes its
rectangle from them). Names and sizes follow the code that builds the paths:
- CommodityItem.GetImageRelPath (CommodityItem.cs:915): "Images/{base}{level}_40.png"; every caller
  passes size 40, not selected, not the rd version. Level is 1-4 for the numbered items and 0 for
  the "any" items, the support items and the icon keys.
  40x40, a frame in the item's colour with one dot per level; the inside is transparent so the
  supply button's stock colour (SupplyUc.AddGridEntry) shows through.
  filled0_40 / unfilled0_40 are the pips of a unit card (Unit.CreateLocalUnitRect), placed in
  22-px grid columns: 20x20 so they fit the column instead of being clipped.
- Unit.CreateLocalUnitRect (Unit.cs:166-187): "Images\\{type}1_300.png", the background of a
  600x300 unit card: 600x300, a pale fill with a frame.
- Square.GetImageRelPath (Square.cs:100, reached only from MainWindow.DrawSquare): tank1, spy1 and
  wood1 at the map square size (300, or 400 at zoom 4), same 2:1 shape as the cards.
- SupplyUc.xaml.cs:315 and :390: expUp.png and swapb.png, 40x40 buttons of the supply bar.
"""
import os
import struct
import zlib

HERE = os.path.dirname(os.path.abspath(__file__))


def write_png(name, width, height, pixels, palette, alpha=None):
    """pixels: list of rows, each a list of palette indexes. alpha: per-palette-entry alpha."""
    raw = b"".join(b"\x00" + bytes(row) for row in pixels)

    def chunk(kind, data):
        return (struct.pack(">I", len(data)) + kind + data
                + struct.pack(">I", zlib.crc32(kind + data) & 0xFFFFFFFF))

    png = b"\x89PNG\r\n\x1a\n"
    png += chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 3, 0, 0, 0))
    png += chunk(b"PLTE", b"".join(struct.pack("BBB", *c) for c in palette))
    if alpha is not None:
        png += chunk(b"tRNS", bytes(alpha))
    png += chunk(b"IDAT", zlib.compress(raw, 9))
    png += chunk(b"IEND", b"")
    with open(os.path.join(HERE, name), "wb") as f:
        f.write(png)


def framed(width, height, border):
    """Index 0 inside, 1 on a frame 'border' pixels wide."""
    rows = []
    for y in range(height):
        row = []
        for x in range(width):
            edge = x < border or y < border or x >= width - border or y >= height - border
            row.append(1 if edge else 0)
        rows.append(row)
    return rows


def icon_40(name, colour, level):
    px = framed(40, 40, 4)
    # one 6x6 dot per level, centred on a row
    if level > 0:
        total = level * 6 + (level - 1) * 2
        x0 = (40 - total) // 2
        for i in range(level):
            for y in range(17, 23):
                for x in range(x0 + i * 8, x0 + i * 8 + 6):
                    px[y][x] = 1
    write_png(name, 40, 40, px, [(0, 0, 0), colour], alpha=[0, 255])


def arrow_40(name, colour, kind):
    px = framed(40, 40, 3)
    for y in range(40):
        for x in range(40):
            if kind == "up":          # a triangle pointing up
                inside = 8 <= y <= 31 and abs(x - 19.5) <= (y - 8) * 0.6
            else:                     # two triangles, left and right
                d = abs(y - 19.5)
                inside = (6 <= x <= 17 and d <= (x - 6) * 0.9) or (22 <= x <= 33 and d <= (33 - x) * 0.9)
            if inside:
                px[y][x] = 1
    write_png(name, 40, 40, px, [(0, 0, 0), colour], alpha=[0, 255])


def pip_20(name, fill, edge, filled):
    px = framed(20, 20, 2)
    palette = [fill if filled else (0, 0, 0), edge]
    write_png(name, 20, 20, px, palette, alpha=[255 if filled else 0, 255])


def card(name, width, height, fill, edge):
    write_png(name, width, height, framed(width, height, 3), [fill, edge])


# Supply items: base name -> colour (CommodityItem.GetImageBaseNameFromTypeSubType)
LEVELLED = {
    "troop": (85, 107, 47),
    "spy": (102, 51, 153),
    "ship": (25, 25, 112),
    "air": (70, 130, 180),
    "arty": (139, 69, 19),
    "tankc": (64, 64, 64),
    "trans": (210, 105, 30),
    "weapon": (112, 128, 144),
}
LEVEL0_ONLY = {
    "food": (34, 139, 34),
    "fuel": (184, 134, 11),
    "ammo": (178, 34, 34),
    "bible": (218, 165, 32),
    "artyic": (139, 69, 19),
    "infic": (85, 107, 47),
    "tankic": (64, 64, 64),
    "reconic": (0, 128, 128),
    "anyic": (0, 0, 0),
    "redbar": (200, 0, 0),
    "greenbar": (0, 160, 0),
}
# Unit card backgrounds (Unit.cs:166-187) and map squares (Square.cs:100)
CARDS = {
    "any": ((235, 235, 225), (120, 120, 110)),
    "air": ((225, 238, 248), (70, 130, 180)),
    "arty": ((245, 232, 220), (139, 69, 19)),
    "recon": ((225, 242, 240), (0, 128, 128)),
    "tank": ((232, 232, 232), (64, 64, 64)),
    "spy": ((238, 228, 245), (102, 51, 153)),
    "ship": ((225, 228, 245), (25, 25, 112)),
    "inf": ((235, 240, 222), (85, 107, 47)),
    "wood": ((230, 220, 200), (110, 80, 40)),
}


def main():
    for old in os.listdir(HERE):
        if old.endswith(".png"):
            os.remove(os.path.join(HERE, old))
    for base, colour in LEVELLED.items():
        for level in range(5):
            icon_40("%s%d_40.png" % (base, level), colour, level)
    for base, colour in LEVEL0_ONLY.items():
        icon_40("%s0_40.png" % base, colour, 0)
    pip_20("filled0_40.png", (0, 100, 0), (0, 0, 0), True)
    pip_20("unfilled0_40.png", None, (128, 128, 128), False)
    arrow_40("expUp.png", (218, 165, 32), "up")
    arrow_40("swapb.png", (0, 128, 128), "swap")
    for base in ("any", "air", "arty", "recon", "tank", "spy", "ship", "inf"):
        card("%s1_300.png" % base, 600, 300, *CARDS[base])
    card("wood1_300.png", 600, 300, *CARDS["wood"])
    for base in ("tank", "spy", "wood"):
        card("%s1_400.png" % base, 800, 400, *CARDS[base])


if __name__ == "__main__":
    main()
