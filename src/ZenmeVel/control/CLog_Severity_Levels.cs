/*
 * Log severity levels with fixed int values, from PANIC 0 to INFO 10.
 */
namespace ZenmeVel.control
{
    public enum CLog_Severity_Levels:int
    {
        PANIC = 0,
        ERROR = 4,
        DATA_ERROR = 5,
        INFO = 10
    }
}
