/*
 * One chart point with a label, X and Y values and a fill Brush; every property setter raises
 * PropertyChanged with the property's name so bound views can refresh. Bar reads Y for the bar
 * height, Color for the fill, Label for the legend, and X and Y for the tooltip.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace ZenmeVel.graphStructures
{
    public class PointInGraph : INotifyPropertyChanged
    {
        #region Atributes
        private string label;
        private double x;
        private double y;
        private Brush color;

        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The local copy keeps the null check and the call on the same delegate.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region Properties
        public string Label
        {
            get { return label; }
            set
            {
                label = value;
                OnPropertyChanged("Label");
            }
        }
        public double X
        {
            get { return x; }
            set
            {
                x = value;
                OnPropertyChanged("X");
            }
        }
        public double Y
        {
            get { return y; }
            set
            {
                y = value;
                OnPropertyChanged("Y");
            }
        }
        public Brush Color
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged("Color");
            }
        }
        #endregion
        public PointInGraph()
        {
        }
        /// <summary>
        /// Assigns through the properties, so each assignment raises PropertyChanged, although no
        /// handler can be attached yet inside the constructor.
        /// </summary>
        public PointInGraph(string _label, double _x, double _y, Brush _color)
        {
            Label = _label;
            X = _x;
            Y = _y;
            Color = _color;
        }

    }
}
