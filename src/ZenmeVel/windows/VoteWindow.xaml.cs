/*
 * Lets the jury enter votes for the works of one section and assign prizes to them. The
 * constructor loads the contest's jury members into the static list, along with the section, its
 * vote interval and the prizes. It sets the filter and sort defaults, loads the works, and only
 * then hooks the filter, sort and search events, so later changes reload the list. Setting
 * SelectedWork rebuilds one name label and one vote box per jury member. When a box loses focus,
 * its text is stored or removed and the work's score is recomputed; from the last box, the next
 * work to vote may be selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenmeVel.control;
using ZenmeVel.db;

namespace ZenmeVel.windows
{
    /// <summary>
    /// Lógica de interacción para VoteWindow.xaml
    /// </summary>
    public partial class VoteWindow : Window, INotifyPropertyChanged
    {
        // Miembros del jurado del concurso; los convertidores de votos los leen
        public static List<JuryMember> juryMembers;

        private ControlCenter myControlCenter;
        private JuryVotingOperations juryOperations = new JuryVotingOperations();
        private Sections section;
        /// <summary>
        /// Vote boxes in jury member order, matching the labels in stpJury; the last entry decides
        /// when to move on to the next work.
        /// </summary>
        private List<Control> voteBoxes = new List<Control>();
        private ObservableCollection<Works> worksToVote;
        private Works selectedWork;
        private List<Prize> prizes;
        /// <summary>
        /// Vote interval, 1 to 10 until parseVotingScheme reads the section's own; it is passed to
        /// every validation.
        /// </summary>
        private int voto_minimo = 1;
        private int voto_maximo = 10;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public ObservableCollection<Works> WorksToVote
        {
            get { return worksToVote; }
            set { worksToVote = value; OnPropertyChanged("WorksToVote"); }
        }

        public Works SelectedWork
        {
            get { return selectedWork; }
            set
            {
                selectedWork = value;
                OnPropertyChanged("SelectedWork");
                // Every assignment, even of the same work, rebuilds the vote boxes from the work's
                // stored votes.
                fillJuryVoteBoxes();
            }
        }

        public List<Prize> Prizes
        {
            get { return prizes; }
            set { prizes = value; OnPropertyChanged("Prizes"); }
        }

        public VoteWindow(ControlCenter cc, long sectionId)
        {
            myControlCenter = cc;
            // Loaded before InitializeComponent, so the list is already set when the XAML elements
            // are built; each new window replaces the list for all its readers.
            juryMembers = new Jury().getMembers(cc.ContestId);

            InitializeComponent();
            this.DataContext = this;

            section = new Sections();
            section.getSection(sectionId);
            parseVotingScheme();
            Prizes = new Prize().getPrizes(cc.ContestId);

            cmbFilter.ItemsSource = Enum.GetValues(typeof(Works_Filter));
            cmbFilter.SelectedItem = Works_Filter.FILTER_NO_FILTER;
            cmbSort.ItemsSource = Enum.GetValues(typeof(Works_Sort));
            cmbSort.SelectedItem = Works_Sort.SORT_ID_ASC;
            loadWorks();

            // Hooked only after the defaults and the first load, so setting SelectedItem above
            // does not reload; each later change reloads with the current filter, sort and search
            // text.
            cmbFilter.SelectionChanged += (sender, e) => loadWorks();
            cmbSort.SelectionChanged += (sender, e) => loadWorks();
            txtSearch.TextChanged += (sender, e) => loadWorks();
        }

        /// <summary>
        /// Lee el intervalo de votos de la sección ("min-max"); 1-10 si no se puede leer
        /// </summary>
        private void parseVotingScheme()
        {
            // Example: "0-5" gives 0 and 5. A null scheme, one with no dash, or a part that is not
            // an integer throws. The catch logs it and resets both bounds, so a minimum already
            // parsed is not kept beside a failed maximum, and the label keeps its content.
            try
            {
                string scheme = section.get_voting_scheme(section.SectionId);
                string[] vals = scheme.Split('-');
                voto_minimo = Int32.Parse(vals[0]);
                voto_maximo = Int32.Parse(vals[1]);
                lblVoteInterval.Content = scheme;
            }
            catch (Exception ex)
            {
                CLog.error_log("VoteWindow.parseVotingScheme - Error: " + ex.Message);
                voto_minimo = 1;
                voto_maximo = 10;
            }
        }

        private void loadWorks()
        {
            // An empty search box is passed as null rather than as an empty string; the whole
            // collection is replaced on each reload.
            string textToSearch = txtSearch.Text == "" ? null : txtSearch.Text;
            WorksToVote = new ObservableCollection<Works>(section.getWorksInSection(section.SectionId,
                (Works_Filter)cmbFilter.SelectedItem, (Works_Sort)cmbSort.SelectedItem, textToSearch));
        }

        /// <summary>
        /// Crea para la obra seleccionada un nombre y una caja de voto por miembro del jurado
        /// </summary>
        private void fillJuryVoteBoxes()
        {
            // Both are cleared before the null check, so deselecting a work leaves no boxes
            // behind.
            stpJury.Children.Clear();
            voteBoxes.Clear();
            if (SelectedWork == null)
            {
                return;
            }

            foreach (JuryMember jm in juryMembers)
            {
                double vote = SelectedWork.getVote(jm.MemberId);
                // A negative vote shows as an empty box; the invariant culture writes 7.5 as "7.5"
                // on any system, matching the invariant parse when the box loses focus.
                string strVote = vote >= 0 ? vote.ToString(CultureInfo.InvariantCulture) : "";
                Control voteBox;

                // With votes hidden, a PasswordBox masks them; either kind of box is validated
                // against the interval on every change.
                if (myControlCenter.systemConfiguration.areVotesHidden())
                {
                    PasswordBox pb = new PasswordBox() { Password = strVote };
                    pb.PasswordChanged += (sender, e) => juryOperations.validateVote(myControlCenter, pb, voto_minimo, voto_maximo, false);
                    pb.Style = Application.Current.FindResource("PasswordVotesVotingWindow") as Style;
                    voteBox = pb;
                }
                else
                {
                    TextBox tb = new TextBox() { Text = strVote, TextAlignment = TextAlignment.Center };
                    tb.TextChanged += (sender, e) => juryOperations.validateVote(myControlCenter, tb, voto_minimo, voto_maximo, false);
                    tb.Style = Application.Current.FindResource("TextBoxVotesVotingWindow") as Style;
                    voteBox = tb;
                }
                voteBox.Width = 60;
                voteBox.Height = 40;
                // The member is carried as DataContext so that juryVote_LostFocus knows whose vote
                // the box holds.
                voteBox.DataContext = jm;
                voteBox.LostFocus += juryVote_LostFocus;

                Label labelNameJuryMember = new Label();
                labelNameJuryMember.Content = jm.Name;
                labelNameJuryMember.Margin = new Thickness(10, 2, 5, 2);
                labelNameJuryMember.Style = Application.Current.FindResource("TextoStdVotingWindow") as Style;

                stpJury.Children.Add(labelNameJuryMember);
                stpJury.Children.Add(voteBox);
                voteBoxes.Add(voteBox);
            }
        }

        private void juryVote_LostFocus(object sender, RoutedEventArgs e)
        {
            Control voteBox = (Control)sender;
            JuryMember juryMember = (JuryMember)voteBox.DataContext;
            Works work = SelectedWork;
            // Read before the null check, which returns early without touching any vote.
            string strVal = (voteBox is TextBox) ? ((TextBox)voteBox).Text : ((PasswordBox)voteBox).Password;
            double val;

            if (work == null)
            {
                return;
            }

            // An emptied box removes the vote. Text that fails validation or the invariant parse
            // leaves the stored vote as it was, though the score is still recomputed below.
            if (strVal == "")
            {
                work.removeVote(juryMember.MemberId);
            }
            else if (juryOperations.validateVote(myControlCenter, voteBox, voto_minimo, voto_maximo, false)
                     && double.TryParse(strVal, NumberStyles.Number, CultureInfo.InvariantCulture, out val))
            {
                work.insertOrUpdateVote(juryMember.MemberId, val);
            }
            work.updateScore();
            lvWorks.Items.Refresh();

            // Only leaving the last member's box moves on, and only with the option on. The next
            // work is looked up in the current, possibly filtered list; if it is not there,
            // FirstOrDefault gives null and the vote boxes are cleared.
            if (voteBox == voteBoxes.Last() && myControlCenter.systemConfiguration.isNextImageNotVotedTheNextToVote())
            {
                long nextWorkId = section.getWorkIdOfNextWorkToVote(juryMembers.Count);
                // A result of -1 is skipped, leaving the current work selected.
                if (nextWorkId != -1)
                {
                    SelectedWork = WorksToVote.FirstOrDefault(w => w.WorkId == nextWorkId);
                }
            }
        }

        private void btnAssignPrize_Click(object sender, RoutedEventArgs e)
        {
            // Needs both a selected work and a prize chosen in the combo box.
            if (SelectedWork != null && cmbPrizes.SelectedItem != null)
            {
                SelectedWork.assignPrize((Prize)cmbPrizes.SelectedItem);
                refreshSelectedWork();
            }
        }

        private void btnRemovePrize_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedWork != null)
            {
                SelectedWork.removePrize((Prize)cmbPrizes.SelectedItem);
                refreshSelectedWork();
            }
        }

        private void refreshSelectedWork()
        {
            SelectedWork.updateScore();
            // Raises the change without going through the setter, so the vote boxes are not
            // rebuilt; Items.Refresh redraws the list rows with the new score.
            OnPropertyChanged("SelectedWork");
            lvWorks.Items.Refresh();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing is left to the control center rather than calling Close here.
            myControlCenter.closeVotingWindow();
        }
    }
}
