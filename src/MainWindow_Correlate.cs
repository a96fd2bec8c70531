/*
 * Assigns every record a column index by building an ordered list of non-overlapping time windows.
 * Boot and ReadyBoost records are merged first, so a ReadyBoost event falling inside a boot shares
 * that boot's window, then defrag, shutdown, standby and resume windows are inserted. Each
 * record's index is the position of the first window that contains or follows its start time, and
 * the window count becomes the number of chart columns. The click handlers and CSV export rely on
 * these indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WhatsMyBoot;

namespace WhatsMyBoot
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Rebuilds CE_List and reassigns all indexes; each stage has its own try, so a failing
        /// stage shows a message box and the later stages still run with whatever windows exist.
        /// </summary>
        private int Do_Correlation()
        {
            int CorrCnt = 0;

            try
            {
                // A fresh list, so windows from earlier runs never leak into this one.
                CE_List = new List<CorrelatedEvent>();

                // Resets every index to −1 first, so a record the later stages skip keeps −1
                // instead of an old column.
                foreach (ToBootElement toBootElement in c_list_elToBoot)
                {
                    toBootElement.element.Correleation = -1;
                }
                foreach (RBElement rbElement in c_list_elRB)
                {
                    rbElement.element.Correleation = -1;
                }
                foreach (DFElement dfElement in c_list_elDF)
                {
                    dfElement.element.Correleation = -1;
                }
                foreach (ToShutdownElement STElement in c_list_elToShutdown)
                {
                    STElement.element.Correleation = -1;
                }

                foreach (ToStandbyResumeElement STSBElement in c_list_elToStandby)
                {
                    STSBElement.element.CorreleationDown = -1;
                    STSBElement.element.CorreleationUp = -1;
                }




                // The merge is skipped only when both lists are empty; iRB and iBoot are cursors
                // that move forward through each list.
                bool bFinished = (c_list_elRB.Count == 0) && (c_list_elToBoot.Count == 0);
                int iBoot = 0;
                int iRB = 0;

                try
                {
                    while (!bFinished)
                    {
                        int compResult;
                        // CompareTimes reports whether the current ReadyBoost time is before (−1),
                        // inside (0) or after (1) the current boot window. When one list is empty,
                        // the choice is forced toward the other list.
                        if ((c_list_elRB.Count > 0) && (c_list_elToBoot.Count > 0))
                        {
                            compResult = CompareTimes(c_list_elRB[iRB].element.EventTime,
                                                                  c_list_elToBoot[iBoot].element.BootStartTime,
                                                                  c_list_elToBoot[iBoot].element.BootEndTime);
                        }
                        else if (c_list_elRB.Count == 0)
                            compResult = 1;
                        else
                            compResult = -1;
                        switch (compResult)
                        {
                            // The ReadyBoost event precedes the boot, so it gets its own
                            // zero-length window.
                            case -1:
                                AddToCE_List(new CorrelatedEvent(c_list_elRB[iRB].element.EventTime, c_list_elRB[iRB].element.EventTime));
                                iRB++;

                                break;
                            // The ReadyBoost event lies inside the boot. Both are added; the boot
                            // window then lands before or absorbs the point window, so
                            // GetCorrWindow later gives the ReadyBoost record the boot's column.
                            // For a boot 10:00–10:02 and ReadyBoost at 10:01, both get the same
                            // index.
                            case 0:
                                AddToCE_List(new CorrelatedEvent(c_list_elRB[iRB].element.EventTime, c_list_elRB[iRB].element.EventTime));
                                AddToCE_List(new CorrelatedEvent(c_list_elToBoot[iBoot].element.BootStartTime, c_list_elToBoot[iBoot].element.BootEndTime));
                                iRB++;
                                iBoot++;
                                break;
                            // The boot ends before the ReadyBoost event, so only the boot is added
                            // and the ReadyBoost record is compared with the next boot.
                            case 1:


                                AddToCE_List(new CorrelatedEvent(c_list_elToBoot[iBoot].element.BootStartTime, c_list_elToBoot[iBoot].element.BootEndTime));
                                iBoot++;
                                break;
                        }
                        // Once either list runs out, the rest of the other is added directly and
                        // its cursor moved to the end, which ends the loop.
                        if (iBoot >= c_list_elToBoot.Count)
                        {
                            if (iRB < c_list_elRB.Count)
                            {
                                for (int ii = iRB; ii < c_list_elRB.Count; ii++)
                                {
                                    AddToCE_List(new CorrelatedEvent(c_list_elRB[ii].element.EventTime, c_list_elRB[ii].element.EventTime));
                                }
                                iRB = c_list_elRB.Count;
                            }
                        }
                        if (iRB >= c_list_elRB.Count)
                        {
                            if (iBoot < c_list_elToBoot.Count)
                            {
                                for (int ii = iBoot; ii < c_list_elToBoot.Count; ii++)
                                {
                                    AddToCE_List(new CorrelatedEvent(c_list_elToBoot[ii].element.BootStartTime, c_list_elToBoot[ii].element.BootEndTime));
                                }
                                iBoot = c_list_elToBoot.Count;
                            }
                        }

                        if ((iBoot >= c_list_elToBoot.Count) && (iRB >= c_list_elRB.Count))
                        {
                            bFinished = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 1 Error");
                }

                // Defrag runs contribute their full start-to-end window.
                try
                {
                    foreach (DFElement DFe in c_list_elDF)
                    {
                        AddToCE_List(new CorrelatedEvent(DFe.element.StartTime, DFe.element.EndTime));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 2 Error");
                }
                try
                {
                    foreach (ToShutdownElement STe in c_list_elToShutdown)
                    {
                        AddToCE_List(new CorrelatedEvent(STe.element.ShutdownStartTime, STe.element.ShutdownEndTime));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 3 Error");
                }
                try
                {
                    // Each standby record adds two windows, suspend and resume, which become
                    // separate columns unless they overlap existing windows.
                    foreach (ToStandbyResumeElement SSe in c_list_elToStandby)
                    {
                        AddToCE_List(new CorrelatedEvent(SSe.element.StandbyStartTime, SSe.element.StandbyEndTime));
                        AddToCE_List(new CorrelatedEvent(SSe.element.ResumeStartTime, SSe.element.ResumeEndTime));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 4 Error");
                }

                // With all windows in place, each record's start time is mapped to a column;
                // standby records get one index for suspend and one for resume.
                try
                {
                    foreach (ToBootElement toBootElement in c_list_elToBoot)
                    {
                        toBootElement.element.Correleation = GetCorrWindow(toBootElement.element.BootStartTime);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 6 Error");
                }
                try
                {
                    foreach (RBElement rbElement in c_list_elRB)
                    {
                        rbElement.element.Correleation = GetCorrWindow(rbElement.element.EventTime);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 7 Error");
                }
                try
                {
                    foreach (DFElement DFelement in c_list_elDF)
                    {
                        DFelement.element.Correleation = GetCorrWindow(DFelement.element.StartTime);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 8 Error");
                }
                try
                {
                    foreach (ToShutdownElement STelement in c_list_elToShutdown)
                    {
                        STelement.element.Correleation = GetCorrWindow(STelement.element.ShutdownStartTime);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 9 Error");
                }
                try
                {
                    foreach (ToStandbyResumeElement STSBelement in c_list_elToStandby)
                    {
                        STSBelement.element.CorreleationDown = GetCorrWindow(STSBelement.element.StandbyStartTime);
                        STSBelement.element.CorreleationUp = GetCorrWindow(STSBelement.element.ResumeStartTime);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Correlation Part 10 Error");
                }





                // The window count is the column count; it stays 0 if the outer try fails before
                // this line.
                CorrCnt = CE_List.Count;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Correlation Error");
            }
            return CorrCnt;
        }

        /// <summary>
        /// Inserts a window keeping CE_List ordered by start. A window whose start falls inside an
        /// existing window is dropped, so overlapping events merge into the earlier one's column.
        /// </summary>
        private void AddToCE_List(CorrelatedEvent cor)
        {
            int ii = 0;
            foreach (CorrelatedEvent CE in CE_List)
            {
                // Only the new window's start is compared; its end can reach past the next
                // window's start without any change.
                int res = CompareTimes(cor.start, CE.start, CE.end);
                if (res < 0)
                {
                    CE_List.Insert(ii, cor);
                    return;
                }
                // Start inside an existing window: nothing is inserted, and records in that span
                // map to the existing window.
                if (res == 0)
                {
                    return;
                }
                ii++;
            }
            // Starts after every existing window, so it goes at the end.
            CE_List.Add(cor);

        }
        /// <summary>
        /// Returns the index of the first window whose end is not before the given time; a time in
        /// a gap maps to the next window. With windows 10:00–10:01 and 11:00–11:02, a time of 10:30
        /// or 11:00 gives 1; a time after all windows gives Count.
        /// </summary>
        private int GetCorrWindow(DateTime start)
        {
            int cor = 0;
            foreach (CorrelatedEvent CE in CE_List)
            {
                int res = CompareTimes(start, CE.start, CE.end);
                if (res <= 0)
                {
                    return cor;
                }
                cor++;
            }
            return cor;
        }

        /// <summary>
        /// Three-way test against an inclusive range: −1 before compStart, 0 within [compStart,
        /// compEnd] including both ends, 1 after compEnd.
        /// </summary>
        private int CompareTimes(DateTime testTime, DateTime compStart, DateTime compEnd)
        {
            if (testTime.CompareTo(compStart) < 0)
            {
                return -1;
            }
            if (testTime.CompareTo(compEnd) <= 0)
                return 0;
            return 1;

        }
    }

}
