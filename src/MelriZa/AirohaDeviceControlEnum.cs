/*
 * Nine control modes numbered implicitly from 0 (LOCAL) to 8 (BTHID_TWS).
 */
namespace MelriZa
{
    public enum AirohaDeviceControlEnum
    {
        LOCAL,
        REMOTE,
        LOCAL_RELAY_TO_PARTNER,
        REMOTE_RELAY_TO_PARTNER,
        DUAL,
        TWS,
        REMOTE_DUAL,
        BTHID,
        BTHID_TWS
    }
}
