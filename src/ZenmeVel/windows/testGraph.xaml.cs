/*
 * A test window that builds a sample bar series and draws it into a panel. The redraw button
 * refills DistributionOfVotes with ten points and then paints a Bar onto panelFondoGrafica.
 * Resizing the panel repaints with whatever series is current. The window is its own DataContext
 * and raises PropertyChanged when the series is replaced.
 */
#pragma warning disable 1591

namespace ZenmeVel.windows {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.ComponentModel;
    using ZenmeVel.graphStructures;
    using ZenmeVel.graph;

    /// <summary>
    /// Lógica de interacción para testGraph.xaml
    /// </summary>
    public partial class testGraph : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {

            // The handler is copied to a local first, so a subscriber that unsubscribes between
            // the null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        Serie distributionOfVotes;
        public Serie DistributionOfVotes
        {
            get { return distributionOfVotes; }
            set
            {
                distributionOfVotes = value;
                OnPropertyChanged("DistributionOfVotes");
            }
        }

        void fillStructureDistributionofVotes()
        {
            DistributionOfVotes = new Serie();
            for (int i = 0; i < 10; i++)
            {
                PointInGraphBar p = new PointInGraphBar();
                p.Label = "V" + i;
                p.X = i;
                // Heights run 0, 10, … 90 for bars V0 to V9.
                p.Y = i * 10;
                // For example, i=3 gives alpha 30, red 210, green 170 and blue 0, while i=0 has
                // alpha 0 and is fully transparent.
                p.Color = new SolidColorBrush(Color.FromArgb((byte)(i * 10), (byte)(i * 70), (byte)(200 - i * 10), 0));
                DistributionOfVotes.Add(p);
            }
        }


        public testGraph()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties.
            DataContext = this;
        }

        void redraw()
        {
            Bar b = new Bar();
            b.BasePanel = panelFondoGrafica;
            b.Serie = DistributionOfVotes;
            b.MarginBetweenBars = 2;
            b.Paint();
        }

        private void btnRedraw_Click(object sender, RoutedEventArgs e)
        {
            fillStructureDistributionofVotes();

            redraw();
        }

        private void panelFondoGrafica_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The series stays null until the button has been clicked once.
            redraw();
        }
    }
}
#pragma warning restore 1591
