/*
 * Shows a splash image as a per-pixel-alpha layered window on a background STA thread that runs
 * its own message loop. ShowSplash hooks Application.Idle and starts that thread. StartThread
 * creates the form and draws the first text, and Application_Idle later closes it, clears the
 * static state and raises CloseSplashForm. SetMessage marshals new text to the splash thread,
 * where SetText draws labels onto a copy of the logo and pushes it through UpdateLayeredWindow.
 * The static fields are shared between threads; SetMessage and Application_Idle lock syncObject
 * around them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Reflection;

namespace MikuMikuMoving
{
    /// <summary>
    /// Splash window that runs its own message loop on a separate STA thread. It closes itself the
    /// first time the thread that called ShowSplash goes idle once CloseSplashForm is hooked.
    /// </summary>
    public class SplashForm : Form
    {
        /// <summary>
        /// Set on the splash thread in StartThread, so it can still be null just after ShowSplash
        /// returns; SetMessage drops messages until then.
        /// </summary>
        static SplashForm _form = null;
        /// <summary>
        /// Non-null from ShowSplash until Application_Idle clears it. Together with _form, it
        /// blocks a second splash.
        /// </summary>
        static Thread _thread = null;
        /// <summary>
        /// Serializes SetMessage against Application_Idle so text is not pushed to a form being
        /// closed.
        /// </summary>
        static readonly object syncObject = new object();
        private Bitmap backimage;
        private System.Drawing.Font font;
        private System.Drawing.Font boldfont;
        private System.Drawing.Brush shadowbrush;
        /// <summary>
        /// Signature used to Invoke SetText on the splash thread.
        /// </summary>
        private delegate void SetMessageInvoke(string message);

        public SplashForm()
        {
            // Kept unchanged; SetText draws on a fresh copy each time so old messages do not pile
            // up.
            this.backimage = MikuMikuMoving.Properties.Resources.MikuMikuMoving_LOGO;
            this.InitializeComponent();
            // Fonts and shadow brush used by SetText for the labels and the message.
            this.boldfont = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Bold);
            this.font = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);
            this.shadowbrush = new System.Drawing.SolidBrush(Color.FromArgb(104, 147, 147));
        }

        #region statics

        public static void ShowSplash()
        {
            if (_form != null || _thread != null)
            {
                return;
            }
            // Idle is hooked before the thread starts, so closing can be triggered as soon as the
            // calling thread's loop goes idle.
            Application.Idle += new EventHandler(Application_Idle);
            _thread = new Thread(new ThreadStart(StartThread));
            _thread.Name = "SplashForm";
            // A background thread does not keep the process alive if the splash is never closed.
            _thread.IsBackground = true;
            // Windows Forms needs a single-threaded apartment on the thread that owns the form.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }

        public static event EventHandler CloseSplashForm;

        #endregion

        #region Publics

        #region Win32APIs

        /// <summary>
        /// Pack = 1 keeps the four bytes in the order and size the native blend structure expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        /// <summary>
        /// AC_SRC_ALPHA tells UpdateLayeredWindow the bitmap carries per-pixel alpha; ULW_ALPHA
        /// makes it use the blend function.
        /// </summary>
        public const byte AC_SRC_OVER = 0;
        public const byte AC_SRC_ALPHA = 1;
        public const int ULW_ALPHA = 2;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int DeleteObject(IntPtr hobject);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int DeleteDC(IntPtr hdc);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, [In] ref Point pptDst,
            [In] ref Size psize, IntPtr hdcSrc, [In] ref Point pptSrc, int crKey, [In] ref BLENDFUNCTION pblend,
            int dwFlags);

        #endregion
        /// <summary>
        /// ビットマップの画像からフォーム形状を設定する
        /// </summary>
        /// <param name="srcBitmap">ビットマップイメージ</param>
        public void SetLayeredWindow(Bitmap srcBitmap)
        {
            // PNG画像を転送
            IntPtr hScreenDC = IntPtr.Zero;
            IntPtr hMemDC = IntPtr.Zero;
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr hOldBitmap = IntPtr.Zero;
            try
            {
                // Screen DC as the destination reference, plus a compatible memory DC to hold the
                // source bitmap.
                hScreenDC = GetDC(IntPtr.Zero);
                hMemDC = CreateCompatibleDC(hScreenDC);
                // GetHbitmap makes a GDI bitmap copy with a fully transparent background color; it
                // is deleted in the finally block.
                hBitmap = srcBitmap.GetHbitmap(Color.FromArgb(0));
                // The old selection is kept so it can be restored before the bitmap is deleted.
                hOldBitmap = SelectObject(hMemDC, hBitmap);

                // 重ね方法の設定
                BLENDFUNCTION blend = new BLENDFUNCTION();
                blend.BlendOp = AC_SRC_OVER;
                blend.BlendFlags = 0;
                // 255 is full constant opacity, so only each pixel's own alpha decides
                // transparency.
                blend.SourceConstantAlpha = (byte)255;
                blend.AlphaFormat = AC_SRC_ALPHA;

                // The window takes the bitmap's size and is centered on the primary screen.
                // Example: 1920-pixel width and a 256-pixel bitmap give x = 832.
                this.Size = new Size(srcBitmap.Width, srcBitmap.Height);
                Point pointSource = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
                Size size = new Size(this.Width, this.Height);
                Point pointZero = new Point(0, 0);

                // 透過情報付きのビットマップに情報を書き込む
                UpdateLayeredWindow(this.Handle, hScreenDC, ref pointSource, ref size, hMemDC, ref pointZero, 0, ref blend, ULW_ALPHA);
            }
            finally
            {
                // Each handle is released only if it was obtained, so a failure partway still
                // cleans up. The bitmap is unselected before deletion, and the memory DC is
                // deleted last.
                if (hScreenDC != IntPtr.Zero)
                    ReleaseDC(IntPtr.Zero, hScreenDC);
                if (hBitmap != IntPtr.Zero)
                {
                    SelectObject(hMemDC, hOldBitmap);
                    DeleteObject(hBitmap);
                }
                if (hMemDC != IntPtr.Zero)
                    DeleteDC(hMemDC);
            }
        }
        #endregion

        #region "属性"
        protected override CreateParams CreateParams
        {
            get
            {
                // Read when the window handle is created. The extra extended-style bit must be
                // present then for UpdateLayeredWindow to work on this form.
                CreateParams cp = base.CreateParams;
                cp.ExStyle = cp.ExStyle | 0x80000;
                if (this.FormBorderStyle != System.Windows.Forms.FormBorderStyle.None)
                {
                    cp.Style = cp.Style & ~0x800000;
                    cp.Style = cp.Style & ~0x400000;
                    cp.Style = cp.Style & ~0x40000;
                }
                return cp;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Runs on the splash thread. Application.Run blocks here until the form is closed.
        /// </summary>
        static void StartThread()
        {
            _form = new SplashForm();
            SetText("Processing...");
            Application.Run(_form);
        }

        /// <summary>
        /// Invoke blocks the caller until SetText finishes on the splash thread. With no form yet,
        /// the message is lost.
        /// </summary>
        public static void SetMessage(string message)
        {
            lock (syncObject)
            {
                object[] args = new object[1];
                args[0] = message;
                if (_form != null)
                {
                    if (_form.InvokeRequired)
                    {
                        _form.Invoke(new SetMessageInvoke(SetText), args);
                    }
                    else
                    {
                        SetText(message);
                    }
                }
            }
        }

        /// <summary>
        /// Must run on the splash thread. Each label is drawn twice, a shadow 2 px down-right and
        /// then white text. The message x is (Width − 62)/2 − 10, which is 87 for a 256-pixel-wide
        /// image.
        /// </summary>
        private static void SetText(string message)
        {
            Bitmap mgmg = new Bitmap(_form.backimage);
            Graphics gp = Graphics.FromImage(mgmg);
            gp.DrawString("x64", _form.boldfont, _form.shadowbrush, new Point(74, 153));
            gp.DrawString("x64", _form.boldfont, Brushes.White, new Point(72, 151));

            gp.DrawString("version " + Assembly.GetExecutingAssembly().GetName().Version.ToString(), _form.boldfont, _form.shadowbrush, new Point(102, 104));
            gp.DrawString("version " + Assembly.GetExecutingAssembly().GetName().Version.ToString(),  _form.boldfont, Brushes.White, new Point(100, 102));

            gp.DrawString(message, _form.font, Brushes.Black, new Point((mgmg.Width - 62) / 2 - 10, 168));
            
            _form.SetLayeredWindow(mgmg);
            // The Graphics and bitmap copy can go once SetLayeredWindow has made and released its
            // own GDI bitmap.
            gp.Dispose();
            mgmg.Dispose();
        }

        static void Application_Idle(object sender, EventArgs e)
        {
            // Mono raises Application.Idle for every thread's loop; only the caller's thread counts.
            // A modal dialog shown before CloseSplashForm is hooked (a model named on the command
            // line) must not close the splash, or the listener would miss the event.
            if (Thread.CurrentThread == _thread || CloseSplashForm == null) return;
            // Shares the lock with SetMessage, so no message is drawn between disposing the image
            // and closing.
            lock (syncObject)
            {
                try
                {
                    if (_form != null && !_form.IsDisposed)
                    {
                        // The base image is disposed here, so SetText must not run again after
                        // this.
                        _form.backimage.Dispose();
                        if (_form.InvokeRequired)
                        {
                            // Close is marshalled to the splash thread, which ends Application.Run
                            // in StartThread.
                            _form.Invoke(new MethodInvoker(_form.Close));
                        }
                        else
                        {
                            _form.Close();
                        }
                    }
                    // Statics are cleared and Idle unhooked, so closing happens once and
                    // ShowSplash could start a new splash. Listeners are notified last.
                    _form = null;
                    _thread = null;
                    Application.Idle -= new EventHandler(Application_Idle);
                    OnCloseSplashForm();
                }
                catch (Exception)
                {
                    //スレッドをまたいだエラーの場合、ここでキャッチされる。
                }
            }
        }

        private static void OnCloseSplashForm()
        {
            if (CloseSplashForm != null)
            {
                // Raised with a null sender and an empty EventArgs.
                CloseSplashForm(null, new EventArgs());
            }
        }

        /// <summary>
        /// Null before the splash thread creates the form and after Application_Idle closes it.
        /// </summary>
        public static SplashForm Form
        {
            get
            {
                return _form;
            }
        }

        #endregion

        #region "デストラクタ"
        /// <summary>
        /// 使用中のすべてのリソースを解放します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container here; the rest goes through the Form base
            // class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region フォーム デザイナで生成されたコード
        /// <summary>
        /// Designer component container; it stays null unless the designer adds components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(256, 256);
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
