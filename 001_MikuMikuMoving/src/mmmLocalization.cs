/*
 * Reapplies localized text and layout values from a ResourceManager to a form's bar items and its
 * whole control tree, so the UI can switch language without rebuilding. For each object, every
 * public property is looked up by reflection under the key "<object Name>.<property name>", and
 * any value found is written back. ChangeCulture walks the controls recursively and sends each one
 * to a type-specific routine for DevExpress ribbons, pages, groups, backstage items, check edits,
 * tool strips and list views. Controls implementing ILocalization refresh themselves instead. Bar
 * manager items are handled first because they are not part of the Controls tree.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using System.Resources;
using System.Reflection;

namespace MikuMikuMoving
{
    class mmmLocalization
    {

        /// <summary>
        /// Bar manager items are not controls, so the control walk below would never reach them,
        /// and they are localized separately first.
        /// </summary>
        public static void ChangeCulture(TopForm form, ResourceManager rm)
        {
            //BarManager
            foreach (var item in form.mainBarManager.Items)
            {
                ChangeControlCulture((BarItem)item, rm);                
            }

            ChangeCulture(form.Controls, rm);
        }

        /// <summary>
        /// Each control goes to the first branch whose type test matches, so branch order decides
        /// which routine handles a control that matches several types.
        /// </summary>
        public static void ChangeCulture(Control.ControlCollection col, ResourceManager rm)
        {
            foreach (Control c in col)
            {
                if (c is RibbonControl)
                {
                    RibbonControl ribbon = c as RibbonControl;

                    for (int i = 0; i < ribbon.Items.Count; i++)
                    {
                        ChangeControlCulture(ribbon.Items[i], rm);

                    }

                    // Toolbar links are resolved to their BarItem because resource keys are built
                    // from the item's Name, not the link's.
                    foreach (var item in ribbon.Toolbar.ItemLinks)
                    {
                        ChangeControlCulture(((BarItemLink)item).Item, rm);
                    }

                    foreach (RibbonPage page in ribbon.Pages)
                    {
                        ChangeControlCulture(page, rm);

                        foreach (var group in page.Groups)
                        {
                            ChangeControlCulture((RibbonPageGroup)group, rm);
                        }
                    }

                    // The backstage view is localized only when the application button's drop-down
                    // is a BackstageViewControl, and layout is suspended so each property change
                    // does not trigger its own relayout.
                    BackstageViewControl bv = ribbon.ApplicationButtonDropDownControl as BackstageViewControl;
                    if (bv != null)
                    { 
                        bv.SuspendLayout();
                        foreach (var bvitem in bv.Items)
                        {
                            ChangeControlCulture((BackstageViewItemBase)bvitem, rm);                          
                        }
                        // Only the children of each hosted control are walked here, not the hosted
                        // control itself.
                        foreach (var bctrl in bv.Controls)
                        {
                            ChangeCulture(((Control)bctrl).Controls, rm);
                        }
                        bv.ResumeLayout();
                    }
                }

                else if (c is CheckEdit)
                {
                    ChangeControlCulture((CheckEdit)c, rm);
                }

                //ToolStrip
                else if (c is ToolStrip)
                {
                    ChangeToolStripCulture((ToolStrip)c, rm);
                }


                //ListView 
                else if (c is ListView)
                {
                    ChangeListViewCulture((ListView)c, rm);
                }




                else if (c is ContextMenuStrip)
                {
                    ChangeContextMenuStripCulture((ContextMenuStrip)c, rm);                    
                }

                //ILocalization
                else if (c is ILocalization)
                {
                    ((ILocalization)c).changeCulture();
                    // Repaints the control after it has updated its own text through
                    // changeCulture.
                    c.Invalidate();
                }

                //通常のコントロール
                else
                {   
                    ChangeControlCulture(c, rm);
                }
                
                // Runs for every control whatever branch handled it, so the children of ribbons,
                // tool strips, list views and other containers are visited too.
                ChangeCulture(c.Controls, rm);
                
            }



        }


        /// <summary>
        /// For example, a control named "button1" with a Text property is looked up under
        /// "button1.Text". Only values whose runtime type is exactly string, Size or Point are
        /// applied, so resource entries of any other type are ignored here.
        /// </summary>
        public static void ChangeControlCulture(Control ctrl, ResourceManager rm)
        {


            foreach (PropertyInfo pi in ctrl.GetType().GetProperties())
            {
                object value = rm.GetObject(ctrl.Name + "." + pi.Name);
                if (value != null)
                {
                    if (value.GetType() == typeof(string) || value.GetType() == typeof(System.Drawing.Size) || value.GetType() == typeof(System.Drawing.Point))
                    {
                        // Skips properties whose declared type is nested inside another type.
                        if (pi.PropertyType.MemberType != MemberTypes.NestedType)
                        {
                            // SetValue throws ArgumentException when the property has no setter or
                            // the value's type does not fit, and swallowing it lets the remaining
                            // properties still be applied.
                            try
                            {
                                pi.SetValue(ctrl, value, null);
                            }
                            catch (ArgumentException)
                            {
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Same key scheme as the Control overload, but only string values are applied to ribbon
        /// pages.
        /// </summary>
        public static void ChangeControlCulture(RibbonPage ctrl, ResourceManager rm)
        {
            foreach (PropertyInfo pi in ctrl.GetType().GetProperties())
            {
                object value = rm.GetObject(ctrl.Name + "." + pi.Name);
                if (value != null)
                {
                    if (value.GetType() == typeof(string) && pi.PropertyType.MemberType != MemberTypes.NestedType)
                    {
                        try
                        {
                            pi.SetValue(ctrl, value, null);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ribbon groups take string values only, such as their captions.
        /// </summary>
        public static void ChangeControlCulture(RibbonPageGroup ctrl, ResourceManager rm)
        {
            foreach (PropertyInfo pi in ctrl.GetType().GetProperties())
            {
                object value = rm.GetObject(ctrl.Name + "." + pi.Name);
                if (value != null)
                {
                    if (value.GetType() == typeof(string) && pi.PropertyType.MemberType != MemberTypes.NestedType)
                    {
                        try
                        {
                            pi.SetValue(ctrl, value, null);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backstage items take string values only, and a failed assignment is skipped like in the
        /// other overloads.
        /// </summary>
        public static void ChangeControlCulture(BackstageViewItemBase ctrl, ResourceManager rm)
        {
            foreach (PropertyInfo pi in ctrl.GetType().GetProperties())
            {
                object value = rm.GetObject(ctrl.Name + "." + pi.Name);
                if (value != null)
                {
                    if (value.GetType() == typeof(string) && pi.PropertyType.MemberType != MemberTypes.NestedType)
                    {
                        try
                        {
                            pi.SetValue(ctrl, value, null);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The caption lives under Properties, which the flat property loop cannot reach, so
        /// "&lt;Name&gt;.Properties.Caption" is read and applied explicitly before the generic
        /// pass.
        /// </summary>
        public static void ChangeControlCulture(CheckEdit ctrl, ResourceManager rm)
        {
            PropertyInfo[] pis = ctrl.GetType().GetProperties();
            object value;

            value = rm.GetObject(ctrl.Name + ".Properties.Caption");
            if (value != null)
            {
                ctrl.Properties.Caption = value as string;
            }

            foreach (PropertyInfo pi in pis)
            {
                value = rm.GetObject(ctrl.Name + "." + pi.Name);  
                if (value != null)
                {
                    if (value.GetType() == typeof(string) || value.GetType() == typeof(System.Drawing.Size) || value.GetType() == typeof(System.Drawing.Point))
                    {
                        if (pi.PropertyType.MemberType != MemberTypes.NestedType)
                        {
                            try
                            {
                                pi.SetValue(ctrl, value, null);
                            }
                            catch (ArgumentException)
                            {
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Bar items accept string values only, so images or other typed resources under the same
        /// key are not applied.
        /// </summary>
        public static void ChangeControlCulture(BarItem ctrl, ResourceManager rm)
        {
            foreach (PropertyInfo pi in ctrl.GetType().GetProperties())
            {
                object value = rm.GetObject(ctrl.Name + "." + pi.Name);
                if (value != null)
                {
                    if (value.GetType() == typeof(string) && pi.PropertyType.MemberType != MemberTypes.NestedType) 
                    {
                        try
                        {
                            pi.SetValue(ctrl, value, null);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Resource keys for list view items are numbered by position: index 0 uses
        /// "&lt;Name&gt;.Items" and index 2 uses "&lt;Name&gt;.Items2". Only the Text of the stored
        /// ListViewItem is copied onto the existing item.
        /// </summary>
        public static void ChangeListViewCulture(ListView lv, ResourceManager rm)
        {
            for (int i = 0; i < lv.Items.Count; i++)
            {
                foreach (PropertyInfo pi in lv.Items[i].GetType().GetProperties())
                {
                    ListViewItem value;
                    //リソースの仕様により、0の場合はItemsだけ
                    if (i == 0)
                    {
                        value = (ListViewItem)rm.GetObject(lv.Name + ".Items");
                    }

                    //1以降はItems1、Items2…
                    else
                    {
                        value = (ListViewItem)rm.GetObject(lv.Name + ".Items" + i.ToString());
                    }

                    if (value != null)
                    {
                        try
                        {
                            lv.Items[i].Text = value.Text;
                        }
                        catch (ArgumentException)
                        {
                        }

                    }
                }
            }



        }

        /// <summary>
        /// Unlike the Control overload, any value type found is assigned, not just strings, sizes
        /// and points. Drop-down menus are localized recursively, and items implementing
        /// ILocalization then refresh themselves after the reflection pass.
        /// </summary>
        public static void ChangeToolStripCulture(ToolStrip ts, ResourceManager rm)
        {
            foreach (ToolStripItem item in ts.Items)
            {
                foreach (PropertyInfo pi in item.GetType().GetProperties())
                {
                    object value = rm.GetObject(item.Name + "." + pi.Name);
                    if (value != null && pi.PropertyType.MemberType != MemberTypes.NestedType)
                    {
                        try
                        {
                            pi.SetValue(item, value, null);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }

                if (item is ToolStripDropDownItem)
                {
                    ChangeToolStripCulture(((ToolStripDropDownItem)item).DropDown, rm);
                } 
                
                if (item is ILocalization)
                {
                    ((ILocalization)item).changeCulture();
                }
            }
        }

        /// <summary>
        /// Applies the same reflection pass as ChangeToolStripCulture, but only to the top-level
        /// items: it does not descend into submenus or call ILocalization.
        /// </summary>
        public static void  ChangeContextMenuStripCulture(ContextMenuStrip ms, ResourceManager rm)
        {
            foreach (ToolStripItem item in ms.Items)
            {
                foreach (PropertyInfo pi in item.GetType().GetProperties())
                {
                    object value = rm.GetObject(item.Name + "." + pi.Name);
                    if (value != null && pi.PropertyType.MemberType != MemberTypes.NestedType)
                    {
                        try
                        {
                            pi.SetValue(item, value, null);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
        }
    
    }
    


}
