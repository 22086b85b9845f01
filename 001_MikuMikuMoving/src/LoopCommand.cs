/*
 * Implements counted loops in command scripts. LoopByCountCommand reads the count from an effect
 * parameter and counts it down on later runs. LoopEndCommand links back to its loop start and
 * exposes that start's script position and remaining count. LoopGetIndexCommand writes the
 * zero-based iteration number into another parameter. All three share state through the loop-start
 * object, so that object must exist before its end and index commands; GetCommands ensures this
 * with a stack.
 */
using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /* Loop命令用 */
    /// <summary>
    /// Command which control looping, this command is firstly executed 
    /// </summary>
    class LoopByCountCommand : MMECommand
    {
        /// <summary>
        /// Position in the command list, taken from the list's count when this command was added.
        /// </summary>
        internal int Index;
        public LoopEndCommand LoopEndCommand;
        public MMEParameter LoopCountParam;
        /// <summary>
        /// Count read at the start of a loop; it stays fixed while LoopCount decreases.
        /// </summary>
        public int InitialLoopCount
        {
            get;
            private set;
        }
        public int LoopCount
        {
            get;
            private set;
        }
        public LoopByCountCommand(Device device, MMEParameter loopcountparam, int index)
            : base(device)
        {
            Index = index;
            LoopCountParam = loopcountparam;
            // -1 forces the first run to read the count from the effect.
            LoopCount = -1;
        }

        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            return Run(technique, currentSurface);
        }
        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            return Run(technique, currentSurface);
        }

        private MMESurface Run(IMMECommandParent technique, MMESurface currentSurface)
        {
            // Reaching zero, or starting at -1, re-reads the count, so the loop can begin again.
            // With a count of 3, successive runs give 3, 2, 1, 0, then 3 again.
            if (LoopCount <= 0)
            {
                if (LoopCountParam.Desc.Type == ParameterType.Float)
                {
                    // The cast truncates toward zero, so a float count of 2.7 becomes 2.
                    InitialLoopCount = (int)technique.Effect.GetValue<float>(LoopCountParam.Handle);
                }
                else
                {
                    InitialLoopCount = technique.Effect.GetValue<int>(LoopCountParam.Handle);
                }

                LoopCount = InitialLoopCount;
            }
            else
            {
                LoopCount--;
            }

            return currentSurface;
        }
    }

    /// <summary>
    /// The command which corresponds to the Loopbycount command
    /// </summary>
    class LoopEndCommand : MMECommand
    {
        internal int Index;
        LoopByCountCommand LoopCommand;
        public LoopEndCommand(Device device, LoopByCountCommand loopCommand, int index)
            : base(device)
        {
            Index = index;
            LoopCommand = loopCommand;
            // Registers itself on the loop start so each of the pair can reach the other.
            LoopCommand.LoopEndCommand = this;
        }

        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            return currentSurface;
        }
        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            return currentSurface;
        }

        public int LoopParentIndex
        {
            get
            {
                // Script position of the matching loop start.
                return LoopCommand.Index;
            }
        }

        public int LoopCount
        {
            get
            {
                // Remaining count of the matching loop start, read live on each access.
                return LoopCommand.LoopCount;
            }
        }
    }

    /// <summary>
    /// The command that write the current count of a loop proceeding to a parameter.
    /// </summary>
    class LoopGetIndexCommand : MMECommand
    {
        private MMEParameter LoopCountParam;
        private LoopByCountCommand LoopCommand;
        public LoopGetIndexCommand(Device device, MMEParameter param, LoopByCountCommand loopcommand)
            : base(device)
        {
            LoopCountParam = param;
            LoopCommand = loopcommand;
        }
        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // Counts up from zero: with an initial count of 3, LoopCount values 3, 2 and 1 give 0,
            // 1 and 2. CommitChanges pushes the value during an active pass; the offscreen path
            // sets it without committing.
            technique.Effect.SetValue<int>(LoopCountParam.Handle, LoopCommand.InitialLoopCount - LoopCommand.LoopCount);
            technique.Effect.CommitChanges();
            return currentSurface;
        }
        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            technique.Effect.SetValue<int>(LoopCountParam.Handle, LoopCommand.InitialLoopCount - LoopCommand.LoopCount);
            return currentSurface;
        }
    }
}
