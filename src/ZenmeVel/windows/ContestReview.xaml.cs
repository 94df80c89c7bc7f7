/*
 * Lets the user look over a contest's sections before voting them. The window is its own
 * DataContext, so the Sections and GroupsOfScores setters raise change notifications for the view.
 * Choosing a section rebuilds its score groups and its classification panel. From there the
 * selected score group can be set as the section's cut, and the top-scored works can be shown as a
 * slide show. The vote button records the contest as reviewed before handing over to the control
 * center to open voting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ZenmeVel.control;
using ZenmeVel.db;
using ZenmeVel.presentation;

namespace ZenmeVel.windows
{
    /// <summary>
    /// Lógica de interacción para ContestReview.xaml
    /// </summary>
    public partial class ContestReview : Window, INotifyPropertyChanged
    {
        private ControlCenter myControlCenter;
        private long contestId;
        private List<Sections> sections;
        /// <summary>
        /// One row per score group of the selected section, with its share of the section's works;
        /// replaced on every selection change.
        /// </summary>
        private List<WorksWithVotes> groupsOfScores;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied first so that a subscriber leaving between the null check and
            // the call cannot make it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public List<Sections> Sections
        {
            get { return sections; }
            set { sections = value; OnPropertyChanged("Sections"); }
        }

        public List<WorksWithVotes> GroupsOfScores
        {
            get { return groupsOfScores; }
            set { groupsOfScores = value; OnPropertyChanged("GroupsOfScores"); }
        }

        private Sections SelectedSection
        {
            // Read anew from the list view on each access; null while no section is selected.
            get { return (Sections)lvSections.SelectedItem; }
        }

        public ContestReview(ControlCenter cc, long _contestId)
        {
            InitializeComponent();
            myControlCenter = cc;
            contestId = _contestId;
            this.DataContext = this;

            Sections = new Contest().getSectionsOfContest(contestId, false);
        }

        private void lvSections_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Sections section = SelectedSection;
            if (section != null)
            {
                // Grupos de puntuaciones para elegir el corte
                GroupsOfScores = section.listGroupsOfScores().Select(gs => new WorksWithVotes
                {
                    Score = gs.Score,
                    HowManyWorksWithEqualOrHigherScore = gs.HowManyWorks,
                    Percentage = 100.0 * gs.HowManyWorks / section.WorksInSection
                }).ToList();

                // Clasificación de la sección
                new ClassificationPresenter(myControlCenter, section).insertClassification(pnlClassification);
            }
        }

        private void btnApplyCut_Click(object sender, RoutedEventArgs e)
        {
            WorksWithVotes cut = (WorksWithVotes)lvScores.SelectedItem;
            if (SelectedSection != null && cut != null)
            {
                // updateCutValue and applyCutScoreToWorks take no argument, so the chosen score is
                // put on the section first; nothing happens unless both a section and a score row
                // are selected.
                SelectedSection.CutValue = cut.Score;
                SelectedSection.updateCutValue();
                SelectedSection.applyCutScoreToWorks();
            }
        }

        private void btnBest50_Click(object sender, RoutedEventArgs e)
        {
            showBestWorks(ControlCenter.NUMBER_OF_50_BEST_QUALIFIED_IMAGES_TO_SHOW);
        }

        private void btnBest100_Click(object sender, RoutedEventArgs e)
        {
            showBestWorks(ControlCenter.NUMBER_OF_BEST_QUALIFIED_IMAGES_TO_SHOW);
        }

        private void showBestWorks(long howMany)
        {
            if (SelectedSection != null)
            {
                // All works, unfiltered and by descending score; Take keeps at most howMany, so a
                // smaller section just shows all of its works.
                List<Works> best = SelectedSection.getWorksInSection(SelectedSection.SectionId, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_SCORE_DESC);
                SlideShow slideShow = new SlideShow(new ObservableCollection<Works>(best.Take((int)howMany)));
                slideShow.Owner = this;
                // ShowDialog blocks this window until the slide show it owns is closed.
                slideShow.ShowDialog();
            }
        }

        private void btnVote_Click(object sender, RoutedEventArgs e)
        {
            // Marcamos el concurso como revisado para ir directamente a la votación la próxima vez
            new Config().save_flagint(String.Format(Constants.FLAG_IS_REVIEWED, contestId), 1);
            // This window is left open; opening the voting is up to the control center.
            myControlCenter.openContestVoteSectionIndex();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
