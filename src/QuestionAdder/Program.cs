/*
 * Starts the Windows Forms application and opens the main form, handing it the first command-line
 * argument when one is given.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuestionAdder
{
    public enum FileType { SRS, XML }
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] arg)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // With no argument the form is built without one; otherwise only the first argument is
            // passed and any others are ignored.
            if (arg.Count() == 0)
            {
                Application.Run(new Form1());
            }
            else
            {
                Application.Run(new Form1(arg[0]));
            }
        }
    }
}
