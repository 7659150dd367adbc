/*
 * Lists the targets a command can address: local, remote, relayed to the partner, both channels,
 * or TWS.
 */
namespace MelriZa
{
    public enum AirohaCmdRecipient : int
    {
        LOCAL,                      //本地
        REMOTE,                     //远端
        LOCAL_RELAY_TO_PARTNER,     //本地转发到对端
        REMOTE_RELAY_TO_PARTNER,    //远端转发到对端
        DUAL,                       //双通道
        TWS,                        //TWS设备
    }
}
