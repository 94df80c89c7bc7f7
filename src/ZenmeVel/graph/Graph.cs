/*
 * Base for charts: holds the Panel a chart draws into and raises PropertyChanged whenever that
 * panel is replaced, which Bar uses to pick up the panel's size.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace ZenmeVel.graph
{
    public class Graph : INotifyPropertyChanged
    {
        #region Atributes
        private Panel basePanel;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local first, so a handler removed between the null check and the
        /// call cannot cause a null invocation.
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
        public Panel BasePanel
        {
            get { return basePanel; }
            set
            {
                basePanel = value;
                OnPropertyChanged("BasePanel");
            }
        }
        #endregion

    }
}
