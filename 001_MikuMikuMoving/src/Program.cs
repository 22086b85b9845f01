using System;
using System.Windows.Forms;
using System.Threading;
using DevExpress.Skins;
using DevExpress.UserSkins;

namespace MikuMikuMoving
{
	static class Program
	{
		static Game game;

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Handlers are attached before any window is created so errors during startup are
			// caught.
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			Thread.GetDomain().UnhandledException += new UnhandledExceptionEventHandler(Program_UnhandledException);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// UIスキンの適用
			SkinManager.EnableFormSkins();
			// Registers the assembly holding the custom skins so they can be chosen by name.
			SkinManager.Default.RegisterAssembly(typeof(MikuMikuSkin).Assembly);

			// game is stored in a static field so the exception handlers can find its window;
			// Dispose runs after Run returns.
			using (game = new Game())
			{
				game.Run();
			}
		}

		// If an exception happens in the message loop of the Windows Forms UI thread,
		// handle it here.

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// Errors thrown before the window exists are not shown.
			if (game != null && game.Window != null)
			{
				if (cylelorError.ShowErrorMessage(game.Window, e.Exception) == DialogResult.Abort)
				{
					// Closing the main form ends the run loop when the user chooses Abort.
					System.Windows.Forms.Form form = game.Window as System.Windows.Forms.Form;
					form.Close();
				}
			}
		}

		// If an exception happens in a game loop, handle it here.

		private static void Program_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (game != null && game.Window != null)
			{
				// ExceptionObject may not be an Exception, and in that case nothing is shown.
				System.Exception exception = e.ExceptionObject as Exception;
				if (exception != null)
				{
					if (cylelorError.ShowErrorMessage(game.Window, exception) == DialogResult.Abort)
					{
						System.Windows.Forms.Form form = game.Window as System.Windows.Forms.Form;
						form.Close();
					}
				}
			}
		}
	}
}
