/*
 * Shows the sections of one contest and launches the per-section actions: voting, synchronizing
 * with the server, and choosing a coherence reference section. The contest arrives either as an
 * object or as an id that is loaded through Contest.get. Both constructors then fill Sections
 * through common_setup. Each row button finds its section from its own DataContext, and moving to
 * other screens goes through the ControlCenter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ZenmeVel.control;
using ZenmeVel.db;

namespace ZenmeVel.windows
{
    /// <summary>
    /// Lógica de interacción para SelectSectionForVote.xaml
    /// </summary>
    public partial class SelectSectionForVote : Window
    {
        /// <summary>
        /// Used to reach the contest review and voting screens, and passed on to the synchronize
        /// dialog.
        /// </summary>
        private ControlCenter myControlCenter;
        private ZenmeVel.db.Contest selectedContest;
        private List<ZenmeVel.db.Sections> sections;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public ControlCenter MyControlCenter
        {
            get
            {
                return myControlCenter;
            }

            set
            {
                myControlCenter = value;
            }
        }

        public Contest SelectedContest
        {
            get
            {
                return selectedContest;
            }

            set
            {
                selectedContest = value;
                OnPropertyChanged("SelectedContest");

            }
        }

        public List<Sections> Sections
        {
            get
            {
                return sections;
            }

            set
            {
                sections = value;
                OnPropertyChanged("Sections");
            }
        }

        public SelectSectionForVote(ControlCenter cc, Contest _selectedContest)
        {
            InitializeComponent();
            MyControlCenter = cc;
            this.DataContext = this;
            // SelectedContest must be set before common_setup, which reads its IdConcurso.
            SelectedContest = _selectedContest;

            common_setup();
        }

        public SelectSectionForVote(ControlCenter cc, long selectedContestId):base()
        {
            InitializeComponent();
            MyControlCenter = cc;
            this.DataContext = this;

            Contest myContest = new Contest();
            myContest.get(selectedContestId);

            SelectedContest = myContest;

            common_setup();
        }

        protected void common_setup()
        {
            fillSectionsOfContest();
        }

        private void fillSectionsOfContest()
        {
            // Passes false as the second argument, where the coherence selection window passes
            // true for the same call.
            Sections = SelectedContest.getSectionsOfContest(SelectedContest.IdConcurso, false);
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            MyControlCenter.openContestReview(false);
        }

        private void btnSyncSection_Click(object sender, RoutedEventArgs e)
        {
            // Each row's button inherits that row's Sections item as DataContext, so the cast
            // yields the section whose button was clicked. ShowDialog blocks this window until the
            // synchronize dialog closes.
            Sections selectedSection = (Sections)((Button)sender).DataContext;
            Synchronize syncWindow = new Synchronize(MyControlCenter, selectedSection);
            syncWindow.ShowDialog();
        }

        private void btnVote_Click(object sender, RoutedEventArgs e)
        {
            Sections selectedSection = (Sections)((Button)sender).DataContext;
            // Voting is opened by section id through the ControlCenter, not as a dialog of this
            // window.
            MyControlCenter.openVotingWindow(selectedSection.SectionId);
        }

        private void BtnSelectCoherenceReference_Click(object sender, RoutedEventArgs e)
        {
            Sections selectedSection = (Sections)((Button)sender).DataContext;
            // Passes the section's own ContestId, so the dialog leaves that contest's sections out
            // of the candidates.
            SelectCoherenceSection sel_cohe_sect = new SelectCoherenceSection(selectedSection.ContestId, selectedSection.SectionId);
            sel_cohe_sect.ShowDialog();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
    }
}
