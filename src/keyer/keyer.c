/*
 * Screener64 keyer: keys an overlay bitmap (demo picture, logo or text watermark) into a
 * channel's output frame. Called by Recorder.DoOverLay on each channel's capture thread after
 * every scale, so it keeps no state of its own and the two channels may call it at once.
 *
 * Vid is the frame, BGRA top-down with stride VWidth*4, changed in place (A stays 255).
 * Bmp is a 32bpp BGRA bitmap with straight alpha, top-down with stride BmpWidth*4.
 * KeyType 0 (Self Key) mixes each pixel by its own alpha times Opacity/255; KeyType 1
 * (Overlay) mixes the whole bitmap rectangle by Opacity/255 alone.
 * TextPos 0, 1, 2 put the bitmap at the top, middle or bottom, centred across; 3 (Fill Frame)
 * and -1 (demo) carry a frame-sized bitmap placed at 0,0. Whatever falls outside the frame
 * is clipped.
 */
#include <stdint.h>

void TelnenixKeyerEx(int64_t chan, uint8_t *Vid, int64_t VWidth, int64_t VHeight,
                     const uint8_t *Bmp, int64_t BmpWidth, int64_t BmpHeight,
                     int64_t KeyType, int64_t Opacity, int64_t TextPos)
{
    (void)chan;
    if (!Vid || !Bmp || VWidth <= 0 || VHeight <= 0 || BmpWidth <= 0 || BmpHeight <= 0)
        return;
    if (Opacity < 0)
        Opacity = 0;
    if (Opacity > 255)
        Opacity = 255;

    int64_t x0 = (VWidth - BmpWidth) / 2, y0;
    switch (TextPos)
    {
    case 0:
        y0 = 0;
        break;
    case 1:
        y0 = (VHeight - BmpHeight) / 2;
        break;
    case 2:
        y0 = VHeight - BmpHeight;
        break;
    default: /* 3 (Fill Frame) and -1 (demo): the bitmap is frame-sized */
        x0 = 0;
        y0 = 0;
        break;
    }

    /* The part of the bitmap that lands inside the frame. */
    int64_t bx0 = x0 < 0 ? -x0 : 0, by0 = y0 < 0 ? -y0 : 0;
    int64_t bx1 = BmpWidth, by1 = BmpHeight;
    if (x0 + bx1 > VWidth)
        bx1 = VWidth - x0;
    if (y0 + by1 > VHeight)
        by1 = VHeight - y0;

    for (int64_t by = by0; by < by1; by++)
    {
        const uint8_t *s = Bmp + (by * BmpWidth + bx0) * 4;
        uint8_t *d = Vid + ((y0 + by) * VWidth + x0 + bx0) * 4;
        for (int64_t bx = bx0; bx < bx1; bx++, s += 4, d += 4)
        {
            int a = KeyType == 1 ? (int)Opacity : (s[3] * (int)Opacity + 127) / 255;
            if (a)
            {
                for (int c = 0; c < 3; c++)
                    d[c] = (uint8_t)((s[c] * a + d[c] * (255 - a) + 127) / 255);
            }
            d[3] = 255;
        }
    }
}
