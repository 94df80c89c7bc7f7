namespace ZenmeVel.windows
{
    /// <summary>
    /// Clase que contiene información puntual de cada puntuación que 
    /// reciben los trabajos y cuantos trabajos representa.
    /// </summary>
    public class WorksWithVotes
    {
        double score;
        /// <summary>
        /// Any double, including NaN or a negative value, is stored as given; no range is enforced.
        /// </summary>
        public double Score
        {
            get { return score; }
            set { score = value; }
        }
        long howManyWorksWithEqualOrHigherScore;

        /// <summary>
        /// Numero de trabajos que obtuvieron una nota igual o superior a WorksWithVotes.Score
        /// </summary>
        public long HowManyWorksWithEqualOrHigherScore
        {
            get { return howManyWorksWithEqualOrHigherScore; }
            set { howManyWorksWithEqualOrHigherScore = value; }
        }

        /// <summary>
        /// Nothing here derives this from HowManyWorksWithEqualOrHigherScore, so whoever fills the
        /// object must keep the two consistent.
        /// </summary>
        double percentage;
        /// <summary>
        /// Porcentaje de trabajos que obtuvieron una nota igual o superior a Score
        /// </summary>
        public double Percentage
        {
            get { return percentage; }
            set { percentage = value; }
        }
    }
}
