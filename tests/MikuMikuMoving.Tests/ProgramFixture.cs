using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MikuMikuMoving.Tests
{
    /// <summary>
    /// Starts the program as Program.Main does (Game creates SystemController and TopForm and runs the frame loop)
    /// on its own UI thread, once for all tests of the collection, and closes it at the end.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        readonly Thread ui;
        readonly ManualResetEventSlim shown = new ManualResetEventSlim();
        Exception startError, uiError;
        internal Game Game;
        internal SystemController Controller => Game.Controller;
        internal TopForm Window => Game.Window;
        public int Frames;

        public ProgramFixture()
        {
            ui = new Thread(() =>
            {
                try
                {
                    // As in Program.Main, an error in a UI event goes to a handler and the loop goes on; the test that
                    // is running when it happens fails with it (see Ui).
                    Application.ThreadException += (s, e) => uiError = e.Exception;
                    // As in Program.Main, the program is disposed on its thread once its loop ends.
                    using (Game = new Game())
                    {
                        Window.Shown += (s, e) => shown.Set();
                        Application.Idle += (s, e) => Frames++;
                        Game.Run();
                    }
                }
                catch (Exception ex) { startError = ex; shown.Set(); }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!shown.Wait(TimeSpan.FromMinutes(2))) throw new TimeoutException("the main window did not open");
            if (startError != null) throw new InvalidOperationException("start failed", startError);
        }

        /// <summary>Reads a field that the tests cannot name (designer controls, private state), declared on o's type or a base type.</summary>
        public static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null) return (T)field.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>Runs a method the tests cannot name (a private handler, a protected On... method), picked by name and argument count.</summary>
        public static object Call(object o, string name, params object[] a) => o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).First(m => m.Name == name && m.GetParameters().Length == a.Length).Invoke(o, a);

        /// <summary>Runs f on the program's UI thread, as a click or key handler would run.</summary>
        public T Ui<T>(Func<T> f)
        {
            if (!Window.InvokeRequired) return f();
            uiError = null;
            IAsyncResult ar = Window.BeginInvoke(f);
            if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(2))) throw new TimeoutException("the UI thread did not answer");
            T result = (T)Window.EndInvoke(ar);
            if (uiError != null) throw new InvalidOperationException("an error was raised on the UI thread", uiError);
            return result;
        }
        public void Ui(Action a) => Ui(() => { a(); return 0; });

        /// <summary>
        /// Runs open on the UI thread as a click would, waits for a visible modal form that matches (by type name, e.g.
        /// "MessageBoxForm" or "RenameNormalDialog"), runs answer on it on the UI thread, and waits until open returns.
        /// </summary>
        public void WithDialog(Action open, string formTypeName, Action<Form> answer)
        {
            var done = new ManualResetEventSlim();
            Exception error = null;
            Window.BeginInvoke(new Action(() => { try { open(); } catch (Exception ex) { error = ex; } finally { done.Set(); } }));
            for (int i = 0; i < 1000 && !done.IsSet; i++)
            {
                Form f = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.GetType().Name == formTypeName));
                if (f != null) { Ui(() => answer(f)); break; }
                Thread.Sleep(20);
            }
            if (!done.Wait(TimeSpan.FromSeconds(60))) throw new TimeoutException(formTypeName + " did not close");
            if (error != null) throw new InvalidOperationException("the action failed", error);
        }

        /// <summary>Answers Mono's file dialog that open shows as a user would: types the path (a bare name is in the folder it opened in) and presses Open/Save.</summary>
        public void FileDialog(Action open, string path) => WithDialog(open, "DialogForm", f =>
        {
            object d = Field<object>(f, "owner");
            Field<ComboBox>(d, "fileNameComboBox").Text = System.IO.Path.Combine(((FileDialog)d).InitialDirectory, path);
            Field<Button>(d, "openSaveButton").PerformClick();
        });

        /// <summary>Opens a model as the Open Model button does once a file is picked: the model information dialog is confirmed with OK.</summary>
        internal ModelObject OpenModel(string path)
        {
            ModelObject model = null;
            WithDialog(() => model = Controller.OpenModelFile(Window, path), "ModelInfoDialog", f => f.DialogResult = DialogResult.OK);
            return model;
        }

        /// <summary>Back to an empty project, as File > New does once the user has confirmed.</summary>
        public void NewProject() => Ui(() => Controller.NewFile(null));

        /// <summary>Lets the frame loop run until n more idle passes have gone by.</summary>
        public void WaitFrames(int n)
        {
            int end = Frames + n;
            for (int i = 0; i < 500 && Frames < end; i++) Thread.Sleep(10);
        }

        public void Dispose()
        {
            if (Game != null && ui.IsAlive)
            {
                // Closing asks whether to save a changed project first, the answer is No, as a user ending a test run;
                // otherwise it asks to confirm the exit, the answer is OK.
                DialogResult answer = Ui(() => Controller.Changed) ? DialogResult.No : DialogResult.OK;
                Exception closing = null;
                try { WithDialog(() => Window.Close(), "MessageBoxForm", f => f.DialogResult = answer); }
                catch (InvalidOperationException ex) { closing = ex; } // the window is gone once the answer closed it

                if (!ui.Join(TimeSpan.FromMinutes(1))) throw new TimeoutException("the program did not end", closing);
            }
        }
    }

    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }
}
