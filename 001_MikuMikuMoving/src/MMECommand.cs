using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// This class is the parent of all the commands.
    /// </summary>
    abstract class MMECommand
    {
        /// <summary>
        /// The name of the command.
        /// </summary>
        public string Name { get; set; }

        protected Device Device;
        public MMECommand(Device device)
        {
            Device = device;
        }

        /// <summary>
        /// Executed the command in a pass 
        /// </summary>
        /// <param name="passtype">Pass type which is described by the mid field of the N script annotation</param>
        /// <param name="model">Target model for the execution (in the situation where this commad is a part of a technique for a object).</param>
        /// <param name="mesh">Target mesh for the execution (in the situation where this commad is a part of a technique for a object).</param>
        /// <param name="attid">The ID for mesh attribute (in the situation where this commad is a part of a technique for a object). </param>
        /// <param name="mat">Target material for the execution (in the situation where this commad is a part of a technique for a object). </param>
        /// <param name="currentSurface">Current rendered surface </param>
        /// <returns>Current rendered surface</returns>
        public abstract MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface);

        /// <summary>
        /// This method will be executed at the and of execution of the command. For a example, it is used to reset every change caused by the SetViewport command. 
        /// </summary>
        public virtual void End(IMMECommandParent technique)
        {
        }

        /// <summary>
        /// Executed the command in a pass for FX object (Non-MMD object)
        /// </summary>
        /// <param name="effect">Target effect for the execution</param>
        /// <param name="technique">Technique or pass that executes the command</param>
        /// <param name="renderdata">Target renderdata for the execution (in the situation where this commad is a part of a technique for a object). </param>
        /// <param name="modellist">List of the target model for the execution (in the situation where this commad is a part of a technique for a FX object). </param>
        /// <param name="currentSurface">Current rendered surface</param>
        /// <returns>Current rendered surface</returns>
        public abstract MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface);

        /// <summary>
        /// Get commands from array of MikuMikuEffect Reserved Words
        /// </summary>
        /// <param name="device">Device object</param>
        /// <param name="scripts">MikuMikuEffect Reserved Words</param>
        /// <param name="paramDic">Dictionary of the parameters in a effect loaded for proceed commands</param>
        /// <param name="passDic">Dictionary of the passes in a effect loaded for proceed commands</param>
        /// <param name="screenRect">Screen rect to be used for a Drawbuffer command</param>
        public static List<MMECommand> GetCommands(Device device, string[] scripts, Dictionary<string, MMEParameter> paramDic, Dictionary<string, MMEPass> passDic, ScreenRectangle screenRect)
        {
            List<MMECommand> newList = new List<MMECommand>();
            Stack<LoopByCountCommand> stack = new Stack<LoopByCountCommand>();

            for (int i = 0; i < scripts.Length; i++)
            {
                // Lines without '=' or starting with it are skipped; only the first '=' splits the
                // name from the value.
                int iDex = scripts[i].IndexOf('=');
                if (iDex > 0)
                {
                    string declare = scripts[i].Substring(0, iDex).Trim();
                    // Command names are matched without regard to case, but parameter and pass
                    // names are matched with case.
                    string predeclare = declare.ToLower();

                    string param = scripts[i].Substring(iDex + 1, scripts[i].Length - iDex - 1).Trim();
                    MMECommand command = null;

                    switch (predeclare)
                    {
                        case "rendercolortarget":
                        case "rendercolortarget0":
                            // An empty value adds a command that restores the default target. The
                            // lookup below then fails, so only one command is added.
                            if (param == "")
                            {
                                command = new RenderTargetCommand(device, null, 0);
                                command.Name = declare;
                                newList.Add(command);
                            }

                            // Names that are unknown, that are not textures or that have the wrong
                            // texture type are dropped without any error.
                            if (!paramDic.ContainsKey(param) || !(paramDic[param] is TextureParameter) || ((paramDic[param] as TextureParameter).TextureType != MME_TextureType.RenderColorTarget))
                            {
                                break;
                            }
                            command = new RenderTargetCommand(device, paramDic[param] as TextureParameter, 0);
                            command.Name = declare;
                            newList.Add(command);
                            break;

                        case "rendercolortarget1":
                            if (param == "")
                            {
                                command = new RenderTargetCommand(device, null, 1);
                                command.Name = declare;
                                newList.Add(command);
                            }

                            if (!paramDic.ContainsKey(param) || !(paramDic[param] is TextureParameter) || ((paramDic[param] as TextureParameter).TextureType != MME_TextureType.RenderColorTarget))
                            {
                                break;
                            }
                            command = new RenderTargetCommand(device, paramDic[param] as TextureParameter, 1);
                            command.Name = declare;
                            newList.Add(command);
                            break;

                        case "rendercolortarget2":
                            if (param == "")
                            {
                                command = new RenderTargetCommand(device, null, 2);
                                command.Name = declare;
                                newList.Add(command);
                            }

                            if (!paramDic.ContainsKey(param) || !(paramDic[param] is TextureParameter) || ((paramDic[param] as TextureParameter).TextureType != MME_TextureType.RenderColorTarget))
                            {
                                break;
                            }
                            command = new RenderTargetCommand(device, paramDic[param] as TextureParameter, 2);
                            command.Name = declare;
                            newList.Add(command);
                            break;

                        case "rendercolortarget3":
                            if (param == "")
                            {
                                command = new RenderTargetCommand(device, null, 3);
                                command.Name = declare;
                                newList.Add(command);
                            }

                            if (!paramDic.ContainsKey(param) || !(paramDic[param] is TextureParameter) || ((paramDic[param] as TextureParameter).TextureType != MME_TextureType.RenderColorTarget))
                            {
                                break;
                            }
                            command = new RenderTargetCommand(device, paramDic[param] as TextureParameter, 3);
                            command.Name = declare;
                            newList.Add(command);
                            break;

                        case "renderdepthstenciltarget":
                            if (param == "")
                            {
                                command = new DepthStencilTargetCommand(device, null);
                                command.Name = declare;
                                newList.Add(command);
                            }

                            if (!paramDic.ContainsKey(param) || !(paramDic[param] is TextureParameter) || ((paramDic[param] as TextureParameter).TextureType != MME_TextureType.RenderDepthStencilTarget))
                            {
                                break;
                            }
                            command = new DepthStencilTargetCommand(device, paramDic[param] as TextureParameter);
                            command.Name = declare;
                            newList.Add(command);
                            break;

                        case "clearsetcolor":
                            if (paramDic.ContainsKey(param))
                            {
                                // Only float4 parameters are accepted as a clear colour.
                                if (paramDic[param].Desc.Type == ParameterType.Float)
                                {
                                    if (paramDic[param].Desc.Columns == 4)
                                    {
                                        command = new ClearSetColorCommand(device, paramDic[param]);
                                        command.Name = declare;
                                        newList.Add(command);
                                    }
                                }
                            }
                            break;

                        case "clearsetdepth":
                            if (paramDic.ContainsKey(param))
                            {
                                if (paramDic[param].Desc.Type == ParameterType.Float)
                                {
                                    // Only scalar float parameters are accepted as a clear depth.
                                    if (paramDic[param].Desc.Columns == 1)
                                    {
                                        command = new ClearSetDepthCommand(device, paramDic[param]);
                                        command.Name = declare;
                                        newList.Add(command);
                                    }
                                }
                            }
                            break;

                        case "clear":
                            param = param.ToLower().Trim();
                            if (param == "color")
                            {
                                command = new ClearColorCommand(device);
                                command.Name = declare;
                                newList.Add(command);
                            }
                            else if (param == "depth")
                            {
                                command = new ClearDepthCommand(device);
                                command.Name = declare;
                                newList.Add(command);
                            }

                            break;

                        case "scriptexternal":
                            // passDic is null when commands are built for a pass, so
                            // scriptexternal and pass are accepted only in technique scripts.
                            if (passDic != null)
                            {
                                if (param.ToLower().Trim() == "color")
                                {
                                    command = new ScriptExternalCommand(device);
                                    command.Name = declare;
                                    newList.Add(command);
                                }
                            }
                            break;

                        case "pass":

                            if (passDic != null)
                            {
                                if (passDic.ContainsKey(param))
                                {
                                    command = new PassCommand(device, passDic[param]);
                                    command.Name = declare;
                                    newList.Add(command);
                                }
                            }
                            break;

                        case "loopbycount":
                            if (paramDic.ContainsKey(param))
                            {
                                // Only the column count is checked here; LoopByCountCommand reads
                                // the value as a float or otherwise as an int.
                                if (paramDic[param].Desc.Columns == 1)
                                {
                                    // The index is this command's position in the list, which is
                                    // recorded before it is added.
                                    LoopByCountCommand loop_command = new LoopByCountCommand(device, paramDic[param], newList.Count);
                                    loop_command.Name = declare;
                                    newList.Add(loop_command);
                                    stack.Push(loop_command);
                                }
                            }
                            break;

                        case "loopend":
                            // A loopend without an open loop is dropped, and loops still open at
                            // the end of the script get no end command.
                            if (stack.Count > 0)
                            {
                                LoopByCountCommand pair = stack.Pop();
                                command = new LoopEndCommand(device, pair, newList.Count);
                                command.Name = declare;
                                newList.Add(command);
                            }
                            break;

                        case "loopgetindex":
                            if (stack.Count > 0 && paramDic.ContainsKey(param))
                            {
                                if (paramDic[param].Desc.Columns == 1)
                                {
                                    // The index refers to the innermost open loop.
                                    command = new LoopGetIndexCommand(device, paramDic[param], stack.Peek());
                                    command.Name = declare;
                                    newList.Add(command);
                                }
                            }
                            break;

                        case "draw":

                            param = param.ToLower().Trim();
                            if (param == "geometry")
                            {
                                command = new DrawGeometryCommand(device);
                                command.Name = declare;
                                newList.Add(command);
                            }
                            else if (param == "buffer")
                            {
                                command = new DrawBufferCommand(device, screenRect);
                                command.Name = declare;
                                newList.Add(command);
                            }
                            break;
                    }
                }
            }

            // Lines that are not recognised add no command, so an empty list is possible.
            return newList;
        }
    }
}
