/*
 * Lets the user pick a section from another contest to serve as the coherence reference of one
 * section, and stores that choice. The constructor loads the edited section by id. It then gathers
 * the sections of every contest except the current one into one list and preselects the entry
 * whose SectionId equals the section's coherence_related_section_id. Saving writes the chosen
 * SectionId, or -1 when nothing is selected, back through the section and closes the window.
 * Cancel closes without writing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ZenmeVel.db;
using System.Collections.ObjectModel;

using System.Windows.Threading;


namespace ZenmeVel.windows
{
    /// <summary>
    /// Lógica de interacción para SelectCoherenceSection.xaml
    /// </summary>
    public partial class SelectCoherenceSection : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Id of the section being edited; my_section is loaded from it in the constructor.
        /// </summary>
        private long _actual_section_id;
        private Sections _my_section;
        /// <summary>
        /// Contest the edited section belongs to; its sections are left out of the candidate list.
        /// </summary>
        private long _actual_contest_id;
        
        private ObservableCollection<Contest> _list_of_contests;
        private ObservableCollection<Sections> _list_of_sections_in_contests;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public long actual_section_id
        {
            get
            {
                return _actual_section_id;
            }

            set
            {
                _actual_section_id = value;
                OnPropertyChanged("actual_section_id");
            }
        }

        public Sections my_section
        {
            get
            {
                return _my_section;
            }

            set
            {
                _my_section = value;
                OnPropertyChanged("my_section");
            }
        }

        public long actual_contest_id
        {
            get
            {
                return _actual_contest_id;
            }

            set
            {
                _actual_contest_id = value;
            }
        }

        public ObservableCollection<Contest> list_of_contests
        {
            get
            {
                return _list_of_contests;
            }

            set
            {
                _list_of_contests = value;
                OnPropertyChanged("list_of_contests");
            }
        }

        public ObservableCollection<Sections> list_of_sections_in_contests
        {
            get
            {
                return _list_of_sections_in_contests;
            }

            set
            {
                _list_of_sections_in_contests = value;
                OnPropertyChanged("list_of_sections_in_contests");
            }
        }

        public SelectCoherenceSection(long my_actual_contest_id, long my_actual_section_id)
        {
            InitializeComponent();
            // DataContext is the window itself, so the XAML binds to these properties, whose
            // setters raise PropertyChanged.
            this.DataContext = this;
            
            actual_section_id = my_actual_section_id;
            actual_contest_id = my_actual_contest_id;
            my_section = new Sections();
            // my_section must be loaded before get_list_of_sections, because preselection compares
            // each candidate against its coherence_related_section_id.
            my_section.getSection(actual_section_id);

            get_list_of_sections();
        }

        private void get_list_of_sections()
        {
            db.Contest my_contest = new db.Contest();

            var tmp_section_list = new List<Sections>();

            // Only contests other than the current one are kept, so this window never offers a
            // section of the section's own contest.
            list_of_contests = new ObservableCollection<Contest>(my_contest.getContests().Where(c => c.IdConcurso != actual_contest_id));

            foreach (Contest my_cont in list_of_contests)
            {

                // Sections are appended contest by contest, in the order of list_of_contests.
                tmp_section_list.AddRange(my_cont.getSectionsOfContest(my_cont.IdConcurso, true));
            }
            list_of_sections_in_contests = new ObservableCollection<Sections>(tmp_section_list);

            select_section_in_list();

        }
        /// <summary>
        /// Finds the position of the stored reference and selects it. With related id 42 and
        /// candidates 10, 42, 7, index 1 is selected. With no match the selection is left
        /// unchanged. The index is a position in list_of_sections_in_contests applied to
        /// lstSections, so both must hold the items in the same order.
        /// </summary>
        private void select_section_in_list()
        {
            var i = 0;
            foreach (Sections my_sec in list_of_sections_in_contests)
            {
                if (my_sec.SectionId == my_section.coherence_related_section_id)
                {
                    lstSections.SelectedIndex = i;
                    break;
                }
                i++;
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // -1 marks that the section has no coherence reference; the update call persists
            // whichever value was set.
            if (lstSections.SelectedItem != null)
                my_section.coherence_related_section_id = ((Sections)lstSections.SelectedItem).SectionId;
            else
                my_section.coherence_related_section_id = -1;

            my_section.updateCoherenceRelatedSectionId();

            this.Close();
        }
    }
}
