/*
 * Lays out, draws and routes input for a left-to-right graph of effect items taken from a render
 * panel. Initialize rebuilds Items column by column: offscreen draw effects of the non-post
 * EffectObjects, then those objects' whole effects, then a shared original item, then each post
 * effect preceded by its own offscreen effects, and finally a Result item. Each column starts at
 * the widest right edge so far plus a margin, and the panel is resized to fit. Mouse move and down
 * go to items until one returns true, while up and leave reach every item. Item selections are
 * re-raised as the panel's own events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    class ShaderTreePanel : Panel
    {
        /// <summary>
        /// Spacing in pixels. Margin is the outer border and the top of every column. WidthMargin
        /// is the gap after ordinary columns and also the curve offset ShaderTreeItem uses.
        /// WidthMainMargin is the gap after the original, post-effect and Result columns.
        /// HeightMargin is the vertical gap between stacked items.
        /// </summary>
        protected static int Margin = 20;
        protected static int WidthMainMargin = 50;
        public static int WidthMargin = 40;
        protected static int HeightMargin = 20;

        public List<ShaderTreeItem> Items;

        public ShaderTreePanel()
            : base()
        {
            MouseMove += new MouseEventHandler(ModelShaderTreePanel_MouseMove);
            MouseDown += new MouseEventHandler(ModelShaderTreePanel_MouseDown);
            MouseUp += new MouseEventHandler(ModelShaderTreePanel_MouseUp);
            MouseLeave += new EventHandler(ShaderTreePanel_MouseLeave);
            Items = new List<ShaderTreeItem>();

            // Double buffering keeps the Refresh done on every mouse move from flickering.
            this.DoubleBuffered = true;
        }

        public event TextureParameterHandler TextureSelected;
        public event OffscreenParameterHandler OffscreenSelected;
        public event EventHandler RenderModelsSelected;

        public void Initialize(RenderPanel renderpanel)
        {
            List<ModelObject> modellist = renderpanel.modellist;
            List<EffectObject> postEffectList = renderpanel.postEffectList;
            List<EffectObject> shaderEffectList = renderpanel.shaderEffectList;

            // Only the item list is rebuilt; handlers attached to the panel's events stay, and new
            // item objects are created on each call.
            Items.Clear();
            // maxSize tracks the furthest right edge plus its margin and the lowest bottom
            // reached. It starts at the margins.
            SizeF maxSize = new SizeF(Margin, Margin);
            PointF currentPos = new PointF(Margin, Margin);

            ShaderTreeItem item;
            ShaderTreeItem offscreenItem;
            ShaderTreeItem prev = null;
            // One original item is shared: every model effect item gets it as a child, and it
            // heads the chain of post effects.
            OriginalShaderItem orgitem = new OriginalShaderItem(this);
            orgitem.Selected += (o, e) => OnRenderModelsSelected();

            // First column: one item per draw effect of each offscreen target of every
            // EffectObject that is not a post effect. Null effects and those marked OtherEffect
            // are skipped, and the items are stacked top to bottom.
            for (int i = 0; i < modellist.Count; i++)
            {
                if (modellist[i] is EffectObject && !postEffectList.Contains(modellist[i] as EffectObject))
                {
                    for (int j = 0; j < modellist[i].EntireEffect.OffscreenList.Count; j++)
                    {
                        if (modellist[i].EntireEffect.OffscreenList[j].DrawEffectList != null)
                        {
                            for (int k = 0; k < modellist[i].EntireEffect.OffscreenList[j].DrawEffectList.Count; k++)
                            {
                                if (modellist[i].EntireEffect.OffscreenList[j].DrawEffectList[k].Effect != null && !modellist[i].EntireEffect.OffscreenList[j].DrawEffectList[k].OtherEffect)
                                {
                                    string name = System.IO.Path.GetFileNameWithoutExtension(modellist[i].EntireEffect.OffscreenList[j].DrawEffectList[k].Effect.EffectFileName);

                                    item = new EffectShaderItem(this, modellist[i].EntireEffect.OffscreenList[j].DrawEffectList[k].Effect, modellist[i].EntireEffect.OffscreenList[j], name);
                                    item.Position = new PointF(currentPos.X, currentPos.Y);

                                    (item as EffectShaderItem).TextureSelected += (TextureParameter param) => OnTextureSelected(param);
                                    (item as EffectShaderItem).OffscreenSelected += (OffscreenRenderTarget offscreen) => OnOffscreenSelected(offscreen);
                                    AddItem(item);

                                    // Example: an item 30 high at Y 20 puts the next one at Y 70
                                    // when HeightMargin is 20.
                                    currentPos.Y += item.Size.Height + HeightMargin;
                                    maxSize = new SizeF(
                                        Math.Max(maxSize.Width, currentPos.X + item.Size.Width + WidthMargin),
                                        Math.Max(maxSize.Height, currentPos.Y)
                                    );
                                }
                            }
                        }
                    }
                }
            }

            // The next column starts at the widest right edge seen so far, which already includes
            // WidthMargin, and goes back to the top.
            currentPos.X = maxSize.Width;
            currentPos.Y = Margin;

            // Second column: one item per non-post EffectObject showing its whole effect, with no
            // offscreen. Only its TextureSelected event is forwarded.
            for (int i = 0; i < modellist.Count; i++)
            {
                if (modellist[i] is EffectObject && !postEffectList.Contains(modellist[i] as EffectObject))
                {
                    item = new EffectShaderItem(this, modellist[i].EntireEffect, null, modellist[i].DisplayName);
                    item.Position = new PointF(currentPos.X, currentPos.Y);
                    (item as EffectShaderItem).TextureSelected += (TextureParameter param) => OnTextureSelected(param);

                    AddItem(item);

                    for (int j = 0; j < modellist[i].EntireEffect.OffscreenList.Count; j++)
                    {
                        if (modellist[i].EntireEffect.OffscreenList[j].DrawEffectList != null)
                        {
                            for (int k = 0; k < modellist[i].EntireEffect.OffscreenList[j].DrawEffectList.Count; k++)
                            {
                                // For each draw effect of this model's offscreen targets, every
                                // existing item whose Offscreen is that target gains the model
                                // item as a child. This draws a connector from the offscreen item
                                // to the model item.
                                foreach (ShaderTreeItem it in Items)
                                {
                                    if (it is EffectShaderItem &&
                                        (it as EffectShaderItem).Offscreen == modellist[i].EntireEffect.OffscreenList[j])
                                    {
                                        it.AddChild(item);
                                    }
                                }
                            }
                        }
                    }

                    // Each model effect item leads into the shared original item.
                    item.AddChild(orgitem);

                    currentPos.Y += item.Size.Height + HeightMargin;
                    maxSize = new SizeF(
                        Math.Max(maxSize.Width, currentPos.X + item.Size.Width + WidthMargin),
                        Math.Max(maxSize.Height, currentPos.Y)
                    );
                }
            }

            currentPos.X = maxSize.Width;
            currentPos.Y = Margin;

            // The original item takes its own column, at the top, to the right of the model
            // effects.
            orgitem.Position = currentPos;
            AddItem(orgitem);
            prev = orgitem;

            // Y moves below the original item, so post-effect offscreen items stack under it in
            // the same column.
            currentPos.Y = Margin + orgitem.Size.Height + HeightMargin;
            maxSize = new SizeF(
                Math.Max(maxSize.Width, currentPos.X + orgitem.Size.Width + WidthMainMargin),
                Math.Max(maxSize.Height, currentPos.Y)
            );

            // For each post effect, its drawable offscreen effects are stacked in the current
            // column, and each becomes a parent of the post-effect item. The post effect then
            // takes a new column at the top and is chained after the previous main item.
            for (int i = 0; i < postEffectList.Count; i++)
            {
                item = new EffectShaderItem(this, postEffectList[i].EntireEffect, null, postEffectList[i].DisplayName);

                for (int j = 0; j < postEffectList[i].EntireEffect.OffscreenList.Count; j++)
                {
                    if (postEffectList[i].EntireEffect.OffscreenList[j].DrawEffectList != null)
                    {
                        for (int k = 0; k < postEffectList[i].EntireEffect.OffscreenList[j].DrawEffectList.Count; k++)
                        {
                            if (postEffectList[i].EntireEffect.OffscreenList[j].DrawEffectList[k].Effect != null && !postEffectList[i].EntireEffect.OffscreenList[j].DrawEffectList[k].OtherEffect)
                            {
                                string name = System.IO.Path.GetFileNameWithoutExtension(postEffectList[i].EntireEffect.OffscreenList[j].DrawEffectList[k].Effect.EffectFileName);

                                offscreenItem = new EffectShaderItem(this, postEffectList[i].EntireEffect.OffscreenList[j].DrawEffectList[k].Effect, postEffectList[i].EntireEffect.OffscreenList[j], name);
                                offscreenItem.Position = new PointF(currentPos.X, currentPos.Y);

                                (offscreenItem as EffectShaderItem).TextureSelected += (TextureParameter param) => OnTextureSelected(param);
                                (offscreenItem as EffectShaderItem).OffscreenSelected += (OffscreenRenderTarget offscreen) => OnOffscreenSelected(offscreen);
                                AddItem(offscreenItem);
                                offscreenItem.AddChild(item);

                                currentPos.Y += offscreenItem.Size.Height + HeightMargin;
                                maxSize = new SizeF(
                                    Math.Max(maxSize.Width, currentPos.X + offscreenItem.Size.Width + WidthMargin),
                                    Math.Max(maxSize.Height, currentPos.Y)
                                );
                            }
                        }
                    }
                }

                // The post-effect item starts a fresh column right of everything placed so far.
                currentPos.X = maxSize.Width;
                currentPos.Y = Margin;

                item.Position = currentPos;
                (item as EffectShaderItem).TextureSelected += (TextureParameter param) => OnTextureSelected(param);
                AddItem(item);
                if (prev != null)
                {
                    prev.AddChild(item);
                }
                prev = item;

                currentPos.Y += item.Size.Height + HeightMargin;
                // Width is assigned, not taken as a maximum, but it still grows, because
                // currentPos.X equals the old width. For example, 300 + 120 + 50 gives 470.
                maxSize = new SizeF(
                    currentPos.X + item.Size.Width + WidthMainMargin,
                    Math.Max(maxSize.Height, currentPos.Y)
                );
            }

            // The Result item has no effect and no offscreen. It sits at the top of the last
            // column and is chained after the last post effect, or after the original item when
            // there are no post effects.
            item = new EffectShaderItem(this, null, null, "Result");
            item.Position = new PointF(maxSize.Width, Margin);
            (item as EffectShaderItem).TextureSelected += (TextureParameter param) => OnTextureSelected(param);
            AddItem(item);
            if (prev != null)
            {
                prev.AddChild(item);
            }
            prev = item;

            // The final width adds the Result item and WidthMainMargin. The height is at least the
            // Result item's height plus the top margin.
            maxSize = new SizeF(
                maxSize.Width + item.Size.Width + WidthMainMargin,
                Math.Max(maxSize.Height, item.Size.Height + Margin)
            );
            // Float extents are truncated to whole pixels for the panel size.
            Size = new System.Drawing.Size((int)maxSize.Width, (int)maxSize.Height);
        }

        /// <summary>
        /// Only appends to Items; it sets no position or parent and does not repaint.
        /// </summary>
        public void AddItem(ShaderTreeItem item)
        {
            Items.Add(item);
        }

        /// <summary>
        /// Items are drawn in list order, so later items and their connectors paint over earlier
        /// ones.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (ShaderTreeItem item in Items)
            {
                item.Draw(e.Graphics);
            }
        }

        protected void OnTextureSelected(TextureParameter param)
        {
            // The selection is raised only when a handler is attached; with none, it is dropped.
            if (TextureSelected != null)
            {
                TextureSelected(param);
            }
        }

        protected void OnOffscreenSelected(OffscreenRenderTarget offscreen)
        {
            if (OffscreenSelected != null)
            {
                OffscreenSelected(offscreen);
            }
        }

        protected void OnRenderModelsSelected()
        {
            if (RenderModelsSelected != null)
            {
                RenderModelsSelected(this, new EventArgs());
            }
        }

        private void ModelShaderTreePanel_MouseMove(object sender, MouseEventArgs e)
        {
            // The move is offered to items in list order until one returns true. The panel
            // repaints after every move, whether or not an item handled it.
            foreach (ShaderTreeItem item in Items)
            {
                if (item.MouseMove(e))
                {
                    break;
                }
            }
            Refresh();
        }

        private void ModelShaderTreePanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse down stops at the first item that handles it and does not repaint.
            foreach (ShaderTreeItem item in Items)
            {
                if (item.MouseDown(e))
                {
                    return;
                }
            }
        }

        private void ModelShaderTreePanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Mouse up and mouse leave reach every item, with no early stop.
            foreach (ShaderTreeItem item in Items)
            {
                item.MouseUp(e);
            }
        }

        private void ShaderTreePanel_MouseLeave(object sender, EventArgs e)
        {
            foreach (ShaderTreeItem item in Items)
            {
                item.Left(e);
            }
        }
    }
}
