/*
 * Keeps the program's control settings as bindable properties, each setter storing its value and
 * raising PropertyChanged with the property's own name so bound views refresh. The constructor
 * fills the properties from a fresh db.Config, turning its integer flags into booleans. save()
 * copies them back as 1 or 0 into a new db.Config and asks it to persist them. Callers change
 * properties and then call save; nothing is written before that call.
 */
using System;
using System.ComponentModel;

namespace ZenmeVel.control
{
    public class ControlConfiguration : INotifyPropertyChanged
    {
        //Control parameters
        private String server;
        /// <summary>
        /// Backing fields for the properties below; assign through the properties so change
        /// notifications fire.
        /// </summary>
        private String servicePoint;
        private long servicePointPort;
        private bool skipIntegrityTest;
        private bool hideVotes;
        private String votingStyle;
        private bool _scores_are_sum; 
        private bool _request_integrity_check;
        private bool _show_baseline_voting;
        private bool _show_votes_to_public;
        private bool _only_one_prize_assignment;
        private bool _force_to_be_collection_contest;
        private bool _show_coherence_voting;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is copied to a local before the null check so a handler removed between the
        /// check and the call cannot cause a null invocation; with no subscribers the change simply
        /// goes unannounced.
        /// </summary>
        protected void OnPropertyChanged(String name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Bounding box of the smallest thumbnail, which Works creates with no file suffix
        /// alongside the larger sizes from Constants.
        /// </summary>
        public const int THUMBNAIL_WIDTH = 128;
        public const int THUMBNAIL_HEIGHT = 128;

        public string Server
        {
            get
            {
                return server;
            }

            set
            {
                server = value;
                OnPropertyChanged("Server");
            }
        }

        public String ServicePoint
        {
            get
            {
                return servicePoint;
            }

            set
            {
                servicePoint = value;
                OnPropertyChanged("ServicePoint");
            }
        }

        public long ServicePointPort
        {
            get
            {
                return servicePointPort;
            }

            set
            {
                servicePointPort = value;
                OnPropertyChanged("ServicePointPort");
            }
        }

        public bool SkipIntegrityTest
        {
            get
            {
                return skipIntegrityTest;
            }

            set
            {
                skipIntegrityTest = value;
                OnPropertyChanged("SkipIntegrityTest");
            }
        }

        public bool HideVotes
        {
            get
            {
                return hideVotes;
            }

            set
            {
                hideVotes = value;
                OnPropertyChanged("HideVotes");
            }
        }

        public String VotingStyle
        {
            get
            {
                return votingStyle;
            }

            set
            {
                votingStyle = value;
                OnPropertyChanged("VotingStyle");
            }
        }

        /// <summary>
        /// Read from and written to db.Config as is, without the integer conversion the other flags
        /// get.
        /// </summary>
        public bool scores_are_sum
        {
            get
            {
                return _scores_are_sum;
            }

            set
            {
                _scores_are_sum = value;
                OnPropertyChanged("scores_are_sum");
            }
        }

        public bool request_integrity_check
        {
            get
            {
                return _request_integrity_check;
            }

            set
            {
                _request_integrity_check = value;
                OnPropertyChanged("request_integrity_check");
            }
        }
        public bool show_baseline_voting
        {
            get
            {
                return _show_baseline_voting;
            }

            set
            {
                _show_baseline_voting = value;
                OnPropertyChanged("show_baseline_voting");
            }
        }
        public bool show_votes_to_public
        {
            get
            {
                return _show_votes_to_public;
            }

            set
            {
                _show_votes_to_public = value;
                OnPropertyChanged("show_votes_to_public");
            }
        }
        public bool only_one_prize_assignment
        {
            get
            {
                return _only_one_prize_assignment;
            }

            set
            {
                _only_one_prize_assignment = value;
                OnPropertyChanged("only_one_prize_assignment");
            }
        }
        public bool force_to_be_collection_contest
        {
            get
            {
                return _force_to_be_collection_contest;
            }

            set
            {
                _force_to_be_collection_contest = value;
                OnPropertyChanged("force_to_be_collection_contest");
            }
        }

        public bool show_coherence_voting
        {
            get
            {
                return _show_coherence_voting;
            }

            set
            {
                _show_coherence_voting = value;
                OnPropertyChanged("show_coherence_voting");
            }
        }


        //Functions

        public bool areVotesHidden()
        {
            return HideVotes;
        }
        public bool isNextImageNotVotedTheNextToVote()
        {
            return true;
        }
        /// <summary>
        /// Loads the stored settings with two different conversions: SkipIntegrityTest and
        /// HideVotes are true for any nonzero value, while the other integer flags are true only
        /// for exactly 1, so a stored 2 reads as true for HideVotes but false for
        /// show_votes_to_public.
        /// </summary>
        public ControlConfiguration()
        {
            db.Config cfg = new db.Config();

            this.ServicePoint = cfg.ServicePoint;
            this.ServicePointPort = cfg.ServicePointPort;
            this.SkipIntegrityTest = cfg.SkipIntegrityTest != 0;
            this.HideVotes = cfg.AreVotesHidden != 0;
            this.VotingStyle = cfg.VotingStyle;
            this.scores_are_sum = cfg.scores_are_sum;
            this.request_integrity_check = cfg.request_integrity_test == 1;
            this.show_baseline_voting = cfg.show_baseline_voting == 1;
            this.show_votes_to_public = cfg.show_votes_to_public == 1;
            this.only_one_prize_assignment = cfg.only_one_prize_assignment == 1;
            this.force_to_be_collection_contest = cfg.force_to_be_collection_contest == 1;
            this.show_coherence_voting = cfg.show_coherence_voting == 1;
        }

        /// <summary>
        /// Writes every setting into a new db.Config and persists it with one saveConfiguration
        /// call, handing the flag on to that call unchanged.
        /// </summary>
        internal void save(bool apply_cascade_operations_to_data)
        {
            db.Config cfg = new db.Config();
            cfg.ServicePoint = this.ServicePoint;
            cfg.ServicePointPort = this.ServicePointPort;
            // Booleans are always written as 1 or 0, so a value loaded from any other integer is
            // normalised on the next save; for example a stored 2 for show_votes_to_public loads
            // as false and is saved back as 0.
            cfg.SkipIntegrityTest = this.SkipIntegrityTest ? 1 : 0;
            cfg.AreVotesHidden = this.HideVotes ? 1 : 0;
            cfg.VotingStyle = this.VotingStyle;
            cfg.scores_are_sum = this.scores_are_sum;
            cfg.request_integrity_test = this.request_integrity_check ? 1 : 0;
            cfg.show_baseline_voting = this.show_baseline_voting ? 1 : 0;
            cfg.show_votes_to_public = this.show_votes_to_public ? 1 : 0;
            cfg.only_one_prize_assignment = this.only_one_prize_assignment ? 1 : 0;
            cfg.force_to_be_collection_contest = this.force_to_be_collection_contest ? 1 : 0;
            cfg.show_coherence_voting = this.show_coherence_voting ? 1 : 0;
            cfg.saveConfiguration(apply_cascade_operations_to_data);
        }
    }
}
