/*
 * Two connection states, an error coded as -1 and connected coded as 1.
 */
namespace MelriZa
{
    public enum AirohaConnectionStatus : int
    {
        CONN_ERROR = -1,
        CONNECTED = 1,
    }
}
