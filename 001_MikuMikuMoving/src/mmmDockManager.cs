/*
 * Plugs custom classes into the DevExpress docking chain to control hover captions. mmmDockManager
 * creates an mmmDockLayoutManager as its layout manager, which in turn creates an
 * mmmCaptionMouseHoverHelper. The helper blocks the hover caption for panels whose text starts
 * with "Vente" and allows it for all others.
 */
using System;
using DevExpress.XtraBars.Docking;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking.Helpers;
using System.ComponentModel;

namespace MikuMikuMoving
{
    class mmmDockManager : DevExpress.XtraBars.Docking.DockManager
    {
        /// <summary>
        /// All three constructors only pass their arguments to the matching DockManager
        /// constructor.
        /// </summary>
        public mmmDockManager() : base()
        {

        }

        public mmmDockManager(ContainerControl form) : base(form)
        {

        }

        public mmmDockManager(IContainer container) : base(container)
        {

        }

        /// <summary>
        /// This factory override is how the custom layout manager, and through it the custom hover
        /// helper, get into use.
        /// </summary>
        protected override DockLayoutManager CreateLayoutManager()
        {
            return new mmmDockLayoutManager(this);
        }
    }

    public class mmmDockLayoutManager : DockLayoutManager
    {
        public mmmDockLayoutManager(DockManager manager) : base(manager)
        {

        }

        /// <summary>
        /// Supplies the helper that decides whether a panel's caption appears on mouse hover.
        /// </summary>
        protected override CaptionMouseHoverHelper CreateCaptionMouseHoverHelper()
        {
            return new mmmCaptionMouseHoverHelper(this);
        }
    }

    public class mmmCaptionMouseHoverHelper : CaptionMouseHoverHelper
    {
        public mmmCaptionMouseHoverHelper(DockLayoutManager manager) : base(manager)
        {

        }

        public override bool CanShowCaption(DockPanel panel)
        {
            // The base method still runs, but its answer is discarded. The result depends only on
            // the panel text.
            base.CanShowCaption(panel);
            // The test is a culture-sensitive, case-sensitive prefix match, so "vente" in lower
            // case is not caught.
            if (panel.Text.StartsWith("Vente"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
