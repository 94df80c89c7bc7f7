/*
 * Plain holder pairing a count of works with a score; it does no calculation and raises no change
 * notifications.
 */
namespace ZenmeVel.db {
    public class GroupedScores {

        private long howManyWorks;
        private double score;

        public GroupedScores() {
        }

        public long HowManyWorks {
            get { return this.howManyWorks; }
            set { this.howManyWorks = value; }
        }

        public double Score {
            get { return this.score; }
            set { this.score = value; }
        }

    }
}
