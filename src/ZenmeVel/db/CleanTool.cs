namespace ZenmeVel.db
{
    /// <summary>
    /// Borra todos los datos de concursos de la base de datos local. La configuración se mantiene.
    /// </summary>
    public class CleanTool : DBImporter
    {
        private static readonly string[] CONTEST_TABLES =
            { "AvailableContests", "Contests", "Sections", "WorksInSections", "Works", "Votes", "JuryMembers", "Prizes", "Authors" };

        public void cleanAll()
        {
            foreach (string table in CONTEST_TABLES)
            {
                query("delete from " + table);
            }
        }
    }
}
