/*
 * Explicit device type codes, with UNKNOWN at -1 below HEADSET's 0.
 */
namespace MelriZa
{
    public enum AirohaDeviceType
    {
        UNKNOWN = -1,
        HEADSET = 0,
        EARBUDS = 1,
        DONGLE = 2
    }


}
