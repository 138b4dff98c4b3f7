/*
 * Starts the application by pointing an XML file storage at a "DB" folder next to the executable,
 * creating the folder if it is absent, and installing that storage as the engine behind
 * DataAccess.StaticEngineAccess. It then routes UI-thread and non-UI-thread exceptions to handlers
 * that save a LogEntry. Finally it gives the NPCOverview window a new RuntimeData, passes that
 * same instance to FrameworkFunctionDefintions.Inizialize, and shows the window modally.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DataAccess.Engine;
using GothicQuestVerwaltung.Helper;
using GothicQuestVerwaltung.Model;
using GothicQuestVerwaltung.UI;

namespace GothicQuestVerwaltung
{
    static class Program
    {
        ///<summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        ///</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            XmlFileStorage xmlFileStorage = new XmlFileStorage();
            string entryAssemblyPath = Assembly.GetEntryAssembly().Location;
            string directoryPath = Path.Combine(Path.GetDirectoryName(entryAssemblyPath), "DB");

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            xmlFileStorage.DirectoryPath = directoryPath;

            DataAccess.StaticEngineAccess.Get().Engine = xmlFileStorage;

            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // CatchException sends UI-thread exceptions to the ThreadException handler above
            // instead of the default error dialog. Windows Forms only accepts this call before the
            // first window is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;


            var overview = new NPCOverview
            {
                RuntimeData = new RuntimeData()
            };            
            // The window and the framework definitions share one RuntimeData instance, so data
            // loaded by either one is visible to the other.
            FrameworkFunctionDefintions.Inizialize(overview.RuntimeData);

            overview.ShowDialog();
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            new LogEntry("Fehler im UI Thread "+e.Exception.Message).Save();
        }        
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception. In that case the cast yields null, the
            // message becomes empty, and the entry is still saved.
            new LogEntry("Fehler in einem Non-UI Thread "+(e.ExceptionObject as Exception)?.Message).Save();
        }
    }
}
