/*
 * Synchronizes one section with the server after a login step. The window starts in the login
 * state, and a login that returns a session other than the empty string switches it to the panel
 * offering two separate flows. The votes flow runs on background workers in a fixed order. First
 * it marks local votes as not synchronized and cleans the section's votes on the server. Then it
 * counts the blocks and sends the cutting score, each vote block and finally the selected works,
 * reporting block progress to pbSync. The prizes flow is handed to a Synchronizer, whose events
 * update the progress bar and report the outcome.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ZenmeVel.comm.structures;
using ZenmeVel.control;
using ZenmeVel.db;
using ZenmeVel.Exceptions;

namespace ZenmeVel.windows
{
    /// <summary>
    /// Lógica de interacción para Synchronize.xaml
    /// </summary>
    public partial class Synchronize : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Selects which panel is shown: the login canvas or the canvas offering the sync actions.
        /// </summary>
        enum WND_STATE { login = 0, howToSync = 1 };
        private WND_STATE estado;
        private ControlCenter controlCenter;
        /// <summary>
        /// Worker of the running votes synchronization, or null when none is tracked; it is cleared
        /// on completion and on close.
        /// </summary>
        private BackgroundWorker synchronizerThread;
        private Sections sectionToSync;

        public Sections SectionToSync
        {
            get
            {
                return sectionToSync;
            }

            set
            {
                sectionToSync = value;
                OnPropertyChanged("SectionToSync");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public Synchronize(ControlCenter _cc, Sections _sect)
        {
            InitializeComponent();
            this.DataContext = this;
            // Prefills the last user name and focuses the empty password box, so usually only the
            // password has to be typed.
            ZenmeVel.db.Config conf = new db.Config();
            this.txtUser.Text = conf.LastUserLogin;
            this.txtPassword.Password = "";
            this.txtPassword.Focus();
            controlCenter = _cc;
            SectionToSync = _sect;

            this.estado = WND_STATE.login;
            this.manageDisplayInfoDeppendingOnState();
        }

        private void btnSynchro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button stays disabled during the login call so it can't be pressed twice,
                // and finally re-enables it on every path. An empty session string keeps the login
                // state. An exception is shown in a message box.
                this.btnSynchro.IsEnabled = false;
                string session = controlCenter.login(this.txtUser.Text, this.txtPassword.Password);
                if (session != "")
                {
                    this.estado = WND_STATE.howToSync;
                    this.manageDisplayInfoDeppendingOnState();
                }
                else
                {
                    this.estado = WND_STATE.login;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error: " + ex.Message);
                this.estado = WND_STATE.login;
            }
            finally
            {
                this.btnSynchro.IsEnabled = true;
            }
        }

        private void manageDisplayInfoDeppendingOnState()
        {
            // Both canvases are hidden first, so only the panel matching the state is visible
            // afterwards; Hidden keeps their layout space.
            switch (this.estado)
            {
                case WND_STATE.login:
                    hideCanvas();
                    this.cnvLogin.Visibility = System.Windows.Visibility.Visible;
                    break;
                case WND_STATE.howToSync:
                    hideCanvas();
                    this.cnvHowToSync.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        private void hideCanvas()
        {
            this.cnvLogin.Visibility = Visibility.Hidden;
            this.cnvHowToSync.Visibility = Visibility.Hidden;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (synchronizerThread != null)
            {
                // Only requests cancellation; the reference is then dropped so the window no
                // longer tracks that worker.
                synchronizerThread.CancelAsync();
                synchronizerThread = null;
            }

            this.Close();
        }

        private void btnSyncVotes_Click(object sender, RoutedEventArgs e)
        {
            disableButtons();
            // Cleaning must finish before sending starts, because every vote is re-marked for
            // sending; the send is chained from the cleaner's completion handler.
            CleanInServerForCompleteSynchronization();

        }

        private void CleanInServerForCompleteSynchronization()
        {
            BackgroundWorker cleaner = new BackgroundWorker();
            cleaner.RunWorkerCompleted += cleaner_RunWorkerCompleted;
            cleaner.DoWork += cleaner_DoWork;
            this.lblStatus.Visibility = Visibility.Visible;
            this.lblStatus.Content = "Cleaning previous votes in server...";

            cleaner.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a background thread. It marks every local vote of the section as not
        /// synchronized, then removes the section's votes on the server. An exception here reaches
        /// the completion handler as e.Error.
        /// </summary>
        void cleaner_DoWork(object sender, DoWorkEventArgs e)
        {
            MarkAllSectionAsNonSynchronized();
            controlCenter.cleanSectionVotesInServer(SectionToSync.SectionId);
        }

        void cleaner_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.lblStatus.Visibility = Visibility.Hidden;
            this.lblStatus.Content = "";

            // Sending starts only if cleaning raised no error; otherwise the message is left in
            // lblStatus.
            if (e.Error == null)
            {
                this.StartSynchronization();
            }else
            {
                this.lblStatus.Content = "An error has ocurred. " + e.Error.Message;
                this.lblStatus.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void StartSynchronization()
        {
            synchronizerThread = new BackgroundWorker();
            int numBlocks = 0;
            Synchronizer sync = new Synchronizer();

            synchronizerThread.DoWork += new DoWorkEventHandler(synchronizer_DoWork);
            synchronizerThread.ProgressChanged += new ProgressChangedEventHandler(synchronizer_ProgressChanged);
            synchronizerThread.RunWorkerCompleted += synchronizer_RunWorkerCompleted;
            synchronizerThread.WorkerReportsProgress = true;
            synchronizerThread.WorkerSupportsCancellation = true;

            // The block count is computed on the UI thread before the worker starts. It is passed
            // as the worker's argument and is also the bar's maximum. With 3 blocks the bar starts
            // at 0 and receives the values 0, 1 and 2.
            numBlocks = sync.countSynchronizationBlocks(this.SectionToSync.SectionId);

            this.lblStatus.Content = "Synchronizing...";
            this.lblStatus.Visibility = Visibility.Visible;
            this.pbSync.Maximum = numBlocks;
            this.pbSync.Value = 0;
            this.pbSync.Visibility = Visibility.Visible;

            synchronizerThread.RunWorkerAsync(numBlocks);
        }

        private void synchronizer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork ends. An error is shown both in a message box and in lblStatus,
            // and a cancelled run shows no message. In every case the bar is hidden, the worker is
            // cleared and the buttons are re-enabled.
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error synchronizing votes.\nError:" + e.Error.Message);
                this.lblStatus.Content = "Error synchronizing votes. Error: " + e.Error.Message;
                this.lblStatus.Visibility = Visibility.Visible;
            }
            else if (!e.Cancelled)
            {
                this.lblStatus.Content = "Synchronizing complete";
                this.lblStatus.Visibility = Visibility.Visible;
            }

            this.pbSync.Visibility = Visibility.Hidden;
            this.synchronizerThread = null;
            this.enableButtons();
        }

        private void synchronizer_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.pbSync.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Sends the cutting score first, then vote blocks 0 to numBlocks - 1 in order, then the
        /// selected works. A null reply or a status other than STATUS_OK throws
        /// ExceptionErrorSendingVotes. That stops the remaining sends and surfaces as e.Error in
        /// synchronizer_RunWorkerCompleted.
        /// </summary>
        private void synchronizer_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;
            int sentBlocks = (int)e.Argument;

            ResponseSendBulkVotes srsv = null;
            this.SectionToSync.synchronizeCuttingScore(this.controlCenter.Session, this.controlCenter.getServicePoint(), this.controlCenter.getServicePointPort());
            Synchronizer sync = new Synchronizer();
            
            for (int i = 0; i < sentBlocks; i++)
            {

                srsv = sync.synchronizeBulkVotesInSection(this.controlCenter, this.sectionToSync.SectionId, i);
                if (srsv != null)
                {
                    if (srsv.status != ResponseStatus.STATUS_OK)
                    {
                        throw new ExceptionErrorSendingVotes(srsv.errorMessage);
                    }
                    else
                    {
                        // Reports the index of the block just sent; synchronizer_ProgressChanged
                        // copies it into pbSync.Value.
                        bw.ReportProgress(i);
                    }
                }
                else
                {
                    throw new ExceptionErrorSendingVotes("No return received when sending selected works");
                }
            }
            ResponseSendBulkSelectedWorks rsbs;
            // Selected works go out in one bulk call, only after all vote blocks have succeeded.
            rsbs = sync.synchronizeBulkSelectedWorksInSection(this.controlCenter, this.sectionToSync.SectionId);
            if (rsbs != null)
            {
                if (rsbs.status != ResponseStatus.STATUS_OK)
                {
                    throw new ExceptionErrorSendingVotes(rsbs.errorMessage);
                }
            }
            else
            {
                throw new ExceptionErrorSendingVotes("No return received when sending selected works");
            }
        }

        private void MarkAllSectionAsNonSynchronized()
        {
            db.Votes my_vote = new db.Votes();
            my_vote.markAllVotesAsNotSynchronized(this.SectionToSync.SectionId);
        }

        /// <summary>
        /// The three action buttons are disabled together so that no second flow can start while
        /// one runs.
        /// </summary>
        private void disableButtons()
        {
            this.btnSynchro.IsEnabled = false;
            this.btnSyncVotes.IsEnabled = false;
            this.btnSyncPrizes.IsEnabled = false;
        }

        private void enableButtons()
        {
            this.btnSynchro.IsEnabled = true;
            this.btnSyncVotes.IsEnabled = true;
            this.btnSyncPrizes.IsEnabled = true;
        }

        private void btnSyncPrizes_Click(object sender, RoutedEventArgs e)
        {
            Synchronizer sync = new Synchronizer();
            sync.SynchronizationFinished += syncher_SynchronizationFinished;
            sync.SynchronizationProgressChanged += syncher_SynchronizationProgressChanged;
            sync.SynchronizationProcessInformationAvailable += syncher_SynchronizationProcessInformationAvailable;
            this.pbSync.Visibility = System.Windows.Visibility.Visible;
            this.disableButtons();
            // The Synchronizer does the work and reports back only through the three events
            // subscribed above.
            sync.synchronizePrizesInSection(this.controlCenter, this.SectionToSync.SectionId);
        }

        private void syncher_SynchronizationProcessInformationAvailable(Synchronizer sender, SynchronizerProcessInformation e)
        {
            if ((e != null) && (pbSync != null))
            {
                this.pbSync.Minimum = 0;
                // The range covers the prizes plus the steps counted before them; for example, 4
                // prizes and 2 previous steps give a maximum of 6.
                this.pbSync.Maximum = e.howManyPrizes + e.previousSteps;
                this.pbSync.Value = 0;
            }
        }

        void syncher_SynchronizationProgressChanged(Synchronizer sender, ProgressChangedEventArgs e)
        {
            this.pbSync.Value = e.ProgressPercentage;
        }

        void syncher_SynchronizationFinished(Synchronizer sender, RunWorkerCompletedEventArgs e)
        {
            // The buttons come back first, then one message reports error, cancellation or
            // success, and the bar is reset and hidden.
            this.enableButtons();
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show("Error synchronizing, please check your connnection and try it again. If the problem persists, please contact ZenmeVel.\n" + e.Error.Message);
            }
            else if (e.Cancelled)
            {
                System.Windows.MessageBox.Show("Synchronization cancelled by user.");
            }
            else
            {
                System.Windows.MessageBox.Show("Synchronization complete, the prizes and votes you assigned are available in the web.");

            }
            this.pbSync.Value = 0;
            this.pbSync.Visibility = Visibility.Hidden;
        }
    }
}
