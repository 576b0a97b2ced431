/*
 * Persists the recorder's global settings held in Misc to an XML file and reads them back, and
 * applies setting changes that arrive as tagged text from a remote source. SaveSettings and
 * GetSettings share one lock, and all writing happens on the UI thread of Misc.gParent.
 * GetSettings falls back to a default for each missing or unreadable element and clamps several
 * numeric ranges. UpdateSettingsFromNdi uses three compare-and-assign helpers that report whether
 * a value actually changed. It collects restart flags for the DeckLink and NDI paths and then
 * posts one update back to the form.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using DeckLinkAPI;

namespace Screener
{
    public static class Settings
    {
        /// <summary>
        /// Relative path, so the file is created and read in the process's current working
        /// directory.
        /// </summary>
        private const string SettingsFilename = "Screener.xml";
        /// <summary>
        /// Taken by both SaveSettings and GetSettings, so a read never sees a half-written file
        /// from this class. GetActSceneTake reads the file without taking it.
        /// </summary>
        private static Object LockSaveSets = new Object();

        /// <summary>
        /// Writes every setting as a flat child element of Settings, with booleans stored as "1" or
        /// "0". The element names must match the ones GetSettings, GetActSceneTake and
        /// UpdateSettingsFromNdi look up. The combo box supplies the clip list sort index.
        /// </summary>
        public static void SaveSettings(ComboBox ClipListSort)
        {
            // Calls from a worker thread re-enter this method on the UI thread and return once
            // that call finishes, so the code below always runs on the UI thread.
            if (Misc.gParent.InvokeRequired)
            {
                Misc.gParent.Invoke(new MethodInvoker(delegate
                {
                    SaveSettings(ClipListSort);
                }
                ));
                return;
            }
            lock (LockSaveSets)
            {
                // Already on the UI thread at this point, so Control.Invoke runs the delegate
                // synchronously and the lock is held for the whole write.
                Misc.gParent.Invoke(new MethodInvoker(delegate
                {
                    // Opens the file for writing, replacing any existing file. The true passed to
                    // WriteStartDocument marks the document standalone.
                    XmlTextWriter xmlOut = new XmlTextWriter(SettingsFilename, System.Text.Encoding.UTF8);
                    xmlOut.WriteStartDocument(true);
                    xmlOut.Formatting = Formatting.Indented;
                    xmlOut.Indentation = 2;

                    xmlOut.WriteStartElement("Settings");
                    xmlOut.WriteStartElement("Record1");
                    string msg = "0";
                    if (Misc.gChanEnabled[0]) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("Record2");
                    msg = "0";
                    if (Misc.gChanEnabled[1]) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("AudioChannels");
                    // The audio channel count is forced to 2 before it is written, so the saved
                    // value is always 2. GetSettings also sets it to 2 and does not read this
                    // element.
                    Misc.gAudChannels = 2;
                    msg = Misc.gAudChannels.ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("ShowNetDrives");
                    msg = "0";
                    if (Misc.gShowNetDrives) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("FullRes");
                    msg = "0";
                    if (Misc.gFullRes) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("SortIndex");
                    // SelectedIndex is -1 when nothing is selected, and that value is written as
                    // it stands. GetSettings only restores indices above 0.
                    msg = ClipListSort.SelectedIndex.ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("LTCAud");
                    msg = "0";
                    if (Misc.gLtcAud) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("StoragePath");
                    msg = Misc.gStorageRoot;
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("Rec1Width");
                    msg = Misc.gRecWidth[0].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("Rec1Height");
                    msg = Misc.gRecHeight[0].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("Rec2Width");
                    msg = Misc.gRecWidth[1].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("Rec2Height");
                    msg = Misc.gRecHeight[1].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("Rec1BMDDisplayMode");
                    // Written as the enum member name. ParseBmdDisplayMode maps names back by
                    // string comparison, so only the nine names it lists round-trip exactly.
                    msg = Misc.gBMDDisplayMode[0].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("Rec2BMDDisplayMode");
                    msg = Misc.gBMDDisplayMode[1].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("PlayerResolution");
                    xmlOut.WriteString(Misc.gPlayerResolution.ToString());
                    xmlOut.WriteEndElement();

                    // Three watermark slots, indexed 0 to 2. GetSettings and UpdateSettingsFromNdi
                    // read the same three.
                    for (int i = 0; i < 3; i++)
                    {
                        xmlOut.WriteStartElement("UseWaterMark" + i.ToString());
                        msg = "0";
                        if (Misc.gUseWaterMark[i]) msg = "1";
                        xmlOut.WriteString(msg);
                        xmlOut.WriteEndElement();
                    }

                    xmlOut.WriteStartElement("WatermarkPosition");
                    msg = Misc.gWaterMarkPosition.ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("WMFullFrame");
                    msg = "0";
                    if (Misc.gFillFrame) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("WaterMarkFile");
                    msg = Misc.gWaterMarkFile;
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("WaterMarkText0");
                    xmlOut.WriteString(Misc.gWaterMarkText[0]);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("WaterMarkTextPos0");
                    xmlOut.WriteString(Misc.gWaterMarkTextPos[0].ToString());
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("WaterMarkText1");
                    xmlOut.WriteString(Misc.gWaterMarkText[1]);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("WaterMarkTextPos1");
                    xmlOut.WriteString(Misc.gWaterMarkTextPos[1].ToString());
                    xmlOut.WriteEndElement();

                    for (int i = 0; i < 3; i++)
                    {
                        xmlOut.WriteStartElement("WatermarkOpacity" + i.ToString());
                        msg = Misc.gWatermarkOpacity[i].ToString();
                        xmlOut.WriteString(msg);
                        xmlOut.WriteEndElement();
                    }

                    for (int i = 0; i < 3; i++)
                    {
                        xmlOut.WriteStartElement("WaterMarkSize" + i.ToString());
                        msg = Misc.gWaterMarkSize[i].ToString();
                        xmlOut.WriteString(msg);
                        xmlOut.WriteEndElement();
                    }

                    xmlOut.WriteStartElement("KeyType");
                    msg = Misc.gKeyType.ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("TcBurnIn1");
                    msg = Misc.gTcBurnIn[0].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("TcBurnIn2");
                    msg = Misc.gTcBurnIn[1].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("TcBurnInPos1");
                    msg = Misc.gTcBurnInPos[0].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("TcBurnInPos2");
                    msg = Misc.gTcBurnInPos[1].ToString();
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("ShowFrames1");
                    msg = "0";
                    if (Misc.gShowFrames[0]) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("ShowFrames2");
                    msg = "0";
                    if (Misc.gShowFrames[1]) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("TemplateNaming");
                    msg = "0";
                    if (Misc.gTemplateNaming) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("GangRecord");
                    msg = "0";
                    // Only the first recorder's GangRecord checkbox is stored.
                    if (Misc.gParent.Rec[0].GangRecord.Checked) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("ShowLTC");
                    msg = "0";
                    if (Misc.LtcReaderVisible) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    for (int x = 0; x < 3; x++)
                    {
                        xmlOut.WriteStartElement("ClipNameFieldOnOff" + x.ToString());
                        msg = "0";
                        if (Misc.gFieldOnOff[x]) msg = "1";
                        xmlOut.WriteString(msg);
                        xmlOut.WriteEndElement();
                    }

                    for (int x = 0; x < 3; x++)
                    {
                        xmlOut.WriteStartElement("ClipNameField" + x.ToString());
                        xmlOut.WriteString(Misc.gFieldText[x]);
                        xmlOut.WriteEndElement();
                    }

                    // The three numeric up-down values are saved here but restored only by
                    // GetActSceneTake, not by GetSettings.
                    for (int x = 0; x < 3; x++)
                    {
                        xmlOut.WriteStartElement("ClipNameNumber" + x.ToString());
                        if (x == 0) msg = Misc.gParent.FieldUpDown1.Value.ToString();
                        if (x == 1) msg = Misc.gParent.FieldUpDown2.Value.ToString();
                        if (x == 2) msg = Misc.gParent.FieldUpDown3.Value.ToString();
                        xmlOut.WriteString(msg);
                        xmlOut.WriteEndElement();
                    }

                    // Unlike the fixed-size loops above, the channel loops run to Misc.gMaxChans.
                    // GetSettings reads only ChanName0/1, NDISource0/1 and ChanType0/1 by name.
                    for (int x = 0; x < Misc.gMaxChans; x++)
                    {
                        xmlOut.WriteStartElement("ChanName" + x.ToString());
                        msg = Misc.gParent.FieldUpDown1.Value.ToString();
                        xmlOut.WriteString(Misc.gChanName[x]);
                        xmlOut.WriteEndElement();
                    }

                    for (int x = 0; x < Misc.gMaxChans; x++)
                    {
                        xmlOut.WriteStartElement("ChanType" + x.ToString());
                        xmlOut.WriteString(Misc.ChanType[x].ToString());
                        xmlOut.WriteEndElement();
                    }

                    for (int x = 0; x < Misc.gMaxChans; x++)
                    {
                        xmlOut.WriteStartElement("NDISource" + x.ToString());
                        xmlOut.WriteString(Misc.gNDISourceName[x]);
                        xmlOut.WriteEndElement();
                    }
                    xmlOut.WriteStartElement("IntelBitRate");
                    xmlOut.WriteString(Misc.IntelBitRate.ToString());
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("x264Quality");
                    xmlOut.WriteString(Misc.x264Quality.ToString());
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("ChanNameFront");
                    msg = "0";
                    if (Misc.ChanNameInFront) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    xmlOut.WriteStartElement("DateTimeInClipName");
                    msg = "0";
                    if (Misc.DateTimeInClipName) msg = "1";
                    xmlOut.WriteString(msg);
                    xmlOut.WriteEndElement();

                    // Closes the Settings root element. Close then flushes and releases the file.
                    xmlOut.WriteEndElement();

                    xmlOut.WriteEndDocument();
                    xmlOut.Close();
                }));
            }
        }

        /// <summary>
        /// Reads the tag's value from msg through Misc.ParseXmlTag and stores true only for "1";
        /// any other non-empty text stores false. It returns true only when the stored value
        /// actually changed. An empty msg, an empty tag or an empty tag value leaves the setting
        /// alone and returns false. For example, with the setting true and a tag value of "0", it
        /// sets false and returns true.
        /// </summary>
        private static bool IntString2Bool(string tag, ref bool setting, string msg)
        {
            if (String.IsNullOrEmpty(msg)) { return false; }
            if (String.IsNullOrEmpty(tag)) { return false; }

            string tagValue = Misc.ParseXmlTag(tag, msg);
            if (String.IsNullOrEmpty(tagValue)) return false;
            bool val = false;
            if (tagValue == "1") val = true;
            if (val == setting) return false;
            setting = val;
            return true;
        }

        /// <summary>
        /// Same contract as IntString2Bool for integers, with the text converted by Misc.ValInt. A
        /// missing or empty tag never resets the variable. The return value is true only when the
        /// converted number differs from the current one.
        /// </summary>
        private static bool SetIntVariable(string tag, ref int variable, string msg)
        {
            if (String.IsNullOrEmpty(msg)) { return false; }
            if (String.IsNullOrEmpty(tag)) { return false; }

            string tagValue = Misc.ParseXmlTag(tag, msg);
            if (String.IsNullOrEmpty(tagValue)) return false;
            int val = Misc.ValInt(tagValue);
            if (val == variable) return false;
            variable = val;
            return true;
        }
        
        /// <summary>
        /// Uses a case-sensitive culture comparison, so a change in letter case alone counts as a
        /// change. An empty tag value returns before the comparison, so this path can never set a
        /// string to empty.
        /// </summary>
        private static bool SetStringVariable(string tag, ref string variable, string msg)
        {
            if (String.IsNullOrEmpty(msg)) { return false; }
            if (String.IsNullOrEmpty(tag)) { return false; }

            string tagValue = Misc.ParseXmlTag(tag, msg);
            if (String.IsNullOrEmpty(tagValue)) return false;
            if (string.Compare(variable, tagValue) == 0) return false;
            variable = tagValue;
            return true;
        }

        /// <summary>
        /// Applies any settings found as tags in msg to the Misc globals and returns either an
        /// empty string or an Error element for a duplicate channel name. If anything changed, it
        /// posts one call to the form with a DeckLink restart flag and an NDI restart value built
        /// with Misc.SetBit. Settings absent from msg keep their current values.
        /// </summary>
        public static string UpdateSettingsFromNdi(string msg)
        {
            string ret = "";
            bool change = false;
            string Section = "";

            for (int x = 0; x < 3; x++)
            {
                Section = "<UseWaterMark" + x.ToString() + ">";
                // The return value is ignored here, so a change to UseWaterMark alone does not set
                // change and does not trigger the form update.
                IntString2Bool(Section, ref Misc.gUseWaterMark[x], msg);
            }

            if (SetStringVariable("<WaterMarkFile>", ref Misc.gWaterMarkFile, msg)) change = true;

            if (SetStringVariable("<WaterMarkText0>", ref Misc.gWaterMarkText[0], msg)) change = true;
            if (SetStringVariable("<WaterMarkText1>", ref Misc.gWaterMarkText[1], msg)) change = true;
            if (SetIntVariable("<WaterMarkTextPos0>", ref Misc.gWaterMarkTextPos[0], msg)) change = true;
            if (SetIntVariable("<WaterMarkTextPos1>", ref Misc.gWaterMarkTextPos[1], msg)) change = true;
            
            for (int x = 0; x < 3; x++)
            {
                if (SetIntVariable("<WatermarkOpacity" + x.ToString() + ">", ref Misc.gWatermarkOpacity[x], msg))
                {
                    // A received opacity below 5 is replaced by 100, the same floor GetSettings
                    // applies. For example, 3 becomes 100 and 5 stays 5.
                    if (Misc.gWatermarkOpacity[x] < 5) Misc.gWatermarkOpacity[x] = 100;
                    change = true;
                }
                if (SetIntVariable("<WaterMarkSize" + x.ToString() + ">", ref Misc.gWaterMarkSize[x], msg))
                {
                    // A received watermark size below 30 becomes 100. For example, 20 becomes 100
                    // and 30 stays 30.
                    if (Misc.gWaterMarkSize[x] < 30) Misc.gWaterMarkSize[x] = 100;
                    change = true;
                }
            }
            
            // A local sentinel is used instead of a reference to gKeyType, so the global is
            // assigned only when a KeyType tag was present. A received value of -1 would be
            // treated as absent.
            int keyType = -1;
            if (SetIntVariable("<KeyType>", ref keyType, msg)) change = true;
            if (keyType != -1)  Misc.gKeyType = keyType;

            if (SetIntVariable("<TcBurnIn1>", ref Misc.gTcBurnIn[0], msg)) change = true;
            if (SetIntVariable("<TcBurnIn2>", ref Misc.gTcBurnIn[1], msg)) change = true;
            if (SetIntVariable("<TcBurnInPos1>", ref Misc.gTcBurnInPos[0], msg)) change = true;
            if (SetIntVariable("<TcBurnInPos2>", ref Misc.gTcBurnInPos[1], msg)) change = true;

            if (IntString2Bool("<ShowFrames1>", ref Misc.gShowFrames[0], msg)) change = true;
            if (IntString2Bool("<ShowFrames2>", ref Misc.gShowFrames[1], msg)) change = true;
            if (IntString2Bool("<TemplateNaming>", ref Misc.gTemplateNaming, msg)) change = true;

            for (int x = 0; x < 3; x++)
            {
                if (IntString2Bool("<ClipNameFieldOnOff" + x.ToString() + ">", ref Misc.gFieldOnOff[x], msg)) change = true;
                if (SetStringVariable("<ClipNameField" + x.ToString() + ">", ref Misc.gFieldText[x], msg)) change = true;
            }
            // These two flags are applied without setting change, so on their own they do not
            // cause UpdateSettingsFromRemoteChange to run.
            IntString2Bool("<ChanNameFront>", ref Misc.ChanNameInFront, msg);
            IntString2Bool("<DateTimeInClipName>", ref Misc.DateTimeInClipName, msg);

            // RestartNdi gathers per-channel flags. Channel 0 uses the value 1 or Misc.SetBit with
            // index 0, and channel 1 uses Misc.SetBit with index 1.
            int RestartNdi = 0;
            // The names are captured before any update, so the duplicate check below can restore
            // them and the restart test can see which names really changed.
            string OldName0 = Misc.gChanName[0];
            string OldName1 = Misc.gChanName[1];
            if (SetStringVariable("<ChanName0>", ref Misc.gChanName[0], msg)) change = true;
            // An empty name cannot come from the tag because SetStringVariable skips empty values.
            // This guard catches a name that was already empty and sets the default.
            if (String.IsNullOrEmpty(Misc.gChanName[0]))
            {
                Misc.gChanName[0] = "Rec 1";
                change = true;
            }
            if (SetStringVariable("<ChanName1>", ref Misc.gChanName[1], msg)) change = true;
            if (String.IsNullOrEmpty(Misc.gChanName[1]))
            {
                Misc.gChanName[1] = "Rec 2";
                change = true;
            }
            // Names are compared ignoring case. Only the names changed by this message are
            // reverted. For example, with old names "Rec 1" and "Rec 2" and a received ChanName1
            // of "rec 1", channel 1 goes back to "Rec 2" and the error string is returned.
            if (string.Compare(Misc.gChanName[0], Misc.gChanName[1], true) == 0)
            {
                if (string.Compare(OldName1, Misc.gChanName[1]) != 0)
                {
                    Misc.gChanName[1] = OldName1;
                }
                if (string.Compare(OldName0, Misc.gChanName[0]) != 0)
                {
                    Misc.gChanName[0] = OldName0;
                }
                ret = "<Error>      Duplicate Channel Name Error!</Error>";
            }
            // Runs after any revert, so a rejected duplicate name does not set its restart flag,
            // though change may already be true from the assignment above.
            if (string.Compare(OldName0, Misc.gChanName[0]) != 0) { RestartNdi = 1; change = true; }
            if (string.Compare(OldName1, Misc.gChanName[1]) != 0) { RestartNdi = Misc.SetBit(RestartNdi, 1); change = true; }

            bool ReStartDeckLink = false;
            Section = Misc.ParseXmlTag("<Rec1BMDDisplayMode>", msg);
            if (!String.IsNullOrEmpty(Section))
            {
                _BMDDisplayMode OldMode0 = Misc.gBMDDisplayMode[0];
                Misc.gBMDDisplayMode[0] = ParseBmdDisplayMode(Section);
                if (OldMode0 != Misc.gBMDDisplayMode[0]) ReStartDeckLink = true;
            }

            Section = Misc.ParseXmlTag("<Rec2BMDDisplayMode>", msg);
            if (!String.IsNullOrEmpty(Section))
            {
                _BMDDisplayMode OldMode1 = Misc.gBMDDisplayMode[1];
                Misc.gBMDDisplayMode[1] = ParseBmdDisplayMode(Section);
                if (OldMode1 != Misc.gBMDDisplayMode[1]) { ReStartDeckLink = true; change = true; }
            }

            if (IntString2Bool("<WMFullFrame>", ref Misc.gFillFrame, msg)) change = true;

            Section = Misc.ParseXmlTag("<ClipNameNumber0>", msg);
            if (!String.IsNullOrEmpty(Section))
            {
                // The clip name counters are pushed straight to the up-down controls through
                // Misc.SetUpDown and do not set change.
                Misc.SetUpDown(Misc.gParent.FieldUpDown1, Misc.ValInt(Section));
            }
            Section = Misc.ParseXmlTag("<ClipNameNumber1>", msg);
            if (!String.IsNullOrEmpty(Section))
            {
                Misc.SetUpDown(Misc.gParent.FieldUpDown2, Misc.ValInt(Section));
            }
            Section = Misc.ParseXmlTag("<ClipNameNumber2>", msg);
            if (!String.IsNullOrEmpty(Section))
            {
                Misc.SetUpDown(Misc.gParent.FieldUpDown3, Misc.ValInt(Section));
            }

            if (SetIntVariable("<ChanType0>", ref Misc.ChanType[0], msg))
            {
                // An out-of-range channel type, below 0 or above SRT, falls back to DeckLink. The
                // new type then decides which restart flag is raised.
                if (Misc.ChanType[0] < 0 || Misc.ChanType[0] > (int)Misc.ChanTypes.SRT) Misc.ChanType[0] = (int)Misc.ChanTypes.DeckLink;
                change = true;
                if (Misc.ChanType[0] == (int)Misc.ChanTypes.DeckLink) ReStartDeckLink = true;
                if (Misc.ChanType[0] == (int)Misc.ChanTypes.NDI) RestartNdi = Misc.SetBit(RestartNdi, 0);
            }

            if (SetIntVariable("<ChanType1>", ref Misc.ChanType[1], msg))
            {
                if (Misc.ChanType[1] < 0 || Misc.ChanType[1] > (int)Misc.ChanTypes.SRT) Misc.ChanType[1] = (int)Misc.ChanTypes.DeckLink;
                change = true;
                if (Misc.ChanType[1] == (int)Misc.ChanTypes.DeckLink) ReStartDeckLink = true;
                if (Misc.ChanType[1] == (int)Misc.ChanTypes.NDI) RestartNdi = Misc.SetBit(RestartNdi, 1);
            }

            // A new NDI source name is stored for either channel type, but it only raises change
            // and the restart bit when that channel is currently set to NDI.
            if (SetStringVariable("<NDISource0>", ref Misc.gNDISourceName[0], msg))
                if (Misc.ChanType[0] == (int)Misc.ChanTypes.NDI) { RestartNdi = Misc.SetBit(RestartNdi, 0); change = true; }

            if (SetStringVariable("<NDISource1>", ref Misc.gNDISourceName[1], msg))
                if (Misc.ChanType[1] == (int)Misc.ChanTypes.NDI) { RestartNdi = Misc.SetBit(RestartNdi, 1); change = true; }

            // A DeckLink restart takes precedence: the NDI restart value is cleared and the change
            // is forced on.
            if (ReStartDeckLink) { RestartNdi = 0; change = true; }

            if (change)
            {
                    // BeginInvoke queues the update on the form's thread without waiting. The
                    // delegate reads the two locals, which are not modified after this point.
                    Misc.gParent.BeginInvoke(new MethodInvoker(delegate
                    {
                        Misc.gParent.UpdateSettingsFromRemoteChange(ReStartDeckLink, RestartNdi);
                    }
                    ));
            }
            return ret;
        }

        /// <summary>
        /// A missing element or a null settings element makes the Value access throw, and the catch
        /// turns that into an empty string. All the GetSettings helpers use this pattern, so a file
        /// without a Settings element yields defaults throughout.
        /// </summary>
        private static string GetSettingsString(XElement settings, string Section)
        {
            string ret = "";
            try
            {
                ret = settings.Element(Section).Value;
            }
            catch
            {
                return "";
            }
            return ret;
        }

        /// <summary>
        /// True only for the exact text "1", matching how SaveSettings writes booleans. A missing
        /// element gives false.
        /// </summary>
        private static bool GetSettingsBool(XElement settings, string Section)
        {
            bool ret = false;
            try
            {
                ret = (settings.Element(Section).Value == "1");
            }
            catch
            {
                return false;
            }
            return ret;
        }

        /// <summary>
        /// A missing element or non-numeric text gives 0, so callers cannot tell an absent value
        /// from a stored zero. The range checks in GetSettings treat 0 as "use the default".
        /// </summary>
        private static int GetSettingsInt32(XElement settings, string Section)
        {
            int ret = 0;
            try
            {
                ret = Convert.ToInt32(settings.Element(Section).Value);
            }
            catch
            {
                return 0;
            }
            return ret;
        }
        /// <summary>
        /// A missing element falls back to bmdModeHD1080i5994, the same default ParseBmdDisplayMode
        /// uses for unknown names.
        /// </summary>
        private static _BMDDisplayMode GetSettingsBmdDisplayMode(XElement settings, string Section)
        {
            try
            {
                return ParseBmdDisplayMode(settings.Element(Section).Value);
            }
            catch
            {
                return _BMDDisplayMode.bmdModeHD1080i5994;
            }
        }
        /// <summary>
        /// Maps a name produced by the enum's ToString back to its value by comparing against nine
        /// known modes. Any other text, including a valid mode not in this list, yields
        /// bmdModeHD1080i5994.
        /// </summary>
        private static _BMDDisplayMode ParseBmdDisplayMode(string modeName)
        {
            _BMDDisplayMode mode;
            try
            {
                if (modeName == _BMDDisplayMode.bmdModeHD1080i5994.ToString()) mode = _BMDDisplayMode.bmdModeHD1080i5994;
                else if (modeName == _BMDDisplayMode.bmdModeHD720p5994.ToString()) mode = _BMDDisplayMode.bmdModeHD720p5994;
                else if (modeName == _BMDDisplayMode.bmdModeHD1080i50.ToString()) mode = _BMDDisplayMode.bmdModeHD1080i50;
                else if (modeName == _BMDDisplayMode.bmdModeHD720p50.ToString()) mode = _BMDDisplayMode.bmdModeHD720p50;
                else if (modeName == _BMDDisplayMode.bmdModeHD1080p2997.ToString()) mode = _BMDDisplayMode.bmdModeHD1080p2997;
                else if (modeName == _BMDDisplayMode.bmdModeHD1080p25.ToString()) mode = _BMDDisplayMode.bmdModeHD1080p25;
                else if (modeName == _BMDDisplayMode.bmdModeHD1080p2398.ToString()) mode = _BMDDisplayMode.bmdModeHD1080p2398;
                else if (modeName == _BMDDisplayMode.bmdModeHD1080p5994.ToString()) mode = _BMDDisplayMode.bmdModeHD1080p5994;
                else if (modeName == _BMDDisplayMode.bmdModeHD1080p50.ToString()) mode = _BMDDisplayMode.bmdModeHD1080p50;
                else return _BMDDisplayMode.bmdModeHD1080i5994;
            }
            catch
            {
                return _BMDDisplayMode.bmdModeHD1080i5994;
            }
            return mode;
        }

        /// <summary>
        /// Converts using the current culture's number format. A missing element or unparsable text
        /// gives 0.
        /// </summary>
        private static float GetSettingsFloat(XElement settings, string Section)
        {
            float ret = 0.0F;
            try
            {
                ret = (float)Convert.ToDouble(settings.Element(Section).Value);
            }
            catch
            {
                return 0.0F;
            }
            return ret;
        }

        /// <summary>
        /// Loads the settings file into the Misc globals and two form controls. It returns without
        /// changes when the file is missing or cannot be parsed as XML. Because it sets control
        /// properties directly, it expects to run on the UI thread.
        /// </summary>
        public static void GetSettings(ComboBox ClipListSort)
        {
            if (!File.Exists(SettingsFilename)) return;
            lock (LockSaveSets)
            {
                XDocument xDoc = null;
                try
                {
                    xDoc = XDocument.Load(SettingsFilename);
                    if (xDoc == null) return;
                }
                catch { return; }
                string Setting = "";
                XElement mset;
                try
                {
                    // FirstOrDefault gives null when there is no Settings element. The helpers
                    // then return their defaults for every lookup.
                    mset = xDoc.Descendants("Settings").FirstOrDefault();
                }
                catch { return; }

                Misc.gChanEnabled[0] = GetSettingsBool(mset, "Record1");
                Misc.gChanEnabled[1] = GetSettingsBool(mset, "Record2");
                Misc.gAudChannels = 2;

                Misc.gPlayerResolution = GetSettingsInt32(mset, "PlayerResolution");
                Misc.gShowNetDrives = GetSettingsBool(mset, "ShowNetDrives");
                int sortIndex = GetSettingsInt32(mset, "SortIndex");
                // A stored index of 0, a missing value or -1 leaves the combo box selection as it
                // is.
                if (sortIndex > 0) ClipListSort.SelectedIndex = sortIndex;

                Misc.gRecWidth[0] = GetSettingsInt32(mset, "Rec1Width");
                Misc.gRecHeight[0] = GetSettingsInt32(mset, "Rec1Height");
                Misc.gRecWidth[1] = GetSettingsInt32(mset, "Rec2Width");
                Misc.gRecHeight[1] = GetSettingsInt32(mset, "Rec2Height");

                Misc.ChanType[0] = GetSettingsInt32(mset, "ChanType0");
                Misc.ChanType[1] = GetSettingsInt32(mset, "ChanType1");
                Misc.gNDISourceName[0] = GetSettingsString(mset, "NDISource0");
                Misc.gNDISourceName[1] = GetSettingsString(mset, "NDISource1");

                for (int i = 0; i < Misc.gMaxChans; i++)
                {
                    // Channel types outside the range 0 to SRT fall back to DeckLink. This is the
                    // same rule UpdateSettingsFromNdi applies to remote values.
                    if (Misc.ChanType[i] < 0) Misc.ChanType[i] = (int)Misc.ChanTypes.DeckLink;
                    if (Misc.ChanType[i] > (int)Misc.ChanTypes.SRT) Misc.ChanType[i] = (int)Misc.ChanTypes.DeckLink;
                }

                Misc.gBMDDisplayMode[0] = GetSettingsBmdDisplayMode(mset, "Rec1BMDDisplayMode");
                Misc.gBMDDisplayMode[1] = GetSettingsBmdDisplayMode(mset, "Rec2BMDDisplayMode");
                // Runs after both display modes and the record sizes are loaded, so it sees the
                // values from the file.
                Misc.FixResolutions();

                for (int i = 0; i < 3; i++)
                {
                    Misc.gWatermarkOpacity[i] = GetSettingsInt32(mset, "WatermarkOpacity" + i.ToString());
                    // A missing opacity reads as 0 and so becomes 100.
                    if (Misc.gWatermarkOpacity[i] < 5)
                    {
                        Misc.gWatermarkOpacity[i] = 100;
                    }

                    Misc.gWaterMarkSize[i] = GetSettingsInt32(mset, "WaterMarkSize" + i.ToString());
                    // A missing or too-small size becomes 100. For example, 0 becomes 100 and 45
                    // stays 45.
                    if (Misc.gWaterMarkSize[i] < 30) Misc.gWaterMarkSize[i] = 100;
                }
                Misc.gWaterMarkPosition = GetSettingsInt32(mset, "WatermarkPosition");
                for (int i = 0; i < 3; i++)
                {
                    Misc.gUseWaterMark[i] = GetSettingsBool(mset, "UseWaterMark" + i.ToString());
                }
                Misc.gFillFrame = GetSettingsBool(mset, "WMFullFrame");

                Setting = GetSettingsString(mset, "WaterMarkFile");
                // An empty stored watermark file or text keeps the value already in Misc rather
                // than clearing it.
                if (Setting.Length > 0) Misc.gWaterMarkFile = Setting;

                Setting = GetSettingsString(mset, "WaterMarkText0");
                if (Setting.Length > 0) Misc.gWaterMarkText[0] = Setting;
                Misc.gWaterMarkTextPos[0] = GetSettingsInt32(mset, "WaterMarkTextPos0");

                Setting = GetSettingsString(mset, "WaterMarkText1");
                if (Setting.Length > 0) Misc.gWaterMarkText[1] = Setting;
                Misc.gWaterMarkTextPos[1] = GetSettingsInt32(mset, "WaterMarkTextPos1");

                Misc.gKeyType = GetSettingsInt32(mset, "KeyType");

                Misc.gTcBurnIn[0] = GetSettingsInt32(mset, "TcBurnIn1");
                Misc.gTcBurnIn[1] = GetSettingsInt32(mset, "TcBurnIn2");
                Misc.gTcBurnInPos[0] = GetSettingsInt32(mset, "TcBurnInPos1");
                Misc.gTcBurnInPos[1] = GetSettingsInt32(mset, "TcBurnInPos2");
                Misc.gShowFrames[0] = GetSettingsBool(mset, "ShowFrames1");
                Misc.gShowFrames[1] = GetSettingsBool(mset, "ShowFrames2");

                Misc.gStorageRoot = GetSettingsString(mset, "StoragePath");
                Misc.gTemplateNaming = GetSettingsBool(mset, "TemplateNaming");
                Misc.gParent.Rec[0].GangRecord.Checked = GetSettingsBool(mset, "GangRecord");
                Misc.LtcReaderVisible = GetSettingsBool(mset, "ShowLTC");

                for (int i = 0; i < 3; i++)
                {
                    Misc.gFieldOnOff[i] = GetSettingsBool(mset, "ClipNameFieldOnOff" + i.ToString());
                    Setting = GetSettingsString(mset, "ClipNameField" + i.ToString());
                    // Empty field labels fall back to Act, Scene and Take for positions 0, 1 and
                    // 2.
                    if (String.IsNullOrEmpty(Setting))
                    {
                        if (i == 0) Setting = "Act";
                        if (i == 1) Setting = "Scene";
                        if (i == 2) Setting = "Take";
                    }
                    Misc.gFieldText[i] = Setting;

                    // The channel names and the LTC audio flag do not depend on i, so each pass of
                    // the loop stores the same values again.
                    Misc.gChanName[0] = GetSettingsString(mset, "ChanName0");
                    if (String.IsNullOrEmpty(Misc.gChanName[0]))
                    {
                        Misc.gChanName[0] = "Rec 1";
                    }

                    Misc.gChanName[1] = GetSettingsString(mset, "ChanName1");
                    if (String.IsNullOrEmpty(Misc.gChanName[1]))
                    {
                        Misc.gChanName[1] = "Rec 2";
                    }

                    Misc.gLtcAud = GetSettingsBool(mset, "LTCAud");
                }

                Misc.IntelBitRate = GetSettingsInt32(mset, "IntelBitRate");
                // The bit rate is kept between 3 and 6. A missing value (0) becomes 4, and 7
                // becomes 6.
                if (Misc.IntelBitRate < 3) Misc.IntelBitRate = 4;
                if (Misc.IntelBitRate > 6) Misc.IntelBitRate = 6;

                Misc.x264Quality = GetSettingsInt32(mset, "x264Quality");
                // The quality is kept between 1 and 37. A missing value (0) becomes 36, and 40
                // becomes 37.
                if (Misc.x264Quality < 1) Misc.x264Quality = 36;
                if (Misc.x264Quality > 37) Misc.x264Quality = 37;

                Misc.ChanNameInFront = GetSettingsBool(mset, "ChanNameFront");
                Misc.DateTimeInClipName = GetSettingsBool(mset, "DateTimeInClipName");

                // Runs last, after StoragePath has been loaded into gStorageRoot.
                Misc.FixStorageRoot();
            }

        }

        /// <summary>
        /// Restores only the three clip name counters from the settings file, separately from
        /// GetSettings and without taking the save lock. A stored 0 or a missing element leaves a
        /// counter unchanged. A number outside an up-down control's Minimum or Maximum makes the
        /// Value setter throw ArgumentOutOfRangeException, which is not caught here.
        /// </summary>
        public static void GetActSceneTake()
        {
            if (!File.Exists(SettingsFilename)) return;
            XDocument xDoc = null;
            try
            {
                xDoc = XDocument.Load(SettingsFilename);
                if (xDoc == null) return;
            }
            catch { return; }

            XElement mset;
            try
            {
                mset = xDoc.Descendants("Settings").FirstOrDefault();
            }
            catch { return; }

            for (int i = 0; i < 3; i++)
            {
                int number = GetSettingsInt32(mset, "ClipNameNumber" + i.ToString());
                if (number != 0)
                {
                    if (i == 0) Misc.gParent.FieldUpDown1.Value = number;
                    if (i == 1) Misc.gParent.FieldUpDown2.Value = number;
                    if (i == 2) Misc.gParent.FieldUpDown3.Value = number;
                }
            }

        }

    }
}
