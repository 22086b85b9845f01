/*
 * A panel that stands for one bone and toggles its selection on each mouse press. Selected
 * switches the background between the colour given at construction and light pink, repainting only
 * on a real change. Every press raises ChangeSelectStatus with the panel as the event's control.
 * Text reports the Japanese or English display name according to SystemController.Language.
 */
namespace MikuMikuMoving
{
using System.Drawing;
using System.Windows.Forms;
using MikuMikuMoving.Properties;

    class BoneTitle : Panel
    {
        /// <summary>
        /// Backing field of Selected; writing it directly skips the colour swap and the repaint.
        /// </summary>
        public bool selected;

        private Brush textBrush;
        private Pen textPen;
        private Color normalColor;
        private static readonly Brush normalTextBrush = Brushes.Black;
        private static readonly Brush selectedTextBrush = Brushes.Black;
        private static readonly Color selectedColor = Color.LightPink;
        private static readonly Pen normalPen = new Pen(Color.WhiteSmoke, 1f);
        private static readonly Pen selectedPen = new Pen(Color.LightCoral, 1.6f);

        public int BoneIndex { get; protected set; }
        public string DisplayName { get; protected set; }
        public string DisplayEnglishName { get; protected set; }

        public event ControlEventHandler ChangeSelectStatus;

        public BoneTitle(int boneindex, string name, string engname, Color backcolor)
        {
            BoneIndex = boneindex;
            DisplayName = name;
            DisplayEnglishName = engname;
            DoubleBuffered = true;
            Font = new Font(Resources.FontFamilyName, 9);
            AutoSize = false;
            normalColor = backcolor;
            this.BackColor = backcolor;
            Margin = new Padding(0);
            Padding = new Padding(0);
            selected = false;
            textBrush = normalTextBrush;
            textPen = normalPen;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// The base handler runs first, then the selection flips and the event fires, so listeners
        /// see the new value; setting Selected inside a listener raises no further event.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Selected = !Selected;
            OnChangeSelectStatus();
        }

        protected virtual void OnChangeSelectStatus()
        {
            if (ChangeSelectStatus != null)
            {
                ChangeSelectStatus(this, new ControlEventArgs(this));
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Setting the current value returns at once, with no colour change or Refresh.
                if (selected != value)
                {
                    selected = value;
                    if (selected)
                    {
                        textBrush = selectedTextBrush;
                        textPen = selectedPen;
                        BackColor = selectedColor;
                    }
                    else
                    {
                        textBrush = normalTextBrush;
                        textPen = normalPen;
                        BackColor = normalColor;
                    }
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The result depends only on the language setting; a value assigned goes to base.Text but
        /// is never returned here.
        /// </summary>
        public override string Text
        {
            get
            {
                if (SystemController.Language == Language.ja)
                {
                    return DisplayName;
                }
                else
                {
                    return DisplayEnglishName;
                }
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
