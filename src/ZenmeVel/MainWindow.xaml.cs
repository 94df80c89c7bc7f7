/*
 * A WPF window that runs a step-by-step wizard: sign in, pick a contest on the server, pick its
 * sections, then run a chain of background downloads and finally download the images. A user can
 * instead pick an already loaded contest and open it for review or voting. The field estado holds
 * the current step, and manageDisplayInfoDeppendingOnState shows the matching canvas and does the
 * work of entering that step. Each download stage runs on its own BackgroundWorker, and its
 * RunWorkerCompleted handler, running on the UI thread, starts the next stage only when there was
 * no error and no cancellation. The order is jury, prizes, section information, work information,
 * votes, integrity check. The window is its own DataContext, so the counters that raise
 * PropertyChanged update bound controls while images download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZenmeVel
{
    /// <summary>
    /// Lógica de interacción para MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through OnPropertyChanged; bindings in the window's XAML listen to it because the
        /// constructor makes the window its own DataContext.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Wizard steps read by manageDisplayInfoDeppendingOnState. Since estado is never
        /// initialised, the window starts in login, the first member and the enum's default value.
        /// </summary>
        enum WND_STATE { login, browse_contest, browse_sections, download_section_information, dowload_images};
        /// <summary>
        /// Kept as a field so btnDownloadImagesStop_Click can cancel the running image download.
        /// The completion handler sets it back to null, so pressing Stop after that does nothing.
        /// </summary>
        private BackgroundWorker imageDownloaderThread;
        /// <summary>
        /// Chooses both where the integrity check reports progress and what follows it. When true,
        /// progress goes to pbCheckContest and the contest review opens afterwards. When false,
        /// progress goes to pbSectionInformation and the wizard moves on to the image download
        /// step.
        /// </summary>
        private bool afterCheckOpenContestPreview = false;
        /// <summary>
        /// The current wizard step. Change it only together with a call to
        /// manageDisplayInfoDeppendingOnState, which is what makes the change visible.
        /// </summary>
        private WND_STATE estado;
        private control.ControlCenter cc;
        /// <summary>
        /// Running count of works checked across all sections during one integrity check. It is
        /// reset to 0 just before that worker starts and increased by tsection_WorkIntegrityTested.
        /// </summary>
        private int acummulatedWorksTested = 0;
        /// <summary>
        /// Set for each work by the image download worker and sent as the UserState of
        /// ReportProgress, so the progress handler knows whether to count a success or a failure.
        /// It is volatile because the worker thread writes it.
        /// </summary>
        private volatile bool downloadSuccess = true;

        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber removed between
        /// the check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Id of the contest that every download stage and the integrity check work on. It is set
        /// from the server contest list or from the preloaded combo box, and it raises no change
        /// notification.
        /// </summary>
        private Int64 selectedContest;
        public Int64 SelectedContest
        {
            get { return selectedContest; }
            set { selectedContest = value; }
        }

        private Int64 imagesToDownload;

        /// <summary>
        /// Number of images still missing for the selected contest, taken from the database when
        /// the image step opens. It is the maximum of the image progress bar, and it is compared
        /// with ImagesDownloaded to choose the label and action of the Next button.
        /// </summary>
        public Int64 ImagesToDownload
        {
            get { return imagesToDownload; }
            set { imagesToDownload = value;
                OnPropertyChanged("ImagesToDownload");
            }
        }

        private Int64 imagesDownloaded;

        /// <summary>
        /// Counts images downloaded successfully in the current run. It is reset to 0 when the run
        /// starts and raised by one for each successful report from the worker.
        /// </summary>
        public Int64 ImagesDownloaded
        {
            get { return imagesDownloaded; }
            set { imagesDownloaded = value;
                OnPropertyChanged("ImagesDownloaded");
            }
        }

        private Int64 imagesFailedToDownload;

        /// <summary>
        /// Counts images whose download threw an exception in the current run. Failures are counted
        /// here but do not stop the loop.
        /// </summary>
        public Int64 ImagesFailedToDownload
        {
            get { return imagesFailedToDownload; }
            set { imagesFailedToDownload = value;
                OnPropertyChanged("ImagesFailedToDownload");
            }
        }

        private ObservableCollection<db.Contest> concursosDisponiblesParaImportar;

        /// <summary>
        /// Raises no change notification, so manageDisplayInfoDeppendingOnState assigns the list's
        /// ItemsSource directly after replacing this collection.
        /// </summary>
        public ObservableCollection<db.Contest> ConcursosDisponiblesParaImportar
        {
            get { return concursosDisponiblesParaImportar; }
            set { concursosDisponiblesParaImportar = value; }
        }
        
        private List<db.Sections> contestSections;

        /// <summary>
        /// Sections of the selected contest, reloaded each time the section step opens, and bound
        /// to listaApartadosParaImportar by direct assignment.
        /// </summary>
        public List<db.Sections> ContestSections
        {
            get { return contestSections; }
            set { contestSections = value; }
        }

        private ObservableCollection<db.Contest> concursosDisponibles;
        /// <summary>
        /// Contests already stored locally. Replacing the collection raises PropertyChanged, so a
        /// control bound to it gets the new list.
        /// </summary>
        public ObservableCollection<db.Contest> ConcursosDisponibles
        {
            get
            {
                return concursosDisponibles;
            }
            set
            {
                concursosDisponibles = value;
                OnPropertyChanged("ConcursosDisponibles");
            }
        }

        public MainWindow()
        {
            this.DataContext = this;
            InitializeComponent();
            db.Config c = new db.Config();
            Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            lblVersion.Content = "Version: " + v.Major + "." + v.Revision;
            txtUser.Text = c.LastUserLogin;
            txtPassword.Focus();
            LoadContests();
            cc = new control.ControlCenter(this);
            manageDisplayInfoDeppendingOnState();
        }

        /// <summary>
        /// Restores the combo box selection saved by btnProceedVoting_Click. The stored index is
        /// used only when it lies between 0 and the item count minus one: with 2 items a saved 3 is
        /// ignored, and -1 leaves nothing selected.
        /// </summary>
        private void set_ui_based_on_config()
        {
            db.Config c = new db.Config();
            //load stored config
            int lcs = c.last_contest_selected;
            if (lcs > -1 && lcs < this.cmbPreloadedContest.Items.Count)
            {
                this.cmbPreloadedContest.SelectedIndex = lcs;
            }
        }

        /// <summary>
        /// Loads the local contests, then reapplies the saved selection, which can only take effect
        /// once the combo box has items.
        /// </summary>
        private void LoadContests()
        {
            db.Contest c = new db.Contest();
            ConcursosDisponibles = new ObservableCollection<db.Contest>(c.getContests());
            this.set_ui_based_on_config();
        }

        /// <summary>
        /// Entering a step: the login and contest canvases are hidden first, then each case sets
        /// the visibility of every canvas itself.
        /// </summary>
        protected void manageDisplayInfoDeppendingOnState()
        {
            // Clear all screens
            cnvLogin.Visibility = System.Windows.Visibility.Hidden;
            cnvBrowseContests.Visibility = System.Windows.Visibility.Hidden;
            switch (estado)
            {
                case WND_STATE.login:
                    cnvLogin.Visibility = System.Windows.Visibility.Visible;
                    cnvBrowseContests.Visibility = System.Windows.Visibility.Hidden;
                    cnvBrowseSections.Visibility = System.Windows.Visibility.Hidden;
                    cnvDownloadImages.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case WND_STATE.browse_contest:
                    // The server contest list is queried again each time this step is entered,
                    // including when the user goes back to it.
                    Title = "Select the contest";
                    db.Contest cons = new db.Contest();
                    ConcursosDisponiblesParaImportar = new ObservableCollection<db.Contest>(cons.getContestsAvailableInServer());
                    listaConcursosParaImportar.ItemsSource = ConcursosDisponiblesParaImportar;
                    cnvBrowseContests.Visibility = System.Windows.Visibility.Visible;
                    cnvLogin.Visibility = System.Windows.Visibility.Hidden;
                    cnvBrowseSections.Visibility = System.Windows.Visibility.Hidden;
                    cnvDownloadImages.Visibility = System.Windows.Visibility.Hidden;
                    this.set_ui_based_on_config();
                    break;
                case WND_STATE.browse_sections:
                    Title = "Select the sections you want to vote";
                    db.Contest c = new db.Contest();
                    db.Config config = new db.Config();
                    //Reset flag
                    config.save_flagint(String.Format(control.Constants.FLAG_IS_REVIEWED, SelectedContest), 0);
                    ContestSections = c.getSectionsOfContest(SelectedContest, false);
                    listaApartadosParaImportar.ItemsSource = ContestSections;

                    // Manage visibility
                    cnvBrowseSections.Visibility = System.Windows.Visibility.Visible;
                    cnvLogin.Visibility = System.Windows.Visibility.Hidden;
                    cnvBrowseContests.Visibility = System.Windows.Visibility.Hidden;
                    cnvDownloadImages.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case WND_STATE.download_section_information:
                    // This step changes no visibility, so the section canvas stays on screen while
                    // the download chain runs. Next is disabled so the chain cannot be started
                    // twice.
                    btnBrowseSectionsNext.IsEnabled = false;
                    StartJuryInformationDownload(SelectedContest);
                    break;
                case WND_STATE.dowload_images:
                    // Resets the counters before the label is chosen, so the button reflects this
                    // contest's pending image count.
                    Title = "You can start the download process";
                    showDownloadInitialStatistics();
                    this.setButtonLabelAfterDownload();
                    // Manage visibility
                    cnvBrowseSections.Visibility = System.Windows.Visibility.Hidden;
                    cnvLogin.Visibility = System.Windows.Visibility.Hidden;
                    cnvBrowseContests.Visibility = System.Windows.Visibility.Hidden;
                    cnvDownloadImages.Visibility = System.Windows.Visibility.Visible;
                    btnDownloadImagesNext.IsEnabled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps the button label in step with the action btnDownloadImagesNext_Click takes. With 0
        /// images pending, or with 10 to download and 10 downloaded, it offers the summary;
        /// otherwise it offers to start the download.
        /// </summary>
        private void setButtonLabelAfterDownload()
        {
            if (ImagesToDownload == 0 || ImagesToDownload == ImagesDownloaded)
            {
                this.btnDownloadImagesNext.Content = "View summary";
                this.btnDownloadImagesNext.IsEnabled = true;
            }
            else
            {
                this.btnDownloadImagesNext.Content = "Start download";
                this.btnDownloadImagesNext.IsEnabled = true;
            }
        }


        /// <summary>
        /// Stage one of the import chain. The contest id is passed as the worker argument, so the
        /// background thread does not read window state for it.
        /// </summary>
        private void StartJuryInformationDownload(Int64 idConcurso)
        {
            BackgroundWorker juryDownloader;

            juryDownloader = new BackgroundWorker();
            tbReadInfo.Text = "Downloading jury information.";
            tbReadInfo.Visibility = System.Windows.Visibility.Visible;
            juryDownloader.WorkerReportsProgress = false;

            juryDownloader.RunWorkerCompleted += juryDownloader_RunWorkerCompleted;
            juryDownloader.DoWork += juryDownloader_DoWork;
            juryDownloader.RunWorkerAsync(idConcurso);
        }

        /// <summary>
        /// Runs on the worker thread. An exception thrown by cc.downloadJuryInformation reaches the
        /// completion handler as e.Error.
        /// </summary>
        void juryDownloader_DoWork(object sender, DoWorkEventArgs e)
        {
            cc.downloadJuryInformation((Int64)e.Argument);
        }

        /// <summary>
        /// Runs on the UI thread. On error it shows the message and resets the section progress
        /// bar; only a clean finish starts the prizes stage.
        /// </summary>
        void juryDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error reading work information.\nError: " + e.Error.Message);
                tbReadInfo.Text = "Error reading work information.\nError: " + e.Error.Message;
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (e.Cancelled)
            {
                tbReadInfo.Text = "Download cancelled by user";
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // Takes the contest id from SelectedContest again rather than from this worker's
                // argument.
                StartPrizesInformationDownload(this.SelectedContest);
            }
        }

        /// <summary>
        /// Stage two of the chain, set up the same way as the jury stage, with no progress
        /// reporting.
        /// </summary>
        private void StartPrizesInformationDownload(Int64 idConcurso)
        {
            BackgroundWorker prizesDownloader;

            prizesDownloader = new BackgroundWorker();
            tbReadInfo.Text = "Downloading prizes information.";
            tbReadInfo.Visibility = System.Windows.Visibility.Visible;
            prizesDownloader.WorkerReportsProgress = false;

            prizesDownloader.RunWorkerCompleted += prizesDownloader_RunWorkerCompleted;
            prizesDownloader.DoWork += prizesDownloader_DoWork;
            prizesDownloader.RunWorkerAsync(idConcurso);
        }

        void prizesDownloader_DoWork(object sender, DoWorkEventArgs e)
        {
            Int64 idConcurso = (Int64)e.Argument;
            //El nombre del premio y su descripción
            cc.downloadPrizesInformation(idConcurso);
        }

        /// <summary>
        /// Only a clean finish moves on to the section information stage; an error stops the chain
        /// here with the message shown.
        /// </summary>
        void prizesDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error reading work information.\nError: " + e.Error.Message);
                tbReadInfo.Text = "Error reading work information.\nError: " + e.Error.Message;
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (e.Cancelled)
            {
                tbReadInfo.Text = "Download cancelled by user";
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                StartSectionInformationDownload();
            }
        }

        /// <summary>
        /// Stage three. If SelectedItems is null no worker starts, and the chain goes no further.
        /// </summary>
        private void StartSectionInformationDownload()
        {
            if (listaApartadosParaImportar.SelectedItems != null)
            {
                BackgroundWorker sectionInfoDowloader;
                sectionInfoDowloader = new BackgroundWorker();

                tbReadInfo.Text = "Section information.";
                tbReadInfo.Visibility = System.Windows.Visibility.Visible;

                sectionInfoDowloader.DoWork += sectionInfoDowloader_DoWork;
                sectionInfoDowloader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(sectionInfoDowloader_RunWorkerCompleted);
                sectionInfoDowloader.ProgressChanged += new ProgressChangedEventHandler(sectionInfoDowloader_ProgressChanged);
                sectionInfoDowloader.WorkerReportsProgress = true;

                List<db.Sections> listaSelectedSections = new List<db.Sections>();

                // The selected sections are copied into a plain list on the UI thread, so the
                // worker never touches the list control.
                for (int i = 0; i < listaApartadosParaImportar.SelectedItems.Count; i++)
                {
                    listaSelectedSections.Add((db.Sections)listaApartadosParaImportar.SelectedItems[i]);
                }

                //La  cantidad de veces que se procesa comprende:
                //files * (read_one_section_information + calculate cutting score)
                //Each section procesed 2 steps.
                this.pbSectionInformation.Minimum = 0;//Minimum value for the progress bar
                // Two progress steps per section, one before and one after its download: three
                // sections give a maximum of 6.
                this.pbSectionInformation.Maximum = 2 * listaSelectedSections.Count;//Maximum value for the progress bar
                this.pbSectionInformation.Value = 0;

                pbSectionInformation.Visibility = System.Windows.Visibility.Visible;
                tbReadInfo.Visibility = System.Windows.Visibility.Visible;
                tbReadInfo.Text = "Reading participation:";

                sectionInfoDowloader.RunWorkerAsync(listaSelectedSections);
            }
        }


        /// <summary>
        /// ProgressPercentage carries a step count here, not a percentage, matching the Maximum set
        /// when the stage started.
        /// </summary>
        void sectionInfoDowloader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Changes the value of the progressBar to the BackGroundWorker progress.
            this.pbSectionInformation.Value = e.ProgressPercentage;
        }


        /// <summary>
        /// Only a clean finish starts the work information stage, which gets its list of works from
        /// the database rather than from this worker.
        /// </summary>
        void sectionInfoDowloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error reading work information.\nError: " + e.Error.Message);
                tbReadInfo.Text = "Error reading work information.\nError: " + e.Error.Message;
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (e.Cancelled)
            {
                tbReadInfo.Text = "Download cancelled by user";
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.startWorkInformationDownload();
            }
        }

        /// <summary>
        /// Runs on the worker thread. The list comes only from StartSectionInformationDownload.
        /// </summary>
        void sectionInfoDowloader_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            //Each selected section is being processed
            if (e.Argument != null)
            {
                List<db.Sections> lists = (List<db.Sections>)e.Argument;
                if (lists != null)
                {
                    for (int i = 0; i < lists.Count; i++)
                    {
                        // For section i it reports 2i+1 before the download and 2i+2 after it.
                        // With three sections the values run from 1 to 6, and the last one equals
                        // the bar's Maximum.
                        worker.ReportProgress(2 * i + 1);
                        //Downloads section information.
                        this.cc.downloadSectionInformation(lists[i]);
                        worker.ReportProgress(2 * i + 2);
                    }
                }
            }
        }


        /// <summary>
        /// Stage four. The works still lacking information are listed on the UI thread, and that
        /// list becomes the worker's argument.
        /// </summary>
        protected void startWorkInformationDownload()
        {
            BackgroundWorker WorkInfoDownloader;

            WorkInfoDownloader = new BackgroundWorker();
            db.Contest c = new db.Contest();

            
            List<Int64> works = c.getWorksWithoutInformation(this.SelectedContest);

            WorkInfoDownloader.WorkerReportsProgress = true;

            WorkInfoDownloader.ProgressChanged += new ProgressChangedEventHandler(workInfoDownloader_ProgressChanged);
            WorkInfoDownloader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(workInfoDownloader_RunWorkerCompleted);
            WorkInfoDownloader.DoWork += new DoWorkEventHandler(workInfoDownloader_DoWork);

            //Cada obra que se procesa tiene 1 voto computado más los votos intermedios de los apartados.
            this.pbSectionInformation.Minimum = 0;//Minimum value for the progress bar
            // Maximum is the number of works plus the number of sections returned with the true
            // argument. With 40 works and 3 sections it is 43, while the worker reports at most
            // 40.
            this.pbSectionInformation.Maximum = works.Count + c.getSectionsOfContest(this.SelectedContest, true).Count;//Maximum value for the progress bar
            this.pbSectionInformation.Value = 0;


            pbSectionInformation.Visibility = System.Windows.Visibility.Visible;
            tbReadInfo.Text = "Work information download:";
            tbReadInfo.Visibility = System.Windows.Visibility.Visible;

            WorkInfoDownloader.RunWorkerAsync(works);
        }

        /// <summary>
        /// Runs on the worker thread. The author table check is made once, before any work is
        /// downloaded.
        /// </summary>
        void workInfoDownloader_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            List<Int64> worksToWorkOn = (List<Int64>)e.Argument;
            db.Author dau = new db.Author();
            dau.testIfTableExist(true);

            // Progress after work i is i+1, so it counts finished works.
            for (int i = 0; i < worksToWorkOn.Count; i++)
            {
                this.cc.downloadWorkInformation(worksToWorkOn[i]);
                worker.ReportProgress(i + 1);
            }
        }

        void workInfoDownloader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Changes the value of the progressBar to the BackGroundWorker progress.
            this.pbSectionInformation.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Only a clean finish moves on to the votes stage.
        /// </summary>
        void workInfoDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error reading work information.\nError: " + e.Error.Message);
                tbReadInfo.Text = "Error reading work information.\nError: " + e.Error.Message;
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (e.Cancelled)
            {
                tbReadInfo.Text = "Download cancelled by user";
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.startVotesDownload();
            }
        }

        /// <summary>
        /// Stage five. It asks on the UI thread, one Yes/No box per selected section, whether to
        /// import that section's votes, and passes only the confirmed sections to the worker. If
        /// every answer is No, the worker gets an empty list, finishes at once and the integrity
        /// check follows.
        /// </summary>
        protected void startVotesDownload()
        {
            BackgroundWorker voteDownloader;
            db.Contest dbContest = new db.Contest();
            List<db.Sections> seccionesParaDescargarVotacion = new List<db.Sections>();
            for (int i = 0; i < listaApartadosParaImportar.SelectedItems.Count; i++)
            {
                if (System.Windows.MessageBox.Show("Do you want to import votes for the section " + ((db.Sections)listaApartadosParaImportar.SelectedItems[i]).SectionName, "Please confirm", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    seccionesParaDescargarVotacion.Add((db.Sections)listaApartadosParaImportar.SelectedItems[i]);
                }
            }

            voteDownloader = new BackgroundWorker();
            voteDownloader.WorkerReportsProgress = true;
            voteDownloader.ProgressChanged += new ProgressChangedEventHandler(voteDownloader_ProgressChanged);
            voteDownloader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(voteDownloader_RunWorkerCompleted);
            voteDownloader.DoWork += new DoWorkEventHandler(voteDownloader_DoWork);

            //Cada obra que se procesa tiene 1 voto computado más los votos intermedios de los apartados.
            this.pbSectionInformation.Minimum = 0;//Minimum value for the progress bar
            // Three progress steps per image in the contest plus one: 50 images give a maximum of
            // 151. The steps are reported by cc.downloadVotesInSection through the worker passed
            // to it.
            this.pbSectionInformation.Maximum = dbContest.countImagesInContest(SelectedContest) * 3+1; // works * ((3 votos) * md5) + (selected sections - 1) cutting lines
            this.pbSectionInformation.Value = 0;

            pbSectionInformation.Visibility = System.Windows.Visibility.Visible;
            tbReadInfo.Text = "Existing votes download:";
            tbReadInfo.Visibility = System.Windows.Visibility.Visible;

            voteDownloader.RunWorkerAsync(seccionesParaDescargarVotacion);
        }

        /// <summary>
        /// For each confirmed section it downloads the votes, then the section's cutting score, in
        /// that order.
        /// </summary>
        void voteDownloader_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;

            List<db.Sections> seccionesParaDescargarVotacion = (List<db.Sections>)e.Argument;

            for (int i = 0; i < seccionesParaDescargarVotacion.Count; i++)
            {
                //Lamada al método que realizará la descarga de los votos
                cc.downloadVotesInSection(seccionesParaDescargarVotacion[i].SectionId, worker);
                cc.getSectionCuttingScore(seccionesParaDescargarVotacion[i].SectionId);
            }
        }

        /// <summary>
        /// A clean finish runs the integrity check with false, so its completion moves the wizard
        /// on to the image download step.
        /// </summary>
        void voteDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error reading work information.\nError: " + e.Error.Message);
                tbReadInfo.Text = "Error reading work information.\nError: " + e.Error.Message;
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (e.Cancelled)
            {
                tbReadInfo.Text = "Download cancelled by user";
                pbSectionInformation.Value = 0;
                pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                //Run the integrity checks
                StartDownloadedFilesIntegrityChecks(false);
            }
        }

        void voteDownloader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Changes the value of the progressBar to the BackGroundWorker progress.
            this.pbSectionInformation.Value = e.ProgressPercentage;
        }


        /// <summary>
        /// Checks for all the downloaded works if size match, MD5, width and height match.
        /// </summary>
        private void StartDownloadedFilesIntegrityChecks(bool _afterCheckOpenContestPreview)
        {
            BackgroundWorker CheckIntegrity = new BackgroundWorker();
            db.Contest dbC = new db.Contest();
            this.afterCheckOpenContestPreview = _afterCheckOpenContestPreview;


            CheckIntegrity.DoWork += integrityCheck_DoWork;
            CheckIntegrity.ProgressChanged += integrityCheck_ProgressChanged;
            CheckIntegrity.RunWorkerCompleted += integrityCheck_RunWorkerCompleted;
            CheckIntegrity.WorkerReportsProgress = true;

            // Preview path: progress goes to the check bar beside the preloaded contest list, one
            // step per image in the contest.
            if (this.afterCheckOpenContestPreview)
            {
                this.pbCheckContest.Visibility = System.Windows.Visibility.Visible;
                this.lblCheckContest.Visibility = System.Windows.Visibility.Visible;
                //Works * (files + md5 check)
                this.pbCheckContest.Minimum = 0;//Minimum value for the progress bar
                this.pbCheckContest.Value = 0;
                this.pbCheckContest.Maximum = dbC.countImagesInContest(SelectedContest);
            }
            else
            {
                //Works * (files + md5 check)
                this.pbSectionInformation.Minimum = 0;//Minimum value for the progress bar
                // Import path: the shared section progress bar is reused, one step per image in
                // the contest.
                this.pbSectionInformation.Maximum = dbC.countImagesInContest(SelectedContest);
                this.pbSectionInformation.Value = 0;

                this.pbSectionInformation.Visibility = System.Windows.Visibility.Visible;
                this.tbReadInfo.Text = "Checking integrity:";
                this.tbReadInfo.Visibility = System.Windows.Visibility.Visible;
            }
            // Reset just before the worker starts, because each check counts from zero.
            this.acummulatedWorksTested = 0;
            CheckIntegrity.RunWorkerAsync();
        }

        /// <summary>
        /// The id comes from the combo box's SelectedValue, cast to Int64. It must be stored in the
        /// control center before the review opens.
        /// </summary>
        private void openSelectedContestReview()
        {
            cc.ContestId = (Int64)cmbPreloadedContest.SelectedValue;
            cc.openContestReview(true);
        }

        /// <summary>
        /// Same as the review path, but it opens the voting section index for the chosen contest.
        /// </summary>
        private void openSelectedContestVoting()
        {
            cc.ContestId = (Int64)cmbPreloadedContest.SelectedValue;
            cc.openContestVoteSectionIndex();
        }

        /// <summary>
        /// The section progress bar and text are hidden in every case. The error branch and the
        /// preview branch re-enable the buttons that btnProceedVoting_Click disabled.
        /// </summary>
        void integrityCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pbSectionInformation.Visibility = System.Windows.Visibility.Hidden;
            tbReadInfo.Visibility = System.Windows.Visibility.Hidden;


            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error checking integrity.\nError: " + e.Error.Message);
                pbCheckContest.Visibility = System.Windows.Visibility.Hidden;
                lblCheckContest.Visibility = System.Windows.Visibility.Hidden;
                this.btnProceedVoting.IsEnabled = true;
                btnLogin.IsEnabled = true;
            }
            else if (this.afterCheckOpenContestPreview == true)
            {
                pbCheckContest.Visibility = System.Windows.Visibility.Hidden;
                lblCheckContest.Visibility = System.Windows.Visibility.Hidden;
                this.btnProceedVoting.IsEnabled = true;
                btnLogin.IsEnabled = true;
                // The contest review opens only after a successful preview check.
                openSelectedContestReview();
            }
            else
            {
                // Import path: move on to the image download step.
                estado = WND_STATE.dowload_images;
                manageDisplayInfoDeppendingOnState();
            }
        }

        /// <summary>
        /// Sends progress to the bar chosen when the check started.
        /// </summary>
        void integrityCheck_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.afterCheckOpenContestPreview)
            {
                pbCheckContest.Value = e.ProgressPercentage;
            }
            else
            {
                pbSectionInformation.Value = e.ProgressPercentage;
            }
        }


        /// <summary>
        /// Runs on the worker thread and checks each section of the contest in turn.
        /// </summary>
        void integrityCheck_DoWork(object sender, DoWorkEventArgs e)
        {
            control.CLog.info_log("Verificando los archivos y las marcas de descargado.");
            BackgroundWorker worker = (BackgroundWorker)sender;
            db.Contest dbC = new db.Contest();

            List<db.Sections> listaSecciones = dbC.getSectionsOfContest(SelectedContest, false);
            for (int i = 0; i < listaSecciones.Count; i++)
            {
                // The handler is attached only while this section is checked and removed
                // afterwards, so each check leaves no subscription behind on the section object.
                listaSecciones[i].WorkIntegrityTested += tsection_WorkIntegrityTested;
                listaSecciones[i].checkIfAllImagesAreDownloaded(listaSecciones[i].SectionId, worker);

                // After each section the accumulated count is reported, so the bar does not fall
                // back when the next section begins.
                worker.ReportProgress(this.acummulatedWorksTested);

                listaSecciones[i].WorkIntegrityTested -= tsection_WorkIntegrityTested;
            }
        }

        /// <summary>
        /// The counter is read for the report and then increased: the first work reports 0 and
        /// leaves the counter at 1. When the event carries no worker, nothing is reported and the
        /// counter is not increased.
        /// </summary>
        void tsection_WorkIntegrityTested(db.Sections sender, db.IntegrityTestProcessInformation itpi) 
        {
            if (itpi.backgroundWorker != null)
            {
                itpi.backgroundWorker.ReportProgress(this.acummulatedWorksTested++);
            }
        }

        /// <summary>
        /// The trimmed user name is saved before the login attempt, so it is remembered even if the
        /// login fails.
        /// </summary>
        private void btnLogin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.txtUser.Text != null)
                {
                    db.Config c = new db.Config();
                    c.LastUserLogin = this.txtUser.Text.Trim();
                    c.saveConfiguration(false);
                }
                // A non-empty answer from cc.login counts as success; an empty one leaves the user
                // on the login screen. Any exception is shown in a message box.
                if (cc.login(txtUser.Text, txtPassword.Password) != "")
                {
                    estado = WND_STATE.browse_contest;
                    // Called before the step changes, because entering browse_contest reads the
                    // contests available on the server.
                    cc.getAvailableContests();
                    manageDisplayInfoDeppendingOnState();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns to the login canvas; the password box keeps its contents.
        /// </summary>
        private void btnBrowseContestsBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            estado = WND_STATE.login;
            manageDisplayInfoDeppendingOnState();
        }

        /// <summary>
        /// Opens a contest that is already stored locally. Nothing happens without a selection.
        /// </summary>
        private void btnProceedVoting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bool needReview = false;
            if (this.cmbPreloadedContest.SelectedItem != null)
            {
                // Save default contest.
                db.Config c = new db.Config();
                // The selected index is saved so set_ui_based_on_config can restore it the next
                // time the window opens.
                c.last_contest_selected = this.cmbPreloadedContest.SelectedIndex;
                c.saveConfiguration(false);

                SelectedContest = ((db.Contest)this.cmbPreloadedContest.SelectedItem).IdConcurso;
                // Both buttons are disabled here, and this method does not re-enable them itself.
                // The integrity check completion does, on its error and preview branches.
                this.btnProceedVoting.IsEnabled = false;
                this.btnLogin.IsEnabled = false;
                // The question is asked only when the stored configuration requests integrity
                // tests; otherwise needReview stays false.
                if (c.request_integrity_test != 0)
                {
                    needReview = System.Windows.MessageBox.Show("Do you want to make an integrity test for your safety?", "Attention, please", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes;
                }

                if (needReview) 
                {
                    StartDownloadedFilesIntegrityChecks(true);
                }
                else 
                {
                    //check if flag reviewed is set
                    if (c.get_flagint(String.Format(control.Constants.FLAG_IS_REVIEWED, SelectedContest), 0) == 0)
                    {
                        openSelectedContestReview();
                    }
                    else
                    {
                        openSelectedContestVoting();
                    }
                        
                }
            }
        }

        /// <summary>
        /// Next is enabled only while a server contest is selected.
        /// </summary>
        private void listaConcursosParaImportar_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            btnBrowseContestsNext.IsEnabled = listaConcursosParaImportar.SelectedItem != null;
        }

        /// <summary>
        /// The selected id is stored before the step changes, because browse_sections loads the
        /// sections of SelectedContest.
        /// </summary>
        private void btnBrowseContestsNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            db.Contest contSelecc = (db.Contest)listaConcursosParaImportar.SelectedItem;
            if (contSelecc != null)
            {
                SelectedContest = contSelecc.IdConcurso;
                cc.selectAvailableContest(contSelecc.IdConcurso);
                estado = WND_STATE.browse_sections;
                manageDisplayInfoDeppendingOnState();
            }
        }

        /// <summary>
        /// Back means something different in each step. From the section list it returns to the
        /// server contests. During the import chain it goes back to the section list.
        /// </summary>
        private void btnBrowseSectionsBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            switch (estado)
            {
                case WND_STATE.browse_sections:
                    estado = WND_STATE.browse_contest;
                    manageDisplayInfoDeppendingOnState();
                    break;
                case WND_STATE.download_section_information:
                    stopSectionInformationDownload();
                    estado = WND_STATE.browse_sections;
                    manageDisplayInfoDeppendingOnState();
                    break;
            }

        }

        private void stopSectionInformationDownload()
        {
            estado = WND_STATE.browse_sections;
            manageDisplayInfoDeppendingOnState();
        }

        /// <summary>
        /// Next is enabled only while at least one section is selected, so the section download
        /// stage always gets a non-empty selection.
        /// </summary>
        private void listaApartadosParaImportar_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            btnBrowseSectionsNext.IsEnabled = (listaApartadosParaImportar.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Entering download_section_information starts the import chain with the jury download.
        /// </summary>
        private void btnBrowseSectionsNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            estado = WND_STATE.download_section_information;
            manageDisplayInfoDeppendingOnState();
        }

        /// <summary>
        /// Returns to the section list, which reloads the sections and clears the contest's
        /// reviewed flag again.
        /// </summary>
        private void btnDownloadImagesBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            estado = WND_STATE.browse_sections;
            manageDisplayInfoDeppendingOnState();
        }

        /// <summary>
        /// Progress bars and bound counters start from zero each time the image step opens.
        /// </summary>
        private void showDownloadInitialStatistics()
        {
            //Change images to download
            db.Contest cts = new db.Contest();
            this.ImagesToDownload = cts.countImagesToDownload(SelectedContest);
            this.ImagesDownloaded = 0;
            this.ImagesFailedToDownload = 0;
            this.pbImageDownloadProcess.Value = 0;
        }

        /// <summary>
        /// Uses the same test as setButtonLabelAfterDownload, so the action matches the label
        /// shown.
        /// </summary>
        private void btnDownloadImagesNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ImagesToDownload == 0 || ImagesToDownload == ImagesDownloaded)
            {
                cc.ContestId = SelectedContest;
                cc.openContestReview(false);
            }
            else
            {
                StartWorksDownload();
            }
        }

        /// <summary>
        /// While images download, Next and Back are disabled and Stop is shown. The completion
        /// handler undoes this.
        /// </summary>
        private void StartWorksDownload()
        {
            pbImageDownloadProcess.Visibility = System.Windows.Visibility.Visible;

            db.Contest dbCts = new db.Contest();
            List<Int64> worksToDownload = null;
            imageDownloaderThread = new BackgroundWorker();


            btnDownloadImagesNext.IsEnabled = false;
            btnDownloadImagesStop.Visibility = System.Windows.Visibility.Visible;
            btnDownloadImagesStop.IsEnabled = true;
            btnDownloadImagesBack.IsEnabled = false;
            // Which works to download is read from the database, while the bar's Maximum uses the
            // count already shown in ImagesToDownload.
            worksToDownload = dbCts.listImagesToDownload(SelectedContest);

            ImagesDownloaded = 0;
            ImagesFailedToDownload = 0;
            imageDownloaderThread.WorkerReportsProgress = true;
            imageDownloaderThread.WorkerSupportsCancellation = true;
            imageDownloaderThread.ProgressChanged += new ProgressChangedEventHandler(imageDownloaderThread_ProgressChanged);
            imageDownloaderThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(imageDownloaderThread_RunWorkerCompleted);
            imageDownloaderThread.DoWork += new DoWorkEventHandler(imageDownloaderThread_DoWork);

            this.pbImageDownloadProcess.Minimum = 0;//Minimum value for the progress bar
            this.pbImageDownloadProcess.Maximum = ImagesToDownload;//Maximum value for the progress bar
            this.pbImageDownloadProcess.Value = 0;

            imageDownloaderThread.RunWorkerAsync(worksToDownload);
        }

        /// <summary>
        /// Runs on the worker thread. Cancellation is checked before each work, so a requested stop
        /// lets the current work finish first.
        /// </summary>
        void imageDownloaderThread_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            List<Int64> worksToWorkOn = (List<Int64>)e.Argument;
            db.Works w = new db.Works();
            db.Config c = new db.Config();

            //La condición del for detecta si hay una cancelación pendiente, por lo que no se descargarán más imágenes y finalizará el for
            for (int i = 0; i < worksToWorkOn.Count && !worker.CancellationPending; i++)
            {
                // An exception is logged and counted as a failure, and the loop goes on with the
                // next work. The finally block makes sure every work sends exactly one report,
                // carrying its success flag.
                try
                {
                    w.downloadWork(worksToWorkOn[i], (int)c.ServicePointPort);
                    this.downloadSuccess = true;
                }
                catch (Exception ex)
                {
                    this.downloadSuccess = false;
                    control.CLog.error_log("Download image error: " + ex.Message); 
                }
                finally
                {
                    worker.ReportProgress(i + 1, this.downloadSuccess);
                }
            }
            // Makes e.Cancelled true in the completion handler when Stop was pressed before the
            // loop ended.
            e.Cancel = worker.CancellationPending;
        }

        /// <summary>
        /// Clearing the field makes a later Stop click do nothing. The label is then recomputed, so
        /// it offers the summary only if every pending image arrived.
        /// </summary>
        void imageDownloaderThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            imageDownloaderThread = null;
            btnDownloadImagesStop.Visibility = System.Windows.Visibility.Hidden;
            btnDownloadImagesStop.IsEnabled = false;
            btnDownloadImagesBack.IsEnabled = true;
            System.Windows.MessageBox.Show(e.Cancelled ? "Download stopped" : "Download completed");
            this.setButtonLabelAfterDownload();
        }

        /// <summary>
        /// Each report advances the bar and adds one to either counter. With 10 works and 2
        /// failures the counters end at 8 and 2, and the button still offers "Start download"
        /// because 8 is not 10.
        /// </summary>
        void imageDownloaderThread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.pbImageDownloadProcess.Value = e.ProgressPercentage;
            if ((bool)e.UserState){
                this.ImagesDownloaded++;
            }
            else 
            {
                this.ImagesFailedToDownload++;
            }
        }

        /// <summary>
        /// Asks the running worker to stop; the worker checks the request before starting its next
        /// work.
        /// </summary>
        private void btnDownloadImagesStop_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(this.imageDownloaderThread != null)
            {
                this.imageDownloaderThread.CancelAsync();
            }
        }

        /// <summary>
        /// Opens the configuration window as a modal dialog owned by and centred on this window,
        /// passing the same control center.
        /// </summary>
        private void btnConfig_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            windows.Configuration c = new windows.Configuration(cc);
            c.Owner = this;
            c.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            c.ShowDialog();
        }
    }
}
