namespace BubbleBuster
{
    public delegate void Del(int x, int y);
}
