using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace PREFACE.Tests
{
    /// <summary>
    /// Test helper. The tests copy the built installation (build/) to a temporary folder with this
    /// assembly beside PREFACE.exe, then start this assembly there as the program (own HOME, MONO_IOMAP=all):
    /// it runs PREFACE's own entry point (Launcher.Bootstrapper.Main) and, from a timer on the UI thread,
    /// plays a scenario on the main window (ClassPp's handlers), answers its dialogs and prints what it saw.
    /// </summary>
    public class Install
    {
        public static readonly string BuildDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../build"));
        public readonly string Dir, Home, Work, Opened;

        public Install()
        {
            string sRoot = Path.Combine(Path.GetTempPath(), "preface-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Dir = Path.Combine(sRoot, "install");
            Home = Path.Combine(sRoot, "home");
            Work = Path.Combine(Home, ".config/Contoso/PREFACE");
            Copy(BuildDir, Dir);
            string sSelf = typeof(Install).Assembly.Location;
            File.Copy(sSelf, Path.Combine(Dir, Path.GetFileName(sSelf)));
            File.Copy(Path.Combine(Dir, "PREFACE.exe.config"), Path.Combine(Dir, Path.GetFileName(sSelf) + ".config"));
            Directory.CreateDirectory(Home);
            // a stand-in xdg-open, first on the program's PATH, records each file handed to it
            Opened = Path.Combine(sRoot, "opened.txt");
            Directory.CreateDirectory(Path.Combine(sRoot, "bin"));
            File.WriteAllText(Path.Combine(sRoot, "bin/xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + Opened + "\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(sRoot, "bin/xdg-open") + "\"").WaitForExit();
        }

        /// <summary>The files handed to xdg-open since the last call.</summary>
        public string[] OpenedFiles()
        {
            string[] tFiles = File.Exists(Opened) ? File.ReadAllLines(Opened) : new string[0];
            File.Delete(Opened);
            return tFiles;
        }

        private static void Copy(string sFrom, string sTo)
        {
            Directory.CreateDirectory(sTo);
            foreach (string sFile in Directory.GetFiles(sFrom))
                File.Copy(sFile, Path.Combine(sTo, Path.GetFileName(sFile)));
            foreach (string sSub in Directory.GetDirectories(sFrom))
                Copy(sSub, Path.Combine(sTo, Path.GetFileName(sSub)));
        }

        /// <summary>Starts the program with a scenario (a static method "Class.Method" taking string[]); returns the lines it printed.</summary>
        public List<string> Run(string sScenario, params string[] args)
        {
            var oInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, Path.GetFileName(typeof(Install).Assembly.Location)) + "\" " + sScenario + " " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.GetEncoding(1252),
                WorkingDirectory = Dir,
            };
            oInfo.EnvironmentVariables["HOME"] = Home;
            oInfo.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Home, ".config");
            oInfo.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Home, ".local/share");
            oInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            oInfo.EnvironmentVariables["LANG"] = "fr_FR";
            oInfo.EnvironmentVariables["PATH"] = Path.GetDirectoryName(Opened) + "/bin:" + Environment.GetEnvironmentVariable("PATH");
            var oProc = Process.Start(oInfo);
            var oErr = oProc.StandardError.ReadToEndAsync();
            string sOut = oProc.StandardOutput.ReadToEnd();
            if (!oProc.WaitForExit(180000))
                oProc.Kill();
            var lstLines = sOut.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            if (!lstLines.Contains("END"))
                throw new Exception("Scenario " + sScenario + " did not end:\n" + sOut + "\n" + oErr.Result);
            return lstLines;
        }

        /// <summary>The messages shown to the user, as "title|text".</summary>
        public static List<string> Dialogs(List<string> lstLines)
        {
            return lstLines.Where(l => l.StartsWith("DIALOG|")).Select(l => l.Substring(7)).ToList();
        }
    }

    /// <summary>Runs inside the started program (see Install).</summary>
    public static class Robot
    {
        public static Form Window;
        /// <summary>Answers to the next dialogs: a dialog is handed to the first answer that takes it.</summary>
        public static readonly List<Func<Form, bool>> Answers = new List<Func<Form, bool>>();
        private static readonly Queue<Action> Steps = new Queue<Action>();
        private static bool bInStep, bEnded;
        private static readonly HashSet<Form> Seen = new HashSet<Form>();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        [STAThread]
        public static int Main(string[] args)
        {
            var oTimer = new Timer { Interval = 200 };
            oTimer.Tick += (s, e) => Tick();
            oTimer.Start();
            // args[0] names the scenario, a static method "Class.Method" of this assembly that queues the steps
            int iPoint = args[0].LastIndexOf('.');
            typeof(Robot).Assembly.GetType(args[0].Substring(0, iPoint)).GetMethod(args[0].Substring(iPoint + 1))
                .Invoke(null, new object[] { args.Skip(1).ToArray() });
            try
            {
                typeof(preface2008.ClassPp).Assembly.EntryPoint.Invoke(null, null);
            }
            catch (Exception ex)
            {
                Print("EXCEPTION|" + ex);
            }
            Print("END");
            return 0;
        }

        public static void Print(string sLine)
        {
            Console.WriteLine(sLine.Replace("\r", "").Replace("\n", "\\n"));
            Console.Out.Flush();
        }

        public static void Step(Action oAction)
        {
            Steps.Enqueue(oAction);
        }

        /// <summary>Calls a handler of the main window (e.g. "btLanc_Click").</summary>
        public static void Click(string sHandler)
        {
            Window.GetType().GetMethod(sHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Window, new object[] { Window, EventArgs.Empty });
        }

        public static T Field<T>(object oObj, string sName)
        {
            return (T)oObj.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(oObj);
        }

        public static void Answer(Func<Form, bool> oAnswer)
        {
            Answers.Add(oAnswer);
        }

        /// <summary>An answer that clicks the named button of the next dialog whose title contains sTitle.</summary>
        public static Func<Form, bool> Press(string sTitle, string sButton)
        {
            return f => f.Text.Contains(sTitle) && PressButton(f, sButton);
        }

        public static bool PressButton(Control oParent, string sButton)
        {
            Button oButton = All(oParent).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == sButton);
            if (oButton == null)
                return false;
            oButton.PerformClick();
            return true;
        }

        public static IEnumerable<Control> All(Control oParent)
        {
            foreach (Control oChild in oParent.Controls)
            {
                yield return oChild;
                foreach (Control oSub in All(oChild))
                    yield return oSub;
            }
        }

        private static void Tick()
        {
            if (Clock.Elapsed.TotalSeconds > 150)
            {
                Print("TIMEOUT");
                Environment.Exit(2);
            }
            bool bClosed = false;
            // a hidden dialog may be shown again (the program's OpenFileDialog): it is answered each time
            Seen.RemoveWhere(f => !f.Visible);
            foreach (Form oForm in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (oForm is preface2008.ClassPp)
                {
                    Window = oForm;
                    continue;
                }
                if (!oForm.Visible || Seen.Contains(oForm))
                    continue;
                Seen.Add(oForm);
                string sText = oForm.GetType().Name == "MessageBoxForm" ? Field<string>(oForm, "msgbox_text")
                    : string.Join(" / ", All(oForm).Where(c => !(c is Button) && !string.IsNullOrEmpty(c.Text)).Select(c => c.Text));
                Print("DIALOG|" + oForm.Text + "|" + sText);
                Func<Form, bool> oAnswer = Answers.FirstOrDefault(a => a(oForm));
                if (oAnswer != null)
                    Answers.Remove(oAnswer);
                else if (!(oForm.GetType().Name == "MessageBoxForm" && PressButton(oForm, Field<Button[]>(oForm, "buttons")[0].Text)))
                    oForm.Close();
                bClosed = true;
            }
            // a dialog answered in this tick is still in its modal loop: the next step waits for the next tick
            if (bClosed || Window == null || !Window.Visible || bInStep || bEnded || Application.OpenForms.Count > 1)
                return;
            bInStep = true;
            // the step runs after this tick: Mono does not tick a timer again while its tick runs,
            // so the dialogs that a step opens are answered from the ticks of their own modal loop
            Window.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    if (Steps.Count > 0)
                        Steps.Dequeue()();
                    else
                    {
                        bEnded = true;
                        Print("TITLE|" + Window.Text);
                        Print("STATUS|" + Field<StatusBarPanel>(Window, "sbEtap").Text);
                        Window.Close();
                    }
                }
                catch (Exception ex)
                {
                    Print("EXCEPTION|" + (ex.InnerException ?? ex));
                }
                finally
                {
                    bInStep = false;
                }
            });
        }
    }
}
