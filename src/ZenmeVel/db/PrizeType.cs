/*
 * Prize targets, stored as 0 author, 1 section, 2 work.
 */
namespace ZenmeVel.db
{
    public enum PrizeType
    {
        Autor = 0,
        Section = 1,
        Work = 2
    }
}
