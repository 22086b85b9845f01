/*
 * Writes the editor's current settings to an indented XML file in the application's startup
 * folder, then has the ribbon bar manager and the dock manager save their own layout files next to
 * it. Values come from three places: the form's ribbon toggle buttons and panels, the shared
 * Controller and its settings object, and SystemController's default interpolation curve. Every
 * value is written as element text under a single Settings root, in a fixed order. Plain booleans
 * appear as "True"/"False", while many toggle buttons are written as "1"/"0" and physics mode as
 * "0" to "2". The settings file is rewritten on each call, and the two layout saves run only after
 * the XML stream has been closed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Xml;
using DevExpress.XtraBars.Ribbon;

namespace MikuMikuMoving
{
    internal partial class TopForm : RibbonForm, IMessageFilter
    {
        #region Save Settings

        /// <summary>
        /// Each element name written here is a key in the saved file, so renaming or reordering a
        /// WriteElementString call changes the file format. There is no try/catch, so an exception
        /// from opening or writing the file leaves the method at that point and the two layout
        /// saves at the end do not run.
        /// </summary>
        void SaveSettings()
        {            
            // Indentation is purely for readability: each nesting level adds four spaces, so a
            // Folder element inside RecentProjectFolders starts eight spaces in.
            XmlWriterSettings set = new XmlWriterSettings();
            set.Indent = true;
            set.IndentChars = "    ";


            // The path is a plain string concatenation with no separator added, so SettingFileName
            // must carry its own leading separator. FileMode.Create truncates an existing file on
            // open, so if writing throws partway the previous contents are already gone.
            using (FileStream stream = new FileStream(Application.StartupPath + SettingFileName, FileMode.Create, FileAccess.Write))
            {
                // With CloseOutput left at its default the writer does not close the stream
                // itself. The inner using disposes the writer first, then the outer using closes
                // the file.
                using (XmlWriter xml = XmlWriter.Create(stream, set))
                {
                    // Root element that wraps everything below and is closed again just before the
                    // flush.
                    xml.WriteStartElement("Settings");

                    //Language
                    xml.WriteElementString("Language", Thread.CurrentThread.CurrentUICulture.Name);

                    //Theme
                    xml.WriteElementString("Theme", Controller.settings.SkinName);

                    //Main Window Location
                    xml.WriteElementString("X", oldLocation.X.ToString());
                    // X and Y come from the oldLocation field rather than the form's live
                    // Location, so the position saved is whatever that field holds at this moment.
                    xml.WriteElementString("Y", oldLocation.Y.ToString());
                    // Width and Height come from oldWindowSize in the same way, not from the
                    // form's current Size.
                    xml.WriteElementString("Width", oldWindowSize.Width.ToString());
                    xml.WriteElementString("Height", oldWindowSize.Height.ToString());
                    xml.WriteElementString("CommandBarHeight", propertyDockPanel.Height.ToString());
                    // The enum is written by name, for example "Maximized" or "Normal", not as a
                    // number.
                    xml.WriteElementString("WindowState", WindowState.ToString());
                    xml.WriteElementString("Volume", volumeTrackBar.Value.ToString());
                    // Worked example: a minimized ribbon gives Minimized true, so the text written
                    // is "False".
                    xml.WriteElementString("RibbonMenu", (!mainRibbon.Minimized).ToString());//!=反転
                    // Pixel distance of the splitter in the controller's marker split container.
                    xml.WriteElementString("SplitterWidth", Controller.markerSplitContainer.SplitterDistance.ToString());
                    xml.WriteElementString("QuickAccessBelowRibbon", mainRibbon.ToolbarLocation.ToString());
                    // The frame timeline's visibility is derived from its panel height rather than
                    // a flag. A panel collapsed to height 0 writes "False", and any other height
                    // writes "True".
                    xml.WriteElementString("FrameTimeLine", (frameMidPanel.Height != 0).ToString());
                    // Timeline zoom is stored only as the key-frame cell width; the height is not
                    // written.
                    xml.WriteElementString("ZoomTimeline", SequenceControl.KeyFrameSize.Width.ToString());
                    xml.WriteElementString("ShowInfo", showInfoBarToggleButton.Checked.ToString());
                    xml.WriteElementString("ShowBoneMarker", showBoneMarkerToggleButton.Checked.ToString());
                    xml.WriteElementString("ShowPoseHandle", showPoseHandleToggleButtonElement.Checked.ToString());
                    xml.WriteElementString("ShowCaption", showCaptionToggleButtonElement.Checked.ToString());
                    xml.WriteElementString("ShowOnlyExpandedBone", showExBoneToggleButtonElement.Checked.ToString());
                    xml.WriteElementString("ShowCamera", showCameraToggleButtonElement.Checked.ToString());
                    xml.WriteElementString("ShowCameraLocus", camLocusToggleButtonElement.Checked.ToString());
                    xml.WriteElementString("FloatingView", floatingViewCheckItem.Checked.ToString());
                    // The physics mode is one value chosen from two toggles, checked in order.
                    // "Always" wins even if "playing" is also checked, giving 2; "playing" alone
                    // gives 1; neither gives 0.
                    if (physicsAlwaysToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("Physics", "2");
                    }
                    else if (physicsPlayingToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("Physics", "1");
                    }
                    else
                    {
                        xml.WriteElementString("Physics", "0");
                    }
                    // These come straight from the controller's settings, so booleans among them
                    // are written by ToString as "True"/"False", unlike the "1"/"0" toggles around
                    // them.
                    xml.WriteElementString("PhysicsSeed", Controller.settings.PhysicsSeed.ToString());
                    xml.WriteElementString("ShowPhysicsBoneMarker", Controller.settings.ShowPhysicsBoneMarker.ToString());
                    xml.WriteElementString("PhysicsGround", Controller.settings.PhysicsGround.ToString());
                    // Soft-body physics is read from the Controller itself rather than from
                    // Controller.settings.
                    xml.WriteElementString("SoftBodyPhysics", Controller.EnableSoftBodyPhysics.ToString());
                    // From here on, several ribbon toggles are written as "1" for checked and "0"
                    // for unchecked instead of "True"/"False".
                    if (wireframeToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("WireFrame", "1");
                    }
                    else
                    {
                        xml.WriteElementString("WireFrame", "0");
                    }
                    if (antiariasToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("AntiArias", "1");
                    }
                    else
                    {
                        xml.WriteElementString("AntiArias", "0");
                    }
                    if (groundShadowToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("GroundShadow", "1");
                    }
                    else
                    {
                        xml.WriteElementString("GroundShadow", "0");
                    }
                    // Numeric ToString calls here use no format provider, so the text follows the
                    // current thread culture.
                    xml.WriteElementString("GroundShadowDeep", Controller.settings.GroundShadowDeep.ToString());
                    xml.WriteElementString("SaveSystemMemory", Controller.settings.SaveSystemMemory.ToString());
                    xml.WriteElementString("ForcePixelShader2", Controller.settings.ForcePixelShader2.ToString());
                    xml.WriteElementString("MipMap", Controller.settings.MipMap.ToString());
                    xml.WriteElementString("Anisotropic", Controller.settings.Anisotropic.ToString());
                    // The colour is stored as a signed 32-bit ARGB integer. Opaque white,
                    // 0xFFFFFFFF, is written as "-1".
                    xml.WriteElementString("DefaultBackgroundColor", Controller.settings.DefaultBackgroundColor.ToArgb().ToString());
                    // The effects switch is read from the Controller rather than from
                    // Controller.settings, like SoftBodyPhysics above.
                    xml.WriteElementString("EnableEffect", Controller.EnableEffects.ToString());
                    xml.WriteElementString("EffectCache", Controller.settings.EffectCache.ToString());
                    xml.WriteElementString("EffectCacheSize", Controller.settings.EffectCacheSize.ToString());
                    if (softShadowToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("SoftShadow", "1");
                    }
                    else
                    {
                        xml.WriteElementString("SoftShadow", "0");
                    }
                    if (showAudioWaveBarToggleButton.Checked)
                    {
                        xml.WriteElementString("AudioWavePanel", "1");
                    }
                    else
                    {
                        xml.WriteElementString("AudioWavePanel", "0");
                    }
                    // This reads the second custom header button of the sequence tool window by
                    // index, so that collection needs at least two entries. Otherwise indexing
                    // throws mid-write, after the file has already been truncated. Any value other
                    // than true writes "0".
                    if (sequenceToolWindow.CustomHeaderButtons[1].IsChecked == true)
                    {
                        xml.WriteElementString("InteropSequencePanel", "1");
                    }
                    else
                    {
                        xml.WriteElementString("InteropSequencePanel", "0");
                    }
                    if (showLocusToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("Locus", "1");
                    }
                    else
                    {
                        xml.WriteElementString("Locus", "0");
                    }
                    xml.WriteElementString("LocusPointSize", Controller.settings.LocusPointSize.ToString());
                    if (soundWhenMovingToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("SoundWhenMoving", "1");
                    }
                    else
                    {
                        xml.WriteElementString("SoundWhenMoving", "0");
                    }
                    if (debugEffectToggleButtonElement.Checked)
                    {
                        xml.WriteElementString("DebugEffect", "1");
                    }
                    else
                    {
                        xml.WriteElementString("DebugEffect", "0");
                    }
                    // The default interpolation curve is stored as a nested element holding the X
                    // and Y of its two control points, A and B.
                    xml.WriteStartElement("DefaultInterpol");
                    xml.WriteElementString("PointA_X", SystemController.DefaultInterpol.InterpolA.X.ToString());
                    xml.WriteElementString("PointA_Y", SystemController.DefaultInterpol.InterpolA.Y.ToString());
                    xml.WriteElementString("PointB_X", SystemController.DefaultInterpol.InterpolB.X.ToString());
                    xml.WriteElementString("PointB_Y", SystemController.DefaultInterpol.InterpolB.Y.ToString());
                    xml.WriteEndElement();//DefaultInterpol
                    // Each palette entry becomes its own InterpolPalette element directly under
                    // Settings, with no container element. With three entries there are three
                    // sibling elements, and with none there are none. Index is written explicitly,
                    // so it need not match the entry's position in the list.
                    for (int i = 0; i < Controller.InterpolPaletteList.Count; i++)
                    {
                        xml.WriteStartElement("InterpolPalette");
                        xml.WriteElementString("Index", Controller.InterpolPaletteList[i].Index.ToString());
                        xml.WriteElementString("PointA_X", Controller.InterpolPaletteList[i].InterpolA.X.ToString());
                        xml.WriteElementString("PointA_Y", Controller.InterpolPaletteList[i].InterpolA.Y.ToString());
                        xml.WriteElementString("PointB_X", Controller.InterpolPaletteList[i].InterpolB.X.ToString());
                        xml.WriteElementString("PointB_Y", Controller.InterpolPaletteList[i].InterpolB.Y.ToString());
                        xml.WriteEndElement();//"InterpolPalette"
                    }
                    xml.WriteElementString("KeyFramePerSec", Controller.settings.KeyFramePerSec.ToString());
                    xml.WriteElementString("LocusFrameCount", Controller.settings.LocusFrameCount.ToString());
                    // The element names here differ from the field names: "Interval" holds
                    // presentInterval and "ScreenFPS" holds screenFPS.
                    xml.WriteElementString("Interval", Controller.settings.presentInterval.ToString());
                    xml.WriteElementString("ScreenFPS", Controller.settings.screenFPS.ToString());
                    // Near and far clip planes are written with culture-dependent ToString. Under
                    // a culture whose decimal separator is a comma, a fractional value appears
                    // with a comma.
                    xml.WriteElementString("NearPlane", Controller.settings.NearPlane.ToString());
                    xml.WriteElementString("FarPlane", Controller.settings.FarPlane.ToString());
                    // The output resolution is split into two elements, OutputWidth and
                    // OutputHeight, rather than written as one size value.
                    xml.WriteElementString("OutputWidth", Controller.settings.OutputScreenSize.Width.ToString());
                    xml.WriteElementString("OutputHeight", Controller.settings.OutputScreenSize.Height.ToString());
                    xml.WriteElementString("SelfShadowSize", Controller.settings.SelfShadowSize.ToString());
                    xml.WriteElementString("AxisControlPosition", Controller.settings.AxisControlPosition.ToString());
                    xml.WriteElementString("AxisControlSpeed", Controller.settings.AxisControlSpeed.ToString());
                    xml.WriteElementString("BoneHandleType", Controller.settings.BoneHandleType.ToString());
                    xml.WriteElementString("DeselectEmptyClick", Controller.settings.DeselectEmptyClick.ToString());
                    xml.WriteElementString("DonotMoveMousePointer", Controller.settings.DonotMoveMousePointer.ToString());
                    xml.WriteElementString("OutputMotionFileType", Controller.settings.OutputMotionFileType.ToString());
                    // Auto-backup is saved as three related values: the on/off flag, the interval
                    // in minutes (per the element name), and how many backups to keep.
                    xml.WriteElementString("AutoBackup", Controller.settings.AutoBackup.ToString());
                    xml.WriteElementString("AutoBackupPerMin", Controller.settings.AutoBackupPerMin.ToString());
                    xml.WriteElementString("AutoBackupCount", Controller.settings.AutoBackupCount.ToString());
                    xml.WriteElementString("AbsolutePath", Controller.settings.AbsolutePath.ToString());

                    // Each recent-folder list from here on is written the same way: a container
                    // element holding one Folder child per entry, in list order. An empty list
                    // still produces its container, as an empty element.
                    xml.WriteStartElement("RecentProjectFolders");//ここから
                    for (int i = 0; i < Controller.settings.RecentProjectFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentProjectFolders[i]);
                    }
                    xml.WriteEndElement();

                    // Registered project folders use the same container-plus-Folder shape as the
                    // recent lists around them.
                    xml.WriteStartElement("RegistedProjectFolders");
                    for (int i = 0; i < Controller.settings.RegistedProjectFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RegistedProjectFolders[i]);
                    }
                    xml.WriteEndElement();

                    // Recent model folders use the same container-plus-Folder shape, with one
                    // Folder per entry in list order.
                    xml.WriteStartElement("RecentModelFolders");
                    for (int i = 0; i < Controller.settings.RecentModelFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentModelFolders[i]);
                    }
                    xml.WriteEndElement();

                    xml.WriteStartElement("RecentAccessoryFolders");
                    for (int i = 0; i < Controller.settings.RecentAccessoryFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentAccessoryFolders[i]);
                    }
                    xml.WriteEndElement();

                    // Media, motion, audio and background folder lists follow the same pattern,
                    // each under its own container name.
                    xml.WriteStartElement("RecentMediaFolders");
                    for (int i = 0; i < Controller.settings.RecentMediaFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentMediaFolders[i]);
                    }
                    xml.WriteEndElement();

                    xml.WriteStartElement("RecentVpdFolders");
                    for (int i = 0; i < Controller.settings.RecentVpdFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentVpdFolders[i]);
                    }
                    xml.WriteEndElement();

                    xml.WriteStartElement("RecentVsqFolders");
                    for (int i = 0; i < Controller.settings.RecentVsqFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentVsqFolders[i]);
                    }
                    xml.WriteEndElement();

                    xml.WriteStartElement("RecentVmdFolders");
                    for (int i = 0; i < Controller.settings.RecentVmdFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentVmdFolders[i]);
                    }
                    xml.WriteEndElement();

                    xml.WriteStartElement("RecentAudioFolders");
                    for (int i = 0; i < Controller.settings.RecentAudioFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentAudioFolders[i]);
                    }
                    xml.WriteEndElement();

                    xml.WriteStartElement("RecentBackImageFolders");
                    for (int i = 0; i < Controller.settings.RecentBackImageFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentBackImageFolders[i]);
                    }
                    xml.WriteEndElement();

                    xml.WriteStartElement("RecentBackMovieFolders");
                    for (int i = 0; i < Controller.settings.RecentBackMovieFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentBackMovieFolders[i]);
                    }
                    xml.WriteEndElement();

                    // Recent effect folders use the same container-plus-Folder shape.
                    xml.WriteStartElement("RecentEffectFolders");
                    for (int i = 0; i < Controller.settings.RecentEffectFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentEffectFolders[i]);
                    }
                    xml.WriteEndElement();

                    // This is the last recent-folder list, and its end tag closes the block of
                    // recent lists.
                    xml.WriteStartElement("RecentExportFolders");
                    for (int i = 0; i < Controller.settings.RecentExportFolders.Count; i++)
                    {
                        xml.WriteElementString("Folder", Controller.settings.RecentExportFolders[i]);
                    }
                    xml.WriteEndElement();//ここまでRecent記憶

                    // There are forty shortcut bindings, each stored as one element whose text
                    // comes from the binding's own GetString. They are grouped under a single
                    // KeyAssigns container, so the order and names here form the shortcut section
                    // of the file.
                    xml.WriteStartElement("KeyAssigns");
                    xml.WriteElementString("SelectAll", Controller.settings.KeyAssigns.SelectAll.GetString());
                    xml.WriteElementString("SelectAllBones", Controller.settings.KeyAssigns.SelectAllBones.GetString());
                    xml.WriteElementString("Copy", Controller.settings.KeyAssigns.Copy.GetString());
                    xml.WriteElementString("Cut", Controller.settings.KeyAssigns.Cut.GetString());
                    xml.WriteElementString("Paste", Controller.settings.KeyAssigns.Paste.GetString());
                    xml.WriteElementString("ReversePaste", Controller.settings.KeyAssigns.ReversePaste.GetString());
                    xml.WriteElementString("DelKeyFrame", Controller.settings.KeyAssigns.DelKeyFrame.GetString());
                    xml.WriteElementString("InitPose", Controller.settings.KeyAssigns.InitPose.GetString());
                    xml.WriteElementString("SelectUnregisted", Controller.settings.KeyAssigns.SelectUnregisted.GetString());
                    xml.WriteElementString("ReversePose", Controller.settings.KeyAssigns.ReversePose.GetString());
                    xml.WriteElementString("RegistKeyframe", Controller.settings.KeyAssigns.RegistKeyframe.GetString());
                    xml.WriteElementString("Save", Controller.settings.KeyAssigns.Save.GetString());
                    xml.WriteElementString("Undo", Controller.settings.KeyAssigns.Undo.GetString());
                    xml.WriteElementString("Redo", Controller.settings.KeyAssigns.Redo.GetString());
                    // View-toggle shortcuts follow the editing shortcuts, in the same
                    // element-per-binding form.
                    xml.WriteElementString("BoneMarker", Controller.settings.KeyAssigns.BoneMarker.GetString());
                    xml.WriteElementString("CenterBias", Controller.settings.KeyAssigns.CenterBias.GetString());
                    xml.WriteElementString("GlobalLocal", Controller.settings.KeyAssigns.GlobalLocal.GetString());
                    xml.WriteElementString("Translucence", Controller.settings.KeyAssigns.Translucence.GetString());
                    xml.WriteElementString("PoseHandle", Controller.settings.KeyAssigns.PoseHandle.GetString());
                    xml.WriteElementString("InsertColumn", Controller.settings.KeyAssigns.InsertColumn.GetString());
                    xml.WriteElementString("DelColumn", Controller.settings.KeyAssigns.DelColumn.GetString());
                    xml.WriteElementString("CameraEnable", Controller.settings.KeyAssigns.CameraEnable.GetString());
                    xml.WriteElementString("ZeroFrame", Controller.settings.KeyAssigns.ZeroFrame.GetString());
                    xml.WriteElementString("SelectProjProp", Controller.settings.KeyAssigns.SelectProjProp.GetString());
                    xml.WriteElementString("NextBookmark", Controller.settings.KeyAssigns.NextBookmark.GetString());
                    xml.WriteElementString("PrevBookmark", Controller.settings.KeyAssigns.PrevBookmark.GetString());
                    xml.WriteElementString("RegistBookmark", Controller.settings.KeyAssigns.RegistBookmark.GetString());
                    // Playback, camera-view and axis rotate/move shortcuts close the KeyAssigns
                    // section.
                    xml.WriteElementString("Play", Controller.settings.KeyAssigns.Play.GetString());
                    xml.WriteElementString("RightSideView", Controller.settings.KeyAssigns.RightSideView.GetString());
                    xml.WriteElementString("LeftSideView", Controller.settings.KeyAssigns.LeftSideView.GetString());
                    xml.WriteElementString("TopView", Controller.settings.KeyAssigns.TopView.GetString());
                    xml.WriteElementString("BottomView", Controller.settings.KeyAssigns.BottomView.GetString());
                    xml.WriteElementString("FrontalView", Controller.settings.KeyAssigns.FrontalView.GetString());
                    xml.WriteElementString("RearView", Controller.settings.KeyAssigns.RearView.GetString());
                    xml.WriteElementString("XRote", Controller.settings.KeyAssigns.XRote.GetString());
                    xml.WriteElementString("YRote", Controller.settings.KeyAssigns.YRote.GetString());
                    xml.WriteElementString("ZRote", Controller.settings.KeyAssigns.ZRote.GetString());
                    xml.WriteElementString("XMove", Controller.settings.KeyAssigns.XMove.GetString());
                    xml.WriteElementString("YMove", Controller.settings.KeyAssigns.YMove.GetString());
                    xml.WriteElementString("ZMove", Controller.settings.KeyAssigns.ZMove.GetString());
                    xml.WriteEndElement();//"KeyAssigns"

                    // This closes the Settings root opened at the top. Every start element above
                    // must have had its matching end element by this point for the document to be
                    // complete.
                    xml.WriteEndElement();//"Settings"

                    // Flushing here pushes any buffered XML text into the file stream while both
                    // the writer and the stream are still open.
                    xml.Flush();
                }
            }

            //レイアウト保存
            mainBarManager.SaveLayoutToXml(Application.StartupPath + CommandBarLayoutFileName);
            // Both layout files are written only after the settings stream above is closed. They
            // use the same startup-path concatenation, so each file name constant must supply its
            // own separator.
            mainDockManager.SaveLayoutToXml(Application.StartupPath + DockLayoutFileName);
        }
        #endregion
    }
}
