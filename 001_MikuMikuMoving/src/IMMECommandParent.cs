/*
 * A contract for objects that own an effect and run its commands, exposing its index, name, clear
 * colour and depth, render target index, parent surface and the current list of render target
 * texture parameters.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    internal interface IMMECommandParent
    {
        Effect Effect
        {
            get;
        }

        int Index
        {
            get;
        }

        string Name
        {
            get;
        }

        Color4 ClearColor
        {
            get;
            set;
        }

        float ClearDepth
        {
            get;
            set;
        }

        int RenderTargetIndex
        {
            get;
            set;
        }

        MMESurface ParentSurface
        {
            get;
            set;
        }

        /// <summary>
        /// Settable, so a caller can swap the active render targets while commands run.
        /// </summary>
        List<TextureParameter> CurrentRenderTarget
        {
            get;
            set;
        }
    }
}
