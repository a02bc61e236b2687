/*
 * Declares two callback delegate types: one taking two ints, one parameterless.
 */
namespace BubbleBuster
{
    public delegate void Del(int x, int y);
}

namespace Tetris
{
    public delegate void del();
}
