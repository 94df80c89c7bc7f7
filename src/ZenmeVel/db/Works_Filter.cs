namespace ZenmeVel.db
{
    public enum Works_Filter
    {
        /// <summary>
        /// Values are implicit (0, 1, 2); inserting a member renumbers those after it.
        /// </summary>
        FILTER_NO_FILTER, // No cal filtrar el resultado de les obres seleccionades
        FILTER_SELECTED_WORKS, // Només les obres seleccionades
        FILTER_NOT_VOTED // Només les obres no votades per mi
    }
}
