/*
 * Draws a bar chart of a Serie into the WPF Panel held in BasePanel. Paint clears that panel,
 * reads its actual size, fixes the vertical scale through applyAutomaticScale, and then builds one
 * horizontal StackPanel with a vertical column per point, each a Rectangle above a Label legend.
 * The class listens to its own PropertyChanged, so assigning BasePanel (inherited from Graph)
 * copies the panel's size into Width and Height at once. Every property setter except AutoScale
 * raises PropertyChanged.
 */
using ZenmeVel.graphStructures;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenmeVel.graph
{
    public class Bar : Graph
    {
        #region Atributes
        /// <summary>
        /// Share of the height given to the bar area; the remaining fifth is left for the legend
        /// row below the bars.
        /// </summary>
        private const double PROPORCION_BARRAS = 0.8;
        private Brush legendColor;
        private bool autoScale = true;
        /// <summary>
        /// Value drawn at full bar height; -1 means not yet set, and applyAutomaticScale replaces
        /// any value of zero or below with 1 before drawing.
        /// </summary>
        private double topScale = -1;
        private string hintPrefix;
        private string hintPostfix;
        private double height;
        private double width;
        /// <summary>
        /// Space added on each side of every rectangle inside its column.
        /// </summary>
        private int marginBetweenBars;
        private Serie serie;
        #endregion

        #region Properties
        public Brush LegendColor
        {
            get { return legendColor; }
            set
            {
                legendColor = value;
                OnPropertyChanged("LegendColor");
            }
        }

        public bool AutoScale
        {
            get { return autoScale; }
            set
            {
                autoScale = value;
            }
        }

        public double TopScale
        {
            get { return topScale; }
            set
            {
                topScale = value;
                OnPropertyChanged("TopScale");
            }
        }

        public String HintPrefix
        {
            get { return hintPrefix; }
            set
            {
                hintPrefix = value;
                OnPropertyChanged("HintPrefix");
            }
        }

        public String HintPostfix
        {
            get { return hintPostfix; }
            set
            {
                hintPostfix = value;
                OnPropertyChanged("HintPostfix");
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                height = value;
                OnPropertyChanged("Height");
            }
        }
        public double Width
        {
            get { return width; }
            set
            {
                width = value;
                OnPropertyChanged("Width");
            }
        }

        public int MarginBetweenBars
        {

            get { return marginBetweenBars; }
            set
            {
                marginBetweenBars = value;
                OnPropertyChanged("MarginBetweenBars");
            }
        }

        public Serie Serie
        {
            get { return serie; }
            set
            {
                serie = value;
                OnPropertyChanged("Serie");
            }
        }
        #endregion


        /// <summary>
        /// LegendColor is set before the handler is subscribed, so this first notification does not
        /// reach Bar_PropertyChanged.
        /// </summary>
        public Bar()
        {
            LegendColor = Brushes.Black;
            PropertyChanged += Bar_PropertyChanged;
        }

        /// <summary>
        /// Only a BasePanel change triggers a resize; other notifications, including the Width and
        /// Height ones that setSizes raises, are ignored, so no loop arises.
        /// </summary>
        void Bar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BasePanel")
            {
                setSizes();
            }
        }

        /// <summary>
        /// Uses ActualWidth and ActualHeight, which WPF leaves at 0 until the panel has been laid
        /// out, so sizes read too early are zero.
        /// </summary>
        private void setSizes()
        {
            Width = BasePanel.ActualWidth;
            Height = BasePanel.ActualHeight;
        }

        /// <summary>
        /// Redraws from scratch on each call; calling it again after Serie or the panel size
        /// changes replaces the previous chart.
        /// </summary>
        public void Paint()
        {
            StackPanel barRow;
            StackPanel barColumn;
            Rectangle bar;
            Label value;
            Label legend;
            double titleHeight;
            double barHeight;

            // Without a target panel or data there is nothing to draw, so the method returns and
            // leaves the panel untouched.
            if (BasePanel == null)
            {
                return;
            }
            if (Serie == null)
            {
                return;
            }

            BasePanel.Children.Clear();
            setSizes();
            // Columns split the width evenly, e.g. Width 400 and 4 points give 100 each; with an
            // empty Serie the division gives infinity, but the loop below never runs, so only an
            // empty row is added.
            double barWidth = (Width / Serie.Count());
            // Despite its name this holds the height of the bar area: Height 250 gives 200, which
            // leaves 50 for the legends.
            titleHeight = Height * PROPORCION_BARRAS;
            barRow = new StackPanel();
            barRow.Orientation = Orientation.Horizontal;
            barRow.Height = Height;
            // Must run before the loop, because each bar height is divided by TopScale.
            applyAutomaticScale();
            for (int i = 0; i < serie.Count(); i++)
            {
                barHeight = 0;
                barColumn = new StackPanel();
                barColumn.Height = Height;
                barColumn.Width = barWidth;
                barColumn.Orientation = Orientation.Vertical;
                barColumn.HorizontalAlignment = HorizontalAlignment.Center;
                bar = new Rectangle();
                bar.Fill = serie[i].Color;
                bar.Width = (int)barWidth;
                // Scales Y against TopScale: with TopScale 50 and Y 25 in a bar area 200 high, the
                // bar is 100 high.
                barHeight = (titleHeight * (serie[i].Y / TopScale));
                // A positive value too small to show, such as 0.4, is raised to 1 so it stays
                // visible; zero or negative values draw no bar.
                bar.Height = (int)(barHeight > 0 ? Math.Max(barHeight, 1) : 0);
                // The top margin is the unused part of the bar area, which pushes each rectangle
                // down so all bars share one baseline; in the example above it is 200 - 100 = 100.
                bar.Margin = new Thickness(MarginBetweenBars, (titleHeight - bar.Height), MarginBetweenBars, 0);
                value = new Label();
                value.Content = string.Format("{0} {1}: {2} {3}", HintPrefix, Serie[i].X, Serie[i].Y, HintPostfix);
                // The same Label instance serves as the tooltip of both the bar and its legend.
                bar.ToolTip = value;
                legend = new Label();
                legend.Content = serie[i].Label;
                // Legend width and font size both have a floor of 5: a column 100 wide gives font
                // size 25, and one 12 wide gives 5.
                legend.Width = Math.Max(barWidth, 5);
                legend.Height = 30;
                legend.Padding = new Thickness(0);
                legend.HorizontalContentAlignment = HorizontalAlignment.Center;
                legend.Foreground = LegendColor;
                legend.ToolTip = value;
                legend.FontSize = Math.Max(barWidth / 4, 5);
                Console.WriteLine(string.Format("Tamaño de la fuente de la grafica: {0} Ancho barra: {1}", legend.FontSize, barWidth));
                barColumn.Children.Add(bar);
                barColumn.Children.Add(legend);
                barRow.Children.Add(barColumn);
            }
            BasePanel.Children.Add(barRow);
        }

        /// <summary>
        /// With AutoScale on, TopScale becomes the largest Y in the Serie, e.g. 3, 8 and 5 give 8;
        /// each intermediate assignment raises a TopScale notification.
        /// </summary>
        private void applyAutomaticScale()
        {
            if (AutoScale)
            {
                TopScale = 0;
                foreach (PointInGraph bar in Serie)
                {
                    TopScale = (TopScale > bar.Y) ? TopScale : bar.Y;

                }
            }
            // Keeps the division in Paint positive: an all-nonpositive series, or a manual scale
            // left at its default of -1, falls back to 1.
            if (TopScale <= 0)
            {
                TopScale = 1;
            }
        }
    }
}
