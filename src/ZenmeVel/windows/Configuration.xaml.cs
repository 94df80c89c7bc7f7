using System.Windows;
using ZenmeVel.control;

namespace ZenmeVel.windows
{
    /// <summary>
    /// Lógica de interacción para Configuration.xaml
    /// </summary>
    public partial class Configuration : Window
    {
        private ControlCenter controlCenter;

        public Configuration(ControlCenter cc)
        {
            InitializeComponent();
            controlCenter = cc;
            // Edits bind straight into the shared configuration object, so cancelling has to
            // replace that object rather than just close the window.
            this.DataContext = cc.systemConfiguration;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Si cambia entre suma y media se recalculan las puntuaciones de las obras
            controlCenter.systemConfiguration.save(true);
            // Closes only after save, so the window stays open if save throws.
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Se descartan los cambios volviendo a leer la configuración guardada
            controlCenter.systemConfiguration = new ControlConfiguration();
            this.Close();
        }

        private void btnCleanAll_Click(object sender, RoutedEventArgs e)
        {
            // Needs explicit confirmation because cleanAll wipes contests, works and votes, not
            // just the settings.
            if (MessageBox.Show("All the contests, works and votes stored in this computer will be deleted. Continue?",
                                "Clean all data", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                controlCenter.cleanAll();
            }
        }
    }
}
