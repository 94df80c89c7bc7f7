namespace ZenmeVel.db
{
    public enum Works_Sort
    {
        /// <summary>
        /// Values are implicit, 0 to 5; inserting a member shifts later numbers.
        /// </summary>
        SORT_ID_DESC, // Orden Descendente (ID)
        SORT_ID_ASC, // Orden Ascendente (ID)
        SORT_SCORE_DESC, // Orden Descendente (SCORE)
        SORT_SCORE_ASC, // Orden Ascendente (SCORE) 
        SORT_PSEUDO_RANDOM, // Pseudo Random
        SORT_BY_AUTOR // From the same autor
    }
}
