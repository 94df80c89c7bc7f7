/*
 * Outcome codes for network calls: 0 is OK, 1 to 3 name failures.
 */
namespace ZenmeVel.comm
{
    public enum NetworkStatus
    {
        OK = 0,
        ERROR_CONTACTING_SERVER = 1,
        ERROR_ACCESSING_INTERNET = 2,
        ERROR_AUTHENTICATION = 3
    }
}
