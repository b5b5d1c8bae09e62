/*
 * Defines named integer colour codes, with distinct values for by-block and by-layer colouring.
 */
namespace ElviTia
{
    public enum MCAD_COLOR
    {
        mcByBlock = 0,
        mcByLayer = 0x100,
        mcBlue = 5,
        mcCyan = 4,
        mcGreen = 3,
        mcMagenta = 6,
        mcRed = 1,
        mcWhite = 7,
        mcYellow = 2
    }
}
