/*
 * Reads the chart data from Windows event logs: Diagnostics-Performance events 100, 200 and 300
 * for boot, shutdown and standby/resume, ReadyBoost event 1015, and Task Scheduler events 200 and
 * 201, paired into defrag runs. Each record is converted to XML; children of EventData are handed
 * to the record type's AddNode, and System children supply the level or creation time. Every
 * reader clears its list first and counts errors in c_ErrCount and c_ErrorDetail instead of
 * throwing, so an unavailable log simply leaves its list empty.
 */
using System;
using WhatsMyBoot;

namespace WhatsMyBoot
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Fills c_list_elToBoot with one ToBootElement per boot event; a record whose XML fails to
        /// parse is counted and skipped while the rest are still read.
        /// </summary>
        private void GenerateBootTimesData()
        {
            c_list_elToBoot.Clear();

            System.Diagnostics.Eventing.Reader.EventLogQuery eventsQuery = CreateQuery4EventId("Microsoft-Windows-Diagnostics-Performance/Operational", 100);

            System.Diagnostics.Eventing.Reader.EventLogReader eventLogReader;
            // Opening the reader is separated so a missing or inaccessible log returns with an
            // empty list, which the boot charts show as a red notice.
            try
            {
                eventLogReader = new System.Diagnostics.Eventing.Reader.EventLogReader(eventsQuery);
            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
                return;
            }

            try
            {
                // The loop disposes each record before reading the next; ReadEvent returns null at
                // the end of the log.
                for (System.Diagnostics.Eventing.Reader.EventRecord ev = eventLogReader.ReadEvent(); ev != null; ev.Dispose(), ev = eventLogReader.ReadEvent())
                {
                    try
                    {
                        ToBootElement toBoot = new ToBootElement();

                        System.Xml.XmlDocument ed = new System.Xml.XmlDocument();
                        ed.LoadXml(ev.ToXml());
                        System.Xml.XmlElement root = ed.DocumentElement;

                        // Default level 4 (Information) applies when the System block has no Level
                        // or it does not parse.
                        long level = 4;

                        if (root != null)
                        {
                            foreach (System.Xml.XmlNode node in root.ChildNodes)
                            {
                                // Windows event XML places System before EventData, so the level
                                // is known before the EventData nodes are passed on.
                                if (node.Name.Equals("System"))
                                {
                                    foreach (System.Xml.XmlNode snode in node.ChildNodes)
                                    {
                                        if (snode.Name.Equals("Level"))
                                        {
                                            try
                                            {
                                                level = Convert.ToInt32(snode.InnerText);
                                            }
                                            catch { }
                                        }
                                    }
                                }

                                else if (node.Name.Equals("EventData"))
                                {
                                    foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                    {
                                        // Each data field is passed to the record with the event's
                                        // level; which fields it keeps is decided by
                                        // ToBootElement.
                                        toBoot.AddNode(inode, level);
                                    }
                                }
                            }
                        }
                        // Added even when the XML had no root or no EventData.
                        c_list_elToBoot.Add(toBoot);
                    }
                    catch (Exception ex)
                    {
                        c_ErrCount++;
                        c_ErrorDetail += ex.Message + "\n";
                    }
                }
            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
            }
            finally
            {
                // Runs whether reading succeeded or not, releasing the query handle.
                eventLogReader.Dispose();
            }

        }

        /// <summary>
        /// Builds defrag runs in two passes: start events (ID 200) create DFElement records, then
        /// completion events (ID 201) are attached to the latest start that came before them in
        /// list order.
        /// </summary>
        private void GenerateDefragData()
        {

            c_list_elDF.Clear();

            try
            {
                System.Diagnostics.Eventing.Reader.EventLogQuery eventsQuery = CreateQuery4EventId("Microsoft-Windows-TaskScheduler/Operational", 200);
                System.Diagnostics.Eventing.Reader.EventLogQuery eventsQuery2 = CreateQuery4EventId("Microsoft-Windows-TaskScheduler/Operational", 201);

                using System.Diagnostics.Eventing.Reader.EventLogReader eventLogReader = new System.Diagnostics.Eventing.Reader.EventLogReader(eventsQuery);
                using System.Diagnostics.Eventing.Reader.EventLogReader eventLogReader2 = new System.Diagnostics.Eventing.Reader.EventLogReader(eventsQuery2);

                // Both readers are using declarations, so they are disposed when the method
                // returns; one exception here ends the whole method, keeping the runs already
                // added.
                for (System.Diagnostics.Eventing.Reader.EventRecord ev = eventLogReader.ReadEvent(); ev != null; ev.Dispose(), ev = eventLogReader.ReadEvent())
                {
                    // Placeholder time, replaced by the event's TimeCreated as the System block is
                    // read; since System comes before EventData, AddStartNode sees the real time.
                    System.DateTime dt = System.DateTime.Now;
                    DFElement DFe = new DFElement();
                    System.Xml.XmlDocument ed = new System.Xml.XmlDocument();
                    ed.LoadXml(ev.ToXml());
                    System.Xml.XmlElement root = ed.DocumentElement;

                    if (root != null)
                    {
                        foreach (System.Xml.XmlNode node in root.ChildNodes)
                        {
                            if (node.Name.Equals("EventData"))
                            {
                                foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                {
                                    // The record joins the list only when AddStartNode returns
                                    // true for one of its data fields.
                                    if (DFe.AddStartNode(inode, dt))
                                        c_list_elDF.Add(DFe);
                                }
                            }
                            else if (node.Name.Equals("System"))
                            {
                                foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                {
                                    if (inode.Name.Equals("TimeCreated"))
                                    {
                                        if (inode.Attributes.Count > 0)
                                        {
                                            foreach (System.Xml.XmlAttribute attr in inode.Attributes)
                                            {
                                                if (attr.Name.Equals("SystemTime"))
                                                {
                                                    try
                                                    {
                                                        dt = Convert.ToDateTime(attr.Value);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        c_ErrCount++;
                                                        c_ErrorDetail += ex.Message + "\n";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Completion pass: the event's own TimeCreated is used, or the current time if it
                // is missing.
                for (System.Diagnostics.Eventing.Reader.EventRecord ev = eventLogReader2.ReadEvent(); ev != null; ev.Dispose(), ev = eventLogReader2.ReadEvent())
                {
                    System.DateTime dt = ev.TimeCreated ?? System.DateTime.Now;
                    DFElement DFe = null;
                    // The loop keeps overwriting DFe, so it ends with the last start in list order
                    // whose StartTime is at or before the completion time.
                    foreach (DFElement DFstart in c_list_elDF)
                    {
                        if (DFstart.element.StartTime <= dt)
                            DFe = DFstart;
                    }
                    // A completion with no earlier start is ignored.
                    if (DFe == null)
                        continue;

                    System.Xml.XmlDocument ed = new System.Xml.XmlDocument();
                    ed.LoadXml(ev.ToXml());
                    System.Xml.XmlElement root = ed.DocumentElement;

                    if (root != null)
                    {
                        foreach (System.Xml.XmlNode node in root.ChildNodes)
                        {
                            if (node.Name.Equals("EventData"))
                            {
                                foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                {
                                    // Every data field of the completion is given to the matched
                                    // run together with the completion time.
                                    DFe.AddEndNode(inode, dt);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
            }

        }

        /// <summary>
        /// Fills c_list_elRB with one RBElement per ReadyBoost event, taking its EventTime from the
        /// System TimeCreated attribute. There is no per-record try, so a failure ends reading and
        /// keeps the records already added.
        /// </summary>
        private void GenerateReadyBoostData()
        {
            c_list_elRB.Clear();

            try
            {
                System.Diagnostics.Eventing.Reader.EventLogQuery eventsQuery = CreateQuery4EventId("Microsoft-Windows-ReadyBoost/Operational", 1015);

                using System.Diagnostics.Eventing.Reader.EventLogReader eventLogReader = new System.Diagnostics.Eventing.Reader.EventLogReader(eventsQuery);
           

                for (System.Diagnostics.Eventing.Reader.EventRecord ev = eventLogReader.ReadEvent(); ev != null; ev.Dispose(), ev = eventLogReader.ReadEvent())
                {
                    // A record is added even if no TimeCreated is found; its EventTime then keeps
                    // whatever RBElement sets by default.
                    RBElement RBe = new RBElement();

                    System.Xml.XmlDocument ed = new System.Xml.XmlDocument();
                    ed.LoadXml(ev.ToXml());
                    System.Xml.XmlElement root = ed.DocumentElement;

                    if (root != null)
                    {
                        foreach (System.Xml.XmlNode node in root.ChildNodes)
                        {
                            if (node.Name.Equals("EventData"))
                            {
                                foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                {
                                    RBe.AddNode(inode);
                                }
                            }
                            else if (node.Name.Equals("System"))
                            {
                                foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                {
                                    if (inode.Name.Equals("TimeCreated"))
                                    {
                                        if (inode.Attributes.Count > 0)
                                        {
                                            foreach (System.Xml.XmlAttribute attr in inode.Attributes)
                                            {
                                                if (attr.Name.Equals("SystemTime"))
                                                {
                                                    try
                                                    {
                                                        // A time that fails to convert is counted and the
                                                        // record is still added.
                                                        RBe.element.EventTime = Convert.ToDateTime(attr.Value);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        c_ErrCount++;
                                                        c_ErrorDetail += ex.Message + "\n";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    c_list_elRB.Add(RBe);
                }

            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
            }

        }

        /// <summary>
        /// Fills c_list_elToShutdown from Diagnostics-Performance event 200, the same read pattern
        /// as the boot reader: level from System, fields passed to ToShutdownElement.AddNode, and
        /// bad records counted and skipped.
        /// </summary>
        private void GenerateShutdownTimesData()
        {
            c_list_elToShutdown.Clear();

            System.Diagnostics.Eventing.Reader.EventLogQuery eventsQuery = CreateQuery4EventId("Microsoft-Windows-Diagnostics-Performance/Operational", 200);

            System.Diagnostics.Eventing.Reader.EventLogReader eventLogReader;
            try
            {
                eventLogReader = new System.Diagnostics.Eventing.Reader.EventLogReader(eventsQuery);
            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
                return;
            }

            try
            {
                for (System.Diagnostics.Eventing.Reader.EventRecord ev = eventLogReader.ReadEvent(); ev != null; ev.Dispose(), ev = eventLogReader.ReadEvent())
                {
                    try
                    {
                        ToShutdownElement toST = new ToShutdownElement();

                        System.Xml.XmlDocument ed = new System.Xml.XmlDocument();
                        ed.LoadXml(ev.ToXml());
                        System.Xml.XmlElement root = ed.DocumentElement;

                        long level = 4;
                        if (root != null)
                        {
                            foreach (System.Xml.XmlNode node in root.ChildNodes)
                            {
                                if (node.Name.Equals("System"))
                                {
                                    foreach (System.Xml.XmlNode snode in node.ChildNodes)
                                    {
                                        if (snode.Name.Equals("Level"))
                                        {
                                            try
                                            {
                                                level = Convert.ToInt32(snode.InnerText);
                                            }
                                            catch { }
                                        }
                                    }
                                }

                                else if (node.Name.Equals("EventData"))
                                {
                                    foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                    {
                                        toST.AddNode(inode, level);
                                    }
                                }
                            }
                        }
                        // Added after the XML walk whether or not any data fields were recognised.
                        c_list_elToShutdown.Add(toST);
                    }
                    catch (Exception ex)
                    {
                        c_ErrCount++;
                        c_ErrorDetail += ex.Message + "\n";
                    }
                }
            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
            }
            finally
            {
                eventLogReader.Dispose();
            }

        }

        /// <summary>
        /// Fills c_list_elToStandby from Diagnostics-Performance event 300 with the same per-record
        /// pattern; both standby charts and the suspend and resume windows in Do_Correlation come
        /// from these records.
        /// </summary>
        private void GenerateStandbyTimesData()
        {

            c_list_elToStandby.Clear();

            System.Diagnostics.Eventing.Reader.EventLogQuery eventsQuery = CreateQuery4EventId("Microsoft-Windows-Diagnostics-Performance/Operational", 300);
            System.Diagnostics.Eventing.Reader.EventLogReader eventLogReader;
            try
            {
                eventLogReader = new System.Diagnostics.Eventing.Reader.EventLogReader(eventsQuery);
            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
                return;
            }

            try
            {
                for (System.Diagnostics.Eventing.Reader.EventRecord ev = eventLogReader.ReadEvent(); ev != null; ev.Dispose(), ev = eventLogReader.ReadEvent())
                {
                    try
                    {
                        ToStandbyResumeElement toST = new ToStandbyResumeElement();

                        System.Xml.XmlDocument ed = new System.Xml.XmlDocument();
                        ed.LoadXml(ev.ToXml());
                        System.Xml.XmlElement root = ed.DocumentElement;

                        long level = 4;
                        if (root != null)
                        {
                            foreach (System.Xml.XmlNode node in root.ChildNodes)
                            {
                                if (node.Name.Equals("System"))
                                {
                                    foreach (System.Xml.XmlNode snode in node.ChildNodes)
                                    {
                                        if (snode.Name.Equals("Level"))
                                        {
                                            try
                                            {
                                                level = Convert.ToInt32(snode.InnerText);
                                            }
                                            catch { }
                                        }
                                    }
                                }

                                else if (node.Name.Equals("EventData"))
                                {
                                    foreach (System.Xml.XmlNode inode in node.ChildNodes)
                                    {
                                        toST.AddNode(inode, level);
                                    }
                                }
                            }
                        }
                        // Each event becomes one record holding both its suspend and its resume
                        // times.
                        c_list_elToStandby.Add(toST);
                    }
                    catch (Exception ex)
                    {
                        c_ErrCount++;
                        c_ErrorDetail += ex.Message + "\n";
                    }
                }
            }
            catch (Exception ex)
            {
                c_ErrCount++;
                c_ErrorDetail += ex.Message + "\n";
            }
            finally
            {
                eventLogReader.Dispose();
            }
        }


    }
}
