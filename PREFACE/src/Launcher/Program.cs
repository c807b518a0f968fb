/*
 * Runs the program as a single instance: a named mutex, requested as owned at start, tells whether
 * another instance already holds it. Only the first instance sets visual styles, prepares folders
 * through AppSetup.Initialize and runs the ClassPp window, while a later one only shows a warning.
 * Any exception along the way ends in a message box.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using preface2008;

namespace Launcher
{
    static class Bootstrapper
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                bool createdNew;
                string mutexName = Localization.Messages.Get(26728);
                var mutex = new Mutex(true, mutexName, out createdNew);

                if (createdNew)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    AppSetup.Initialize();
                    Application.Run(new ClassPp());
                    // Reached only after Application.Run returns, that is once the main window has
                    // closed.
                    mutex.ReleaseMutex();
                }
                else
                {
                    MessageBox.Show(Localization.Messages.Get(26816) + Application.ProductName + Localization.Messages.Get(26852), Localization.Messages.Get(26894), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Localization.Messages.Get(26924) + Environment.NewLine + ex.Message, Localization.Messages.Get(26970), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
