/*
 * Appends timestamped, severity-tagged lines to log\log.txt under the working directory and echoes
 * each message to the console. haveToDebug filters entries by severity. A static lock serializes
 * writers, so lines coming from background workers do not interleave. Any exception raised while
 * writing is swallowed rather than passed to the caller.
 */
using System;
using System.IO;


namespace ZenmeVel.control
{
    public class CLog
    {

        
        public static string ARCHIVO_LOG = "log.txt";
        public static string DIRECTORIO_LOG = "log";
        public static object lock4Clog = new object();
        /// <summary>
        /// When true, only ERROR, DATA_ERROR and INFO entries are written and every other severity
        /// is dropped; when false, all severities are written.
        /// </summary>
        public static bool isProduction = false;

        public static bool haveToDebug(CLog_Severity_Levels severity)
        {
            
            bool have_to_debug = false;

            if ((severity == CLog_Severity_Levels.ERROR) ||
                 (severity == CLog_Severity_Levels.DATA_ERROR) ||
                 (severity == CLog_Severity_Levels.INFO))
            {
                have_to_debug = true;
            }
            else if (!isProduction)
            {
                // No hay que debugar en producción
                have_to_debug = true;
            }
            
            return have_to_debug;
        }

        /// <summary>
        /// Creates the directory on first use and opens the file in append mode for each entry.
        /// Closing the writer inside the lock puts each line on disk before another thread can
        /// write.
        /// </summary>
        public static void Log(CLog_Severity_Levels iSeverity, string message)
        {
            StreamWriter w = null;
            
            try
            {
                if (haveToDebug(iSeverity))
                {
                    lock (lock4Clog)
                    {

                        DateTime ahora = DateTime.Now;

                        if (!Directory.Exists(DIRECTORIO_LOG))
                        {
                            Directory.CreateDirectory(DIRECTORIO_LOG);
                        }
                        w = new System.IO.StreamWriter(DIRECTORIO_LOG + "\\" + ARCHIVO_LOG, true);
                        w.WriteLine(ahora.ToShortDateString() + " " + ahora.ToLongTimeString() + " - " + iSeverity.ToString() + " - " + message);
                        w.Close();

                        Console.WriteLine(message);
                    }
                }
                return;
                   } catch (Exception)
            {
                return;
            }
            finally
            {
                if (w != null)
                {
                    w.Close();
                }
            }
        }
        /// <summary>
        /// error_log and info_log are shorthands whose severities pass the filter even in
        /// production.
        /// </summary>
        public static void error_log(string msg)
        {
            Log(CLog_Severity_Levels.ERROR, msg);
        }
        public static void info_log(string msg)
        {
            Log(CLog_Severity_Levels.INFO, msg);
        }
    }
}
