/*
 * Holds the measurements of one standby (suspend) and resume cycle read from XML event data, and
 * shows the suspend and resume phase timings as text rows in two WPF list boxes. A new instance
 * starts with every counter at zero, every flag false, the four timestamps at DateTime.MinValue
 * and the two correlation values at -1. Callers pass XML nodes one at a time to AddNode, which
 * fills whichever field a Data node names, and then call FormatDetail to show the collected
 * values. All state lives in the single public element field, which both methods read and write.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Microsoft.Win32;

namespace WhatsMyBoot
{
    /// <summary>
    /// One instance collects one suspend/resume record. Nothing here resets it between records, so
    /// each record needs a fresh instance or previously parsed values carry over.
    /// </summary>
    public class ToStandbyResumeElement
    {
        /// <summary>
        /// Single store for every parsed value. It is public, so callers can read the parsed
        /// results or overwrite them directly without going through AddNode.
        /// </summary>
        public _ToStandbyElement element;

        /// <summary>
        /// Sets every field to a known default so that any value absent from the XML keeps that
        /// default. A missing duration therefore shows as "0 ms" in FormatDetail rather than an
        /// arbitrary value.
        /// </summary>
        public ToStandbyResumeElement()
        {
            element.StandbyTsVersion = 0;
            element.StandbyAppCount = 0;
            element.StandbyServicesCount = 0;
            element.StandbyDevicesCount = 0;
            // new DateTime(0) is tick zero, the same value as DateTime.MinValue. A timestamp still
            // equal to it was never set, or its text could not be parsed.
            element.StandbyStartTime = new DateTime(0);
            element.StandbyEndTime = new DateTime(0);
            element.StandbySuspendTotal = 0;
            element.StandbySuspendTotalChange = 0;
            element.StandbySuspendQueryApps = 0;
            element.StandbySuspendQueryAppsChange = 0;
            element.StandbySuspendQueryServices = 0;
            element.StandbySuspendQueryServicesChange = 0;
            element.StandbySuspendApps = 0;
            element.StandbySuspendAppsChange = 0;
            element.StandbySuspendServices = 0;
            element.StandbySuspendServicesChange = 0;
            element.StandbySuspendShowUI = 0;
            element.StandbySuspendShowUIChange = 0;
            element.StandbySuspendSuperfetchPageIn = 0;
            element.StandbySuspendSuperfetchPageInChange = 0;
            element.StandbySuspendWinlogon = 0;
            element.StandbySuspendWinlogonChange = 0;
            element.StandbySuspendLockPageableSections = 0;
            element.StandbySuspendLockPageableSectionsChange = 0;
            element.StandbySuspendPreSleepCallbacks = 0;
            element.StandbySuspendPreSleepCallbacksChange = 0;
            element.StandbySuspendSwapInWorkerThreads = 0;
            element.StandbySuspendSwapInWorkerThreadsChange = 0;
            element.StandbySuspendQueryDevices = 0;
            element.StandbySuspendQueryDevicesChange = 0;
            element.StandbySuspendFlushVolumes = 0;
            element.StandbySuspendFlushVolumesChange = 0;
            element.StandbySuspendSuspendDevices = 0;
            element.StandbySuspendSuspendDevicesChange = 0;
            element.StandbySuspendHibernateWrite = 0;
            element.StandbySuspendHibernateChange = 0;
            element.ResumeStartTime = new DateTime(0);
            element.ResumeEndTime = new DateTime(0);
            element.StandbyResumeTotal = 0;
            element.StandbyResumeHibernateRead = 0;
            element.StandbyResumeHibernateReadChange = 0;
            element.StandbyResumeS3BiosInitTime = 0;
            element.StandbyResumeS3BiosInitTimeChange = 0;
            element.StandbyResumeResumeDevices = 0;
            element.StandbyResumeResumeDevicesChange = 0;
            element.StandbyRootCauseDegredationGradual = 0;
            element.StandbyRootCauseImprovementGradual = 0;
            element.StandbyRootCauseDegredationStep = 0;
            element.StandbyRootCauseImprovementStep = 0;
            element.StandbyIsDegredation = false;
            element.StandbyIsTroubleshooterLaunched = false;
            element.StandbyIsRootCauseIdentified = false;
            // Level is overwritten by every AddNode call, so this zero survives only if AddNode is
            // never called.
            element.Level = 0;
            // The two correlation fields start at -1 rather than 0 like the other numbers. Neither
            // method here reads or changes them, so any other value must come from outside this
            // class.
            element.CorreleationDown = -1;
            element.CorreleationUp = -1;
        }

        /// <summary>
        /// Accepts one XML node. Only an element named "Data" whose single attribute is "Name"
        /// changes a measurement, and the attribute value picks the field. For example, &lt;Data
        /// Name="StandbySuspendTotal"&gt;1234&lt;/Data&gt; sets StandbySuspendTotal to 1234. If the
        /// same name arrives twice, the later value replaces the earlier one. Nodes of any other
        /// shape, or names not listed below, change nothing except Level.
        /// </summary>
        public void AddNode(XmlNode n, long Level)
        {
            // Runs before the shape check, so even a node that is ignored still updates Level.
            element.Level = Level;

            // The name test comes first and && short-circuits, so Attributes is only read for
            // nodes named "Data". Text nodes are named "#text", so this check fails before their
            // Attributes are read. A Data element with a second attribute of any kind is skipped
            // entirely.
            if (n.Name.Equals("Data") && n.Attributes.Count == 1 &&
                n.Attributes[0].Name.Equals("Name"))
            {
                // Matching below is case-sensitive and ordinal, so a value that differs only in
                // letter case falls through without effect.
                string name = n.Attributes[0].Value;
                switch (name)
                {
                    case "StandbyTsVersion":
                        // The counters and durations use Convert.ToUInt32. Empty text or
                        // non-numeric text throws FormatException, and a negative value or one
                        // above 4294967295 throws OverflowException. Unlike the timestamp cases,
                        // nothing here catches these, so they propagate to whoever called AddNode.
                        element.StandbyTsVersion = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyAppCount":
                        element.StandbyAppCount = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyServicesCount":
                        element.StandbyServicesCount = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyDevicesCount":
                        element.StandbyDevicesCount = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyStartTime":
                        // Convert.ToDateTime parses with the current culture. If the text cannot
                        // be read, the empty catch leaves the field at its previous value,
                        // DateTime.MinValue unless an earlier node set it.
                        try
                        {
                            element.StandbyStartTime = Convert.ToDateTime(n.InnerText);
                        }
                        catch { }
                        break;
                    case "StandbyEndTime":
                        try
                        {
                            element.StandbyEndTime = Convert.ToDateTime(n.InnerText);
                        }
                        catch { }
                        break;
                    case "StandbySuspendTotal":
                        element.StandbySuspendTotal = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendTotalChange":
                        // The "Change" values use Convert.ToInt32 instead of ToUInt32, so they may
                        // be negative. For example, "-50" stores -50, while the same text for a
                        // non-Change counter would throw OverflowException.
                        element.StandbySuspendTotalChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendQueryApps":
                        element.StandbySuspendQueryApps = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendQueryAppsChange":
                        element.StandbySuspendQueryAppsChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendQueryServices":
                        element.StandbySuspendQueryServices = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendQueryServicesChange":
                        element.StandbySuspendQueryServicesChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendApps":
                        element.StandbySuspendApps = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendAppsChange":
                        element.StandbySuspendAppsChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendServices":
                        element.StandbySuspendServices = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendServicesChange":
                        element.StandbySuspendServicesChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendShowUI":
                        element.StandbySuspendShowUI = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendShowUIChange":
                        element.StandbySuspendShowUIChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendSuperfetchPageIn":
                        element.StandbySuspendSuperfetchPageIn = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendSuperfetchPageInChange":
                        element.StandbySuspendSuperfetchPageInChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendWinlogon":
                        element.StandbySuspendWinlogon = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendWinlogonChange":
                        element.StandbySuspendWinlogonChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendLockPageableSections":
                        element.StandbySuspendLockPageableSections = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendLockPageableSectionsChange":
                        element.StandbySuspendLockPageableSectionsChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendPreSleepCallbacks":
                        element.StandbySuspendPreSleepCallbacks = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendPreSleepCallbacksChange":
                        element.StandbySuspendPreSleepCallbacksChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendSwapInWorkerThreads":
                        element.StandbySuspendSwapInWorkerThreads = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendSwapInWorkerThreadsChange":
                        element.StandbySuspendSwapInWorkerThreadsChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendQueryDevices":
                        element.StandbySuspendQueryDevices = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendQueryDevicesChange":
                        element.StandbySuspendQueryDevicesChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendFlushVolumes":
                        element.StandbySuspendFlushVolumes = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendFlushVolumesChange":
                        element.StandbySuspendFlushVolumesChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendSuspendDevices":
                        element.StandbySuspendSuspendDevices = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbySuspendSuspendDevicesChange":
                        element.StandbySuspendSuspendDevicesChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbySuspendHibernateWrite":
                        element.StandbySuspendHibernateWrite = Convert.ToUInt32(n.InnerText);
                        break;
                    // The XML name ends in "HibernateWriteChange", but the value goes into the
                    // field named StandbySuspendHibernateChange.
                    case "StandbySuspendHibernateWriteChange":
                        element.StandbySuspendHibernateChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "ResumeStartTime":
                        try
                        {
                            element.ResumeStartTime = Convert.ToDateTime(n.InnerText);
                        }
                        catch { }
                        break;
                    case "ResumeEndTime":
                        try
                        {
                            element.ResumeEndTime = Convert.ToDateTime(n.InnerText);
                        }
                        catch { }
                        break;
                    case "StandbyResumeTotal":
                        element.StandbyResumeTotal = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyResumeHibernateRead":
                        element.StandbyResumeHibernateRead = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyResumeHibernateReadChange":
                        element.StandbyResumeHibernateReadChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbyResumeS3BiosInitTime":
                        element.StandbyResumeS3BiosInitTime = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyResumeS3BiosInitTimeChange":
                        element.StandbyResumeS3BiosInitTimeChange = Convert.ToInt32(n.InnerText);
                        break;
                    case "StandbyResumeResumeDevices":
                        element.StandbyResumeResumeDevices = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyResumeResumeDevicesChange":
                        element.StandbyResumeResumeDevicesChange = Convert.ToInt32(n.InnerText);
                        break;
                    // The four root-cause cases match the XML spelling "Degradation", while the
                    // fields they fill are spelled "Degredation". Renaming either side breaks the
                    // match.
                    case "StandbyRootCauseDegradationGradual":
                        element.StandbyRootCauseDegredationGradual = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyRootCauseImprovementGradual":
                        element.StandbyRootCauseImprovementGradual = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyRootCauseDegradationStep":
                        element.StandbyRootCauseDegredationStep = Convert.ToUInt32(n.InnerText);
                        break;
                    case "StandbyRootCauseImprovementStep":
                        element.StandbyRootCauseImprovementStep = Convert.ToUInt32(n.InnerText);
                        break;
                    // Convert.ToBoolean accepts "True" or "False" in any letter case, ignoring
                    // surrounding whitespace. Text such as "1" or "0" throws FormatException,
                    // which is not caught here.
                    case "StandbyIsDegradation":
                        element.StandbyIsDegredation = Convert.ToBoolean(n.InnerText);
                        break;
                    case "StandbyIsTroubleshooterLaunched":
                        element.StandbyIsTroubleshooterLaunched = Convert.ToBoolean(n.InnerText);
                        break;
                    case "StandbyIsRootCauseIdentified":
                        element.StandbyIsRootCauseIdentified = Convert.ToBoolean(n.InnerText);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends rows to both list boxes and never clears them, so calling it twice on the same
        /// boxes lists every row twice. lbdown gets the suspend-phase durations and lbup gets the
        /// resume-phase durations. The Change values, timestamps, counts and root-cause fields are
        /// not shown. WPF controls belong to the thread that created them, so this must run on the
        /// UI thread.
        /// </summary>
        public void FormatDetail(ListBox lbdown, ListBox lbup)
        {
            // Each list box has its own try block. A failure while filling lbdown keeps the rows
            // already added, skips the rest of that block, and still lets the lbup rows be added.
            try
            {
                // Labels are padded with trailing spaces to a common width within each box, so the
                // values line up when the list uses a monospaced font. Changing a label's length
                // breaks that alignment.
                lbdown.Items.Add(TB("Total Time to Suspend/Hibernate  ", element.StandbySuspendTotal.ToString() + " ms"));
                lbdown.Items.Add(TB("Query   Apps Time                ", element.StandbySuspendQueryApps.ToString() + " ms"));
                lbdown.Items.Add(TB("Suspend Apps Time                ", element.StandbySuspendApps.ToString() + " ms"));
                lbdown.Items.Add(TB("Query   Services Time            ", element.StandbySuspendQueryServices.ToString() + " ms"));
                lbdown.Items.Add(TB("Suspend Services Time            ", element.StandbySuspendServices.ToString() + " ms"));
                lbdown.Items.Add(TB("Query   Devices Time             ", element.StandbySuspendQueryDevices.ToString() + " ms"));
                lbdown.Items.Add(TB("Suspend Devices Time             ", element.StandbySuspendSuspendDevices.ToString() + " ms"));
                lbdown.Items.Add(TB("Suspend Winlogon Time            ", element.StandbySuspendWinlogon.ToString() + " ms"));
                lbdown.Items.Add(TB("Lock Pageable Sections Time      ", element.StandbySuspendLockPageableSections.ToString() + " ms"));
                lbdown.Items.Add(TB("Prep Superfetch Time             ", element.StandbySuspendSuperfetchPageIn.ToString() + " ms"));
                lbdown.Items.Add(TB("Suspend SwapInWorkerThreads Time ", element.StandbySuspendSwapInWorkerThreads.ToString() + " ms"));
                lbdown.Items.Add(TB("Flush Files Time                 ", element.StandbySuspendFlushVolumes.ToString() + " ms"));
                lbdown.Items.Add(TB("Write Hiberfil Time              ", element.StandbySuspendHibernateWrite.ToString() + " ms"));
            }
            catch { }

            // Any exception here, such as a null lbup or a call from a thread that does not own
            // the control, is swallowed. The list then stays partly filled or empty with no error
            // reported.
            try
            {
                // Resume labels share a shorter common width than the suspend labels because they
                // are aligned only within lbup.
                lbup.Items.Add(TB("Total Time to Resume ", element.StandbyResumeTotal.ToString() + " ms"));
                lbup.Items.Add(TB("S3 Bios Init Time    ", element.StandbyResumeS3BiosInitTime.ToString() + " ms"));
                lbup.Items.Add(TB("Read Hiberfil Time   ", element.StandbyResumeHibernateRead.ToString() + " ms"));
                lbup.Items.Add(TB("Resume Devices Time  ", element.StandbyResumeResumeDevices.ToString() + " ms"));
            }
            catch { }
        }

        /// <summary>
        /// Wraps one label/value pair in a new TextBlock. A fresh element is created per row
        /// because a WPF element can have only one parent, so one TextBlock cannot be placed in a
        /// list twice.
        /// </summary>
        private TextBlock TB(string Label, string Value)
        {
            TextBlock tb = new TextBlock();
            // Adds one more space after the padded label, so "Total Time to Resume " and "850 ms"
            // become "Total Time to Resume  850 ms".
            tb.Text = Label + " " + Value;
            return tb;
        }
    }
}
