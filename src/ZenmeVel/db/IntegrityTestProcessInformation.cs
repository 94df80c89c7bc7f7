using System.ComponentModel;

namespace ZenmeVel.db
{
    /// <summary>
    /// Información del progreso de la comprobación de integridad de las imágenes de una sección
    /// </summary>
    public class IntegrityTestProcessInformation
    {
        public int totalWorksToTest;
        public BackgroundWorker backgroundWorker;
        /// <summary>
        /// Zero-based index of the last work checked. At the end it equals totalWorksToTest - 1.
        /// </summary>
        public int testedWork;
    }
}
