/*
 * Cycles through a list of works one at a time and shows each through the bound SelectedWork.
 * ImageShown is the index into ImagesToDisplay. The timer tick and the Next and Previous buttons
 * move it with wrap-around, then publish the work at that index. On open, an empty list shows a
 * notice and disables the controls. Otherwise the first work is shown and a DispatcherTimer
 * advances the show every ControlCenter.SLIDESHOW_SECONDS seconds. Manual navigation pauses the
 * timer, and closing the window stops it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using ZenmeVel.control;
using ZenmeVel.db;

namespace ZenmeVel.windows
{
    /// <summary>
    /// Lógica de interacción para SlideShow.xaml
    /// </summary>
    public partial class SlideShow : Window, INotifyPropertyChanged
    {
        // Timer library
        private System.Windows.Threading.DispatcherTimer slideshowTimer;
        private ObservableCollection<Works> imagesToDisplay;
        
        /// <summary>
        /// Index of the work on screen; the wrap logic keeps it between 0 and ImagesToDisplay.Count
        /// - 1.
        /// </summary>
        private int imageShown;

        private Works selectedWork;


        public ObservableCollection<Works> ImagesToDisplay
        {
            get
            {
                return imagesToDisplay;
            }

            set
            {
                imagesToDisplay = value;
                OnPropertyChanged("ImagesToDisplay");
            }
        }

        public int ImageShown
        {
            get
            {
                return imageShown;
            }

            set
            {
                imageShown = value;
            }
        }

        public Works SelectedWork
        {
            get
            {
                return selectedWork;
            }

            set
            {
                selectedWork = value;
                OnPropertyChanged("SelectedWork");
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
        public SlideShow(ObservableCollection<Works> _wklist)
        {
            InitializeComponent();
            this.DataContext = this;
            ImagesToDisplay = _wklist;
            openOperation();
            // Stopping the timer on Closed covers closing from the title bar as well as through
            // btnClose.
            this.Closed += new System.EventHandler(SlideShow_Closed);
        }

        private void SlideShow_Closed(object sender, System.EventArgs e)
        {
            closeOperation();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            closeOperation();
            this.Close();
        }

        private void openOperation()
        {
            ImageShown = 0;
            if (ImagesToDisplay.Count > 0)
            {
                lblNoImagesToShow.Visibility = System.Windows.Visibility.Collapsed;
                imgImageShown.Visibility = System.Windows.Visibility.Visible;
                displayImage(this.ImageShown);
                setImageChanges(ControlCenter.SLIDESHOW_SECONDS);
            }
            else
            {
                lblNoImagesToShow.Visibility = System.Windows.Visibility.Visible;
                imgImageShown.Visibility = System.Windows.Visibility.Collapsed;
                // With nothing to show, no timer is created and the navigation buttons are
                // disabled, so their handlers never index an empty list.
                btnStartStop.IsEnabled = false;
                btnNext.IsEnabled = false;
                btnPrevious.IsEnabled = false;
            }
        }

        /// <summary>
        /// Replaces any existing timer, stopping the old one first so that two timers never both
        /// advance the show. The interval is in whole seconds; for example, 5 gives a TimeSpan of
        /// 0:00:05.
        /// </summary>
        private void setImageChanges(int segundos)
        {
            if (slideshowTimer != null)
            {
                slideshowTimer.Stop();
                slideshowTimer = null;
            }
            slideshowTimer = new System.Windows.Threading.DispatcherTimer();
            slideshowTimer.Tick += new System.EventHandler(slideshowTimer_Tick);
            slideshowTimer.Interval = new System.TimeSpan(0, 0, segundos);
            btnStartStop.Content = "Pause";
            slideshowTimer.Start();
        }

        void slideshowTimer_Tick(object sender, System.EventArgs e)
        {
            // Advances with wrap-around: with 3 images, index 2 moves to (2 + 1) % 3 = 0.
            ImageShown = (ImageShown + 1) % ImagesToDisplay.Count;
            if (ImagesToDisplay.Count == 0)
            {
                slideshowTimer.Stop();
            }
            else
            {
                displayImage(ImageShown);
            }
        }

        private void displayImage(int number)
        {
            // Setting SelectedWork raises PropertyChanged, which is how the bound image changes.
            Works display_work = ImagesToDisplay[number];
            this.SelectedWork = display_work;
        }

        private void closeOperation()
        {
            if (slideshowTimer != null)
            {
                slideshowTimer.Stop();
            }
        }

        /// <summary>
        /// Toggles an existing timer between stopped and started and keeps the button label
        /// matching that state. When no timer exists yet, one is created and started.
        /// </summary>
        private void playPause()
        {
            if (slideshowTimer != null)
            {
                if (slideshowTimer.IsEnabled)
                {
                    slideshowTimer.Stop();
                    btnStartStop.Content = "Play";
                }
                else
                {
                    slideshowTimer.Start();
                    btnStartStop.Content = "Pause";
                }
            }
            else
            {
                setImageChanges(ControlCenter.SLIDESHOW_SECONDS);
            }

        }

        private void btnStartStop_Click(object sender, RoutedEventArgs e)
        {
            playPause();
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // A manual step first pauses automatic advancing through playPause, which also
            // switches the label to Play.
            if ((slideshowTimer != null) && (slideshowTimer.IsEnabled))
            {
                playPause();
            }
            ImageShown -= 1;
            if (ImageShown < 0)
            {
                // Stepping back from 0 wraps to the last image; with 3 images that is index 2.
                ImageShown = ImagesToDisplay.Count - 1;
            }
            displayImage(ImageShown);

        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if ((slideshowTimer != null) && (slideshowTimer.IsEnabled))
            {
                playPause();
            }
            ImageShown = (ImageShown + 1) % ImagesToDisplay.Count;
            displayImage(ImageShown);
        }

    }
}
