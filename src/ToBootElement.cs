/*
 * Collects the Data values of one boot record from XML nodes into a mutable struct and renders
 * them as text for display. A caller creates a ToBootElement, whose constructor zeroes every
 * field, then passes nodes one at a time to AddNode, which picks out Data nodes by their single
 * Name attribute and parses the inner text into the matching field. Once filled, the record can be
 * shown as a fixed-width summary row under the header from FormatHeaderAll, via FormatAll, or as
 * one TextBlock per field in a WPF ListBox via FormatDetail. All state lives in the public element
 * struct, which callers may read and write directly.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Xml;

namespace WhatsMyBoot
{
    /// <summary>
    /// Mutable value type, so assigning it to another variable or passing it by value copies every
    /// field; changes made to such a copy do not reach the ToBootElement holding the original.
    /// </summary>
    public struct _ToBootElement
    {
        /// <summary>
        /// Versions and instance numbers are parsed from text as 32-bit values and shown unchanged
        /// by FormatDetail.
        /// </summary>
        public UInt64 BootTsVersion;
        public DateTime BootStartTime;
        public DateTime BootEndTime;
        public UInt64 SystemBootInstance;
        public UInt64 UserBootInstance;

        /// <summary>
        /// The counters from here on are filled by AddNode; FormatDetail shows the time fields it
        /// lists divided by 1000 with a sec suffix, so they are held as thousandths of a second.
        /// </summary>
        public UInt64 BootTime;
        public UInt64 MainPathBootTime;
        public UInt64 BootKernelInitTime;
        public UInt64 BootDriverInitTime;
        public UInt64 BootDevicesInitTime;
        public UInt64 BootPrefetchInitTime;
        /// <summary>
        /// The only field AddNode parses with Convert.ToUInt64, so it accepts the full 64-bit
        /// range; every other unsigned counter here is parsed as 32-bit.
        /// </summary>
        public UInt64 BootPrefetchBytes;
        public UInt64 BootAutoChkTime;
        public UInt64 BootSmssInitTime;
        public UInt64 BootCriticalServicesInitTime;
        public UInt64 BootUserProfileProcessingTime;
        public UInt64 BootMachineProfileProcessingTime;
        public UInt64 BootExplorerInitTime;
        public UInt64 BootNumStartupApps;
        public UInt64 BootPostBootTime;
        /// <summary>
        /// Booleans stay false unless a matching Data node supplies True; FormatDetail prints them
        /// as True or False.
        /// </summary>
        public bool BootIsRebootAfterInstall;
        /// <summary>
        /// Bit fields are kept as plain numbers; FormatDetail prints them in decimal, so a value
        /// with bits 0 and 2 set appears as 5 rather than as separate flags.
        /// </summary>
        public UInt64 BootRootCauseStepImprovementBits;
        public UInt64 BootRootCauseGradualImprovementBits;
        /// <summary>
        /// The field names spell Degredation while AddNode matches incoming names spelled
        /// Degradation, so renaming these fields does not change which input is recognised.
        /// </summary>
        public UInt64 BootRootCauseStepDegredationBits;
        public UInt64 BootRootCauseGradualDegredationBits;
        public bool BootIsDegredation;
        public bool BootIsStepDegredation;
        public bool BootIsGradualDegredation;
        public UInt64 BootImprovementDelta;
        public UInt64 BootDegredationDelta;
        public bool BootIsRootCauseIdentified;
        public UInt64 OSLoaderDuration;
        public UInt64 BootPNPInitStartTimeMS;
        public UInt64 BootPNPInitDuration;
        public UInt64 OtherKernelInitDuration;
        public UInt64 SystemPNPInitStartTimeMS;
        public UInt64 SystemPNPInitDuration;
        public UInt64 SessionInitStartTimeMS;
        public UInt64 Session0InitDuration;
        public UInt64 Session1InitDuration;
        public UInt64 SessionInitOtherDuration;
        public UInt64 WinLogonStartTimeMS;
        public UInt64 OtherLogonInitActivityDuration;
        public UInt64 UserLogonWaitDuration;
        /// <summary>
        /// Overwritten by every AddNode call with the level passed in; the constructor starts it at
        /// 4.
        /// </summary>
        public Int64 Level;
        /// <summary>
        /// Starts at -1 and no method of ToBootElement changes it, so any other value has to be
        /// written by the caller through element.
        /// </summary>
        public Int64 Correleation;

    }

    /// <summary>
    /// Owns one _ToBootElement, fills it from XML Data nodes and turns it into display text or
    /// ListBox rows.
    /// </summary>
    public class ToBootElement
    {
        /// <summary>
        /// A public field rather than a property, so callers can assign element.SomeField directly
        /// and the write lands in this object's struct; through a property getter they would be
        /// modifying a temporary copy, which C# rejects.
        /// </summary>
        public _ToBootElement element;

        /// <summary>
        /// Sets every field explicitly although a new struct field is already zero; the only
        /// non-zero defaults are Level 4 and Correleation -1.
        /// </summary>
        public ToBootElement()
        {
            element.BootTsVersion = 0;
            // DateTime(0) equals DateTime.MinValue; it remains the value when no BootStartTime or
            // BootEndTime node arrives or when its text cannot be parsed.
            element.BootStartTime = new DateTime(0);
            element.BootEndTime = new DateTime(0);
            element.SystemBootInstance = 0;
            element.UserBootInstance = 0;

            element.BootTime = 0;
            element.MainPathBootTime = 0;
            element.BootKernelInitTime = 0;
            element.BootDriverInitTime = 0;
            element.BootDevicesInitTime = 0;
            element.BootPrefetchInitTime = 0;
            element.BootPrefetchBytes = 0;
            element.BootAutoChkTime = 0;
            element.BootSmssInitTime = 0;
            element.BootCriticalServicesInitTime = 0;
            element.BootUserProfileProcessingTime = 0;
            element.BootMachineProfileProcessingTime = 0;
            element.BootExplorerInitTime = 0;
            element.BootNumStartupApps = 0;
            element.BootPostBootTime = 0;
            element.BootIsRebootAfterInstall = false;
            element.BootRootCauseStepImprovementBits = 0;
            element.BootRootCauseGradualImprovementBits = 0;
            element.BootRootCauseStepDegredationBits = 0;
            element.BootRootCauseGradualDegredationBits = 0;
            element.BootIsDegredation = false;
            element.BootIsStepDegredation = false;
            element.BootIsGradualDegredation = false;
            element.BootImprovementDelta = 0;
            element.BootDegredationDelta = 0;
            element.BootIsRootCauseIdentified = false;
            element.OSLoaderDuration = 0;
            element.BootPNPInitStartTimeMS = 0;
            element.BootPNPInitDuration = 0;
            element.OtherKernelInitDuration = 0;
            element.SystemPNPInitStartTimeMS = 0;
            element.SystemPNPInitDuration = 0;
            element.SessionInitStartTimeMS = 0;
            element.Session0InitDuration = 0;
            element.Session1InitDuration = 0;
            element.SessionInitOtherDuration = 0;
            element.WinLogonStartTimeMS = 0;
            element.OtherLogonInitActivityDuration = 0;
            element.UserLogonWaitDuration = 0;

            element.Level = 4;
            element.Correleation = -1;
        }

        /// <summary>
        /// Feeds one XML node into the record; call it once per node, in any order. Nodes that are
        /// not Data elements with exactly one attribute named Name, and Name values with no
        /// matching case, leave the fields untouched. If the same Name arrives twice, the later
        /// call overwrites the earlier value. Numeric and boolean parse errors are not caught here
        /// and reach the caller, leaving fields set by earlier calls as they were.
        /// </summary>
        public void AddNode(XmlNode n, Int64 Level)
        {  
            // Level is updated before any filtering, so even an ignored node changes it; after a
            // series of calls it holds the value from the last call.
            element.Level = Level;
            if (n.Name.Equals("Data"))
            {
                // Requiring exactly one attribute means a Data node that carries extra attributes
                // is skipped even when one of them is Name.
                if (n.Attributes.Count == 1)
                {
                    if (n.Attributes[0].Name.Equals("Name"))
                    {
                        // The string switch is ordinal and case-sensitive, so a Name such as
                        // boottime would not match the BootTime case.
                        switch (n.Attributes[0].Value)
                        {
                            #region BootInfo
                            case "BootTsVersion":
                                {
                                    // Convert.ToUInt32 accepts decimal text from 0 to 4294967295
                                    // and widens into the 64-bit field; text such as 4294967296 or
                                    // -1 throws OverflowException, and non-numeric or empty text
                                    // throws FormatException, both propagating to the caller.
                                    element.BootTsVersion = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootStartTime":
                                {
                                    // Date text that Convert.ToDateTime cannot parse under the
                                    // current culture is swallowed, so the field keeps its
                                    // previous value, DateTime.MinValue if nothing set it earlier,
                                    // and the caller can carry on with other nodes.
                                    try
                                    {
                                        element.BootStartTime = Convert.ToDateTime(n.InnerText);
                                    }
                                    catch
                                    {
                                    }
                                    break;
                                }

                            case "BootEndTime":
                                {
                                    try
                                    {
                                        element.BootEndTime = Convert.ToDateTime(n.InnerText);
                                    }
                                    catch
                                    {
                                    }
                                    break;
                                }

                            case "SystemBootInstance":
                                {
                                    element.SystemBootInstance = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "UserBootInstance":
                                {
                                    element.UserBootInstance = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootTime":
                                {
                                    element.BootTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "MainPathBootTime":
                                {
                                    element.MainPathBootTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootKernelInitTime":
                                {
                                    element.BootKernelInitTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootDriverInitTime":
                                {
                                    element.BootDriverInitTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootDevicesInitTime":
                                {
                                    element.BootDevicesInitTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootPrefetchInitTime":
                                {
                                    element.BootPrefetchInitTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootPrefetchBytes":
                                {
                                    // Parsed as 64-bit, so byte counts above 4294967295, for
                                    // example 6000000000, are kept intact.
                                    element.BootPrefetchBytes = Convert.ToUInt64(n.InnerText);
                                    break;
                                }

                            case "BootAutoChkTime":
                                {
                                    element.BootAutoChkTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootSmssInitTime":
                                {
                                    element.BootSmssInitTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }
                            case "BootCriticalServicesInitTime":
                                {
                                    element.BootCriticalServicesInitTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootUserProfileProcessingTime":
                                {
                                    element.BootUserProfileProcessingTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }
                            case "BootMachineProfileProcessingTime":
                                {
                                    element.BootMachineProfileProcessingTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }
                            case "BootExplorerInitTime":
                                {
                                    element.BootExplorerInitTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }
                            case "BootNumStartupApps":
                                {
                                    element.BootNumStartupApps = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootPostBootTime":
                                {
                                    element.BootPostBootTime = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootIsRebootAfterInstall":
                                {
                                    // Convert.ToBoolean accepts only True or False text, ignoring
                                    // case and surrounding white space; text such as 1 throws
                                    // FormatException to the caller.
                                    element.BootIsRebootAfterInstall = Convert.ToBoolean(n.InnerText);
                                    break;
                                }

                            case "BootRootCauseStepImprovementBits":
                                {
                                    element.BootRootCauseStepImprovementBits = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootRootCauseGradualImprovementBits":
                                {
                                    element.BootRootCauseGradualImprovementBits = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootRootCauseStepDegradationBits":
                                {
                                    element.BootRootCauseStepDegredationBits = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootRootCauseGradualDegradationBits":
                                {
                                    element.BootRootCauseGradualDegredationBits = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootIsDegradation":
                                {
                                    element.BootIsDegredation = Convert.ToBoolean(n.InnerText);
                                    break;
                                }

                            case "BootIsStepDegradation":
                                {
                                    element.BootIsStepDegredation = Convert.ToBoolean(n.InnerText);
                                    break;
                                }

                            case "BootIsGradualDegradation":
                                {
                                    element.BootIsGradualDegredation = Convert.ToBoolean(n.InnerText);
                                    break;
                                }

                            case "BootImprovementDelta":
                                {
                                    // The delta is unsigned and parsed as 32-bit, so negative text
                                    // throws OverflowException instead of being stored.
                                    element.BootImprovementDelta = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootDegradationDelta":
                                {
                                    element.BootDegredationDelta = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootIsRootCauseIdentified":
                                {
                                    element.BootIsRootCauseIdentified = Convert.ToBoolean(n.InnerText);
                                    break;
                                }

                            case "OSLoaderDuration":
                                {
                                    element.OSLoaderDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            // Despite its MS suffix this value is parsed like the durations, and
                            // FormatDetail also divides it by 1000 for display.
                            case "BootPNPInitStartTimeMS":
                                {
                                    element.BootPNPInitStartTimeMS = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "BootPNPInitDuration":
                                {
                                    element.BootPNPInitDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "OtherKernelInitDuration":
                                {
                                    element.OtherKernelInitDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "SystemPNPInitStartTimeMS":
                                {
                                    element.SystemPNPInitStartTimeMS = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "SystemPNPInitDuration":
                                {
                                    element.SystemPNPInitDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "SessionInitStartTimeMS":
                                {
                                    element.SessionInitStartTimeMS = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "Session0InitDuration":
                                {
                                    element.Session0InitDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "Session1InitDuration":
                                {
                                    element.Session1InitDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "SessionInitOtherDuration":
                                {
                                    element.SessionInitOtherDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "WinLogonStartTimeMS":
                                {
                                    element.WinLogonStartTimeMS = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "OtherLogonInitActivityDuration":
                                {
                                    element.OtherLogonInitActivityDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }

                            case "UserLogonWaitDuration":
                                {
                                    element.UserLogonWaitDuration = Convert.ToUInt32(n.InnerText);
                                    break;
                                }
                            #endregion

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Column titles for FormatAll: each title is padded with spaces to the width of the
        /// matching value plus its separator, 11, 11 and 12 characters, so rows line up beneath it
        /// in a fixed-width font.
        /// </summary>
        public string FormatHeaderAll()
        {
            return "Boot Time  " +
                  "PF Time    " +
                  "PF Bytes    " +
                  "Date and Time";
        }

        /// <summary>
        /// Builds one summary row: BootTime, BootPrefetchInitTime and BootPrefetchBytes padded with
        /// leading zeros to at least 10 digits, then the short date and short time of BootStartTime
        /// in the current culture. For example BootTime 45230 becomes 0000045230; a value longer
        /// than 10 digits is printed in full and pushes the later columns to the right.
        /// </summary>
        public string FormatAll()
        {
            return element.BootTime.ToString("D10") + " " +
                       element.BootPrefetchInitTime.ToString("D10") + " " +
                       element.BootPrefetchBytes.ToString("D10") + "  " +
                       element.BootStartTime.ToShortDateString() + " " +
                       element.BootStartTime.ToShortTimeString();
        }

        /// <summary>
        /// Appends one TextBlock per listed field to the given ListBox without clearing it first,
        /// so calling it twice shows every row twice. BootTime, MainPathBootTime, BootPostBootTime,
        /// OSLoaderDuration, SystemPNPInitDuration, SessionInitStartTimeMS and the start and end
        /// dates are not listed here.
        /// </summary>
        public void FormatDetail(ListBox lb)
        {
            // Any exception is swallowed and the method returns normally, leaving rows added
            // before the failure in the list.
            try
            {
                lb.Items.Add(TB("BootTsVersion                  ", element.BootTsVersion.ToString()));
                lb.Items.Add(TB("SystemBootInstance             ", element.SystemBootInstance.ToString()));
                lb.Items.Add(TB("UserBootInstance               ", element.UserBootInstance.ToString()));
                // The stored count is divided by 1000 as a double, so 2500 shows as 2.5 sec and
                // 1000 as 1 sec, with the decimal separator of the current culture.
                lb.Items.Add(TB("KernelInitTime                 ", ((double)element.BootKernelInitTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("DriverInitTime                 ", ((double)element.BootDriverInitTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("DevicesInitTime                ", ((double)element.BootDevicesInitTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("PrefetchInitTime               ", ((double)element.BootPrefetchInitTime / 1000).ToString() + " sec"));
                // Prefetch bytes are shown as the raw count, with no unit and no digit grouping.
                lb.Items.Add(TB("PrefetchBytes                  ", element.BootPrefetchBytes.ToString()));
                lb.Items.Add(TB("AutoChkTime                    ", ((double)element.BootAutoChkTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("SmssInitTime                   ", ((double)element.BootSmssInitTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("CriticalServicesInitTime       ", ((double)element.BootCriticalServicesInitTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("UserProfileProcessingTime      ", ((double)element.BootUserProfileProcessingTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("MachineProfileProcessingTime   ", ((double)element.BootMachineProfileProcessingTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("ExplorerInitTime               ", ((double)element.BootExplorerInitTime / 1000).ToString() + " sec"));
                lb.Items.Add(TB("NumStartupApps                 ", element.BootNumStartupApps.ToString()));
                lb.Items.Add(TB("IsRebootAfterInstall           ", (element.BootIsRebootAfterInstall).ToString()));
                // Root cause bit values print as decimal integers.
                lb.Items.Add(TB("RootCauseStepImprovementBits   ", element.BootRootCauseStepImprovementBits.ToString()));
                lb.Items.Add(TB("RootCauseGradualImprovementBits", element.BootRootCauseGradualImprovementBits.ToString()));
                lb.Items.Add(TB("RootCauseStepDegredationBits   ", element.BootRootCauseStepDegredationBits.ToString()));
                lb.Items.Add(TB("RootCauseGradualDegredationBits", element.BootRootCauseGradualDegredationBits.ToString()));
                lb.Items.Add(TB("IsDegredation                  ", (element.BootIsDegredation).ToString()));
                lb.Items.Add(TB("IsStepDegredation              ", (element.BootIsStepDegredation).ToString()));
                lb.Items.Add(TB("IsGradualDegredation           ", (element.BootIsGradualDegredation).ToString()));
                lb.Items.Add(TB("ImprovementDelta               ", element.BootImprovementDelta.ToString()));
                lb.Items.Add(TB("DegredationDelta               ", element.BootDegredationDelta.ToString()));
                lb.Items.Add(TB("IsRootCauseIdentified          ", (element.BootIsRootCauseIdentified).ToString()));
                // Start offsets ending in MS are also divided by 1000 with a sec suffix, so 1500
                // displays as 1.5 sec.
                lb.Items.Add(TB("PNPInitStartTimeMS             ", ((double)element.BootPNPInitStartTimeMS / 1000).ToString() + " sec"));
                lb.Items.Add(TB("PNPInitDuration                ", ((double)element.BootPNPInitDuration / 1000).ToString() + " sec"));
                lb.Items.Add(TB("OtherKernelInitDuration        ", ((double)element.OtherKernelInitDuration / 1000).ToString() + " sec"));
                lb.Items.Add(TB("SystemPNPInitStartTimeMS       ", ((double)element.SystemPNPInitStartTimeMS / 1000).ToString() + " sec"));
                lb.Items.Add(TB("Session0InitDuration           ", ((double)element.Session0InitDuration / 1000).ToString() + " sec"));
                lb.Items.Add(TB("Session1InitDuration           ", ((double)element.Session1InitDuration / 1000).ToString() + " sec"));
                lb.Items.Add(TB("SessionInitOtherDuration       ", ((double)element.SessionInitOtherDuration / 1000).ToString() + " sec"));
                lb.Items.Add(TB("WinLogonStartTimeMS            ", ((double)element.WinLogonStartTimeMS / 1000).ToString() + " sec"));
                lb.Items.Add(TB("OtherLogonInitActivityDuration ", ((double)element.OtherLogonInitActivityDuration / 1000).ToString() + " sec"));
                lb.Items.Add(TB("UserLogonWaitDuration          ", ((double)element.UserLogonWaitDuration / 1000).ToString() + " sec"));
            }
            catch
            {
            }

            return;
        }

        /// <summary>
        /// Joins a label and its value with one space into a new TextBlock; since the labels are
        /// padded to a common width, values start in the same column only when the list uses a
        /// fixed-width font.
        /// </summary>
        private TextBlock TB(string Label, string Value)
        {
            TextBlock tb = new TextBlock();

            tb.Text = Label + " " + Value;

            return tb;
        }

    }
}
