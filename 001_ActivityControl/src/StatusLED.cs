/*
 * Four status LED states with fixed values zero through three.
 */
namespace ActivityControl
{
    public enum StatusLED
    {
        Idle = 0,
        Busy = 1,
        Waiting = 2,
        Off = 3
    }
}
