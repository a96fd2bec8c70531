/*
 * Tests that each element builder, fed an event's Data nodes one by one, fills its element's typed
 * fields, and that the defrag builder accepts only the scheduled defrag task. EventData turns
 * alternating name/value strings into those Data nodes. Utc gives the expected instants. Parsed
 * times are compared after ToUniversalTime because DateTime equality compares ticks and ignores
 * Kind, so the check holds whether the parsed value is kept as local or UTC time.
 */
using System;
using System.Xml;
using WhatsMyBoot;
using Xunit;

namespace WhatsMyBoot.Tests
{
    // Each test feeds the Data nodes of an event's EventData, shaped as EventRecord.ToXml() gives them,
    // to the element's own method the way MainWindow_ReadEventLogs.cs does.
    public class ElementTests
    {
        /// <summary>
        /// Task name the defrag tests treat as the match; any other path must be ignored.
        /// </summary>
        const string ScheduledDefrag = @"\Microsoft\Windows\Defrag\ScheduledDefrag";

        /// <summary>
        /// Takes names at even indexes and values at odd ones, so an odd count throws
        /// IndexOutOfRangeException at nameValues[i + 1]. Names and values are pasted into the
        /// markup as they are, so they must be text that is valid inside XML.
        /// </summary>
        static XmlNodeList EventData(params string[] nameValues)
        {
            string data = "";
            for (int i = 0; i < nameValues.Length; i += 2)
                data += "<Data Name='" + nameValues[i] + "'>" + nameValues[i + 1] + "</Data>";

            XmlDocument ed = new XmlDocument();
            // The default namespace puts every element in the event schema namespace, as in event
            // XML. The System Level node is present, but the tests pass the level to AddNode
            // separately.
            ed.LoadXml("<Event xmlns='http://schemas.microsoft.com/win/2004/08/events/event'><System><Level>2</Level></System>"
                + "<EventData>" + data + "</EventData></Event>");
            // No whitespace is written between the Data elements, so ChildNodes holds only them,
            // in input order; with no pairs the list is empty.
            return ed.DocumentElement["EventData"].ChildNodes;
        }

        /// <summary>
        /// Uses the same day as every test's date strings, so only the time of day differs between
        /// tests.
        /// </summary>
        static DateTime Utc(int hour, int minute, int second)
        {
            return new DateTime(2026, 12, 1, hour, minute, second, DateTimeKind.Utc);
        }

        #region Boot, event 100

        [Fact]
        public void BootParsesTimesPhasesPrefetchAndLevel()
        {
            ToBootElement toBoot = new ToBootElement();
            foreach (XmlNode inode in EventData(
                "BootTsVersion", "2",
                "BootStartTime", "2026-12-01T08:00:00.0000000Z",
                "BootEndTime", "2026-12-01T08:01:30.0000000Z",
                "BootTime", "42000",
                "MainPathBootTime", "20000",
                "BootPrefetchInitTime", "1500",
                "BootPrefetchBytes", "104857600",
                "BootPostBootTime", "15000",
                "BootIsRebootAfterInstall", "false",
                "OSLoaderDuration", "7000"))
            {
                // The second argument is the level; the test checks that element.Level equals it.
                toBoot.AddNode(inode, 2);
            }

            Assert.Equal(Utc(8, 0, 0), toBoot.element.BootStartTime.ToUniversalTime());
            Assert.Equal(Utc(8, 1, 30), toBoot.element.BootEndTime.ToUniversalTime());
            // The UL suffixes make these comparisons against unsigned 64-bit values.
            Assert.Equal(42000UL, toBoot.element.BootTime);
            Assert.Equal(7000UL, toBoot.element.OSLoaderDuration);
            Assert.Equal(20000UL, toBoot.element.MainPathBootTime);
            Assert.Equal(15000UL, toBoot.element.BootPostBootTime);
            Assert.Equal(1500UL, toBoot.element.BootPrefetchInitTime);
            Assert.Equal(104857600UL, toBoot.element.BootPrefetchBytes);
            Assert.Equal(2, toBoot.element.Level);
        }

        /// <summary>
        /// The event names spell Degradation while the element's members spell Degredation; this
        /// test pins the mapping between the two spellings.
        /// </summary>
        [Fact]
        public void BootParsesDegradationFromWindowsNames()
        {
            ToBootElement toBoot = new ToBootElement();
            foreach (XmlNode inode in EventData(
                "BootRootCauseStepDegradationBits", "4",
                "BootRootCauseGradualDegradationBits", "8",
                "BootIsDegradation", "true",
                "BootIsStepDegradation", "true",
                "BootIsGradualDegradation", "true",
                "BootDegradationDelta", "3100"))
            {
                toBoot.AddNode(inode, 3);
            }

            Assert.Equal(4UL, toBoot.element.BootRootCauseStepDegredationBits);
            Assert.Equal(8UL, toBoot.element.BootRootCauseGradualDegredationBits);
            Assert.True(toBoot.element.BootIsDegredation);
            Assert.True(toBoot.element.BootIsStepDegredation);
            Assert.True(toBoot.element.BootIsGradualDegredation);
            Assert.Equal(3100UL, toBoot.element.BootDegredationDelta);
        }

        /// <summary>
        /// An unparseable value must leave its field untouched and must not stop the nodes that
        /// follow from being read.
        /// </summary>
        [Fact]
        public void BootStartTimeThatIsNotADateKeepsDefaultAndLaterValuesParse()
        {
            ToBootElement toBoot = new ToBootElement();
            foreach (XmlNode inode in EventData(
                "BootStartTime", "not a date",
                "BootEndTime", "2026-12-01T08:01:30.0000000Z",
                "BootTime", "42000"))
            {
                toBoot.AddNode(inode, 4);
            }

            // Ticks 0 is the DateTime default. It is compared without conversion because nothing
            // was parsed into it.
            Assert.Equal(new DateTime(0), toBoot.element.BootStartTime);
            Assert.Equal(Utc(8, 1, 30), toBoot.element.BootEndTime.ToUniversalTime());
            Assert.Equal(42000UL, toBoot.element.BootTime);
        }

        #endregion

        #region Shutdown, event 200 and Standby/Resume, event 300

        [Fact]
        public void ShutdownParsesTimesDegradationAndNegativeChange()
        {
            ToShutdownElement toST = new ToShutdownElement();
            foreach (XmlNode inode in EventData(
                "ShutdownTsVersion", "2",
                "ShutdownStartTime", "2026-12-01T22:00:00.0000000Z",
                "ShutdownEndTime", "2026-12-01T22:00:12.0000000Z",
                "ShutdownTime", "12000",
                "ShutdownServicesTime", "3000",
                "ShutdownKernelTime", "900",
                "ShutdownRootCauseStepDegradationBits", "2",
                "ShutdownIsDegradation", "true",
                "ShutdownTimeChange", "-150"))
            {
                toST.AddNode(inode, 3);
            }

            Assert.Equal(Utc(22, 0, 0), toST.element.ShutdownStartTime.ToUniversalTime());
            Assert.Equal(Utc(22, 0, 12), toST.element.ShutdownEndTime.ToUniversalTime());
            Assert.Equal(12000UL, toST.element.ShutdownTime);
            Assert.Equal(3000UL, toST.element.ShutdownServicesTime);
            Assert.Equal(900UL, toST.element.ShutdownKernelTime);
            Assert.Equal(2UL, toST.element.ShutdownRootCauseStepDegredationBits);
            Assert.True(toST.element.ShutdownIsDegredation);
            // ShutdownTimeChange maps to ShutdowntimeChange, and -150 surviving shows that field
            // is signed, unlike the unsigned times.
            Assert.Equal(-150, toST.element.ShutdowntimeChange);
            Assert.Equal(3, toST.element.Level);
        }

        /// <summary>
        /// Several event names differ from their fields. StandbySuspendHibernateWriteChange lands
        /// in StandbySuspendHibernateChange, and StandbyRootCauseDegradationStep lands in
        /// StandbyRootCauseDegredationStep.
        /// </summary>
        [Fact]
        public void StandbyWithNegativeChangesKeepsTotalsCountsAndTimes()
        {
            ToStandbyResumeElement toST = new ToStandbyResumeElement();
            foreach (XmlNode inode in EventData(
                "StandbyTsVersion", "1",
                "StandbyAppCount", "12",
                "StandbyServicesCount", "30",
                "StandbyDevicesCount", "140",
                "StandbyStartTime", "2026-12-01T12:00:00.0000000Z",
                "StandbyEndTime", "2026-12-01T12:00:04.0000000Z",
                "StandbySuspendTotal", "4000",
                "StandbySuspendTotalChange", "-150",
                "StandbySuspendHibernateWrite", "1200",
                "StandbySuspendHibernateWriteChange", "-20",
                "ResumeStartTime", "2026-12-01T13:00:00.0000000Z",
                "ResumeEndTime", "2026-12-01T13:00:03.0000000Z",
                "StandbyResumeTotal", "3000",
                "StandbyResumeResumeDevicesChange", "-75",
                "StandbyRootCauseDegradationStep", "16",
                "StandbyIsDegradation", "true"))
            {
                // Every Data node is passed in its event order with level 4, though Level is not
                // asserted here.
                toST.AddNode(inode, 4);
            }

            Assert.Equal(12UL, toST.element.StandbyAppCount);
            Assert.Equal(30UL, toST.element.StandbyServicesCount);
            Assert.Equal(140UL, toST.element.StandbyDevicesCount);
            Assert.Equal(Utc(12, 0, 0), toST.element.StandbyStartTime.ToUniversalTime());
            Assert.Equal(Utc(12, 0, 4), toST.element.StandbyEndTime.ToUniversalTime());
            Assert.Equal(Utc(13, 0, 0), toST.element.ResumeStartTime.ToUniversalTime());
            Assert.Equal(Utc(13, 0, 3), toST.element.ResumeEndTime.ToUniversalTime());
            Assert.Equal(4000UL, toST.element.StandbySuspendTotal);
            Assert.Equal(1200UL, toST.element.StandbySuspendHibernateWrite);
            Assert.Equal(3000UL, toST.element.StandbyResumeTotal);
            Assert.Equal(-150, toST.element.StandbySuspendTotalChange);
            Assert.Equal(-20, toST.element.StandbySuspendHibernateChange);
            // Each negative Change value must stay negative, while its matching total stays an
            // unsigned count.
            Assert.Equal(-75, toST.element.StandbyResumeResumeDevicesChange);
            Assert.Equal(16UL, toST.element.StandbyRootCauseDegredationStep);
            Assert.True(toST.element.StandbyIsDegredation);
        }

        #endregion

        #region ReadyBoot, event 1015 and Defrag, TaskScheduler events 200/201

        [Fact]
        public void ReadyBootParsesCounters()
        {
            RBElement RBe = new RBElement();
            foreach (XmlNode inode in EventData(
                "RB_IoReadBytes", "5000000000",
                "RB_CacheHitBytes", "200000000",
                "RB_PrefetchBytes", "250000000",
                "RB_IoReadCount", "9000",
                "RB_CacheHitCount", "6000",
                "RB_PrefetchReadCount", "700",
                "RB_PrefetchDiskTimeUs", "4500000"))
            {
                // This builder's AddNode takes no level argument.
                RBe.AddNode(inode);
            }

            // 5000000000 is above 4294967295, the 32-bit unsigned maximum, so this checks that the
            // byte counters hold 64-bit values without truncation.
            Assert.Equal(5000000000UL, RBe.element.RB_IoReadBytes);
            Assert.Equal(200000000UL, RBe.element.RB_CacheHitBytes);
            Assert.Equal(250000000UL, RBe.element.RB_PrefetchBytes);
            Assert.Equal(9000UL, RBe.element.RB_IoReadCount);
            Assert.Equal(6000UL, RBe.element.RB_CacheHitCount);
            Assert.Equal(700UL, RBe.element.RB_PrefetchReadCount);
            Assert.Equal(4500000UL, RBe.element.RB_PrefetchDiskTimeUs);
        }

        [Fact]
        public void DefragStartTakesScheduledDefragOnly()
        {
            DFElement DFe = new DFElement();
            // The constructor's initial StartTime is captured, so the test can show that a
            // rejected task leaves it unchanged.
            DateTime before = DFe.element.StartTime;

            // Only the first Data node, the TaskName, is passed. A non-matching task returns false
            // and must not touch StartTime.
            Assert.False(DFe.AddStartNode(EventData("TaskName", @"\Microsoft\Windows\Other\Task")[0], Utc(3, 0, 0)));
            Assert.Equal(before, DFe.element.StartTime);

            // For the matching task, StartTime comes from the second argument, not from the node,
            // and the call returns true.
            Assert.True(DFe.AddStartNode(EventData("TaskName", ScheduledDefrag)[0], Utc(3, 0, 0)));
            Assert.Equal(Utc(3, 0, 0), DFe.element.StartTime);
        }

        [Fact]
        public void DefragEndSetsEndTimeForScheduledDefragOnly()
        {
            DFElement DFe = new DFElement();
            DateTime before = DFe.element.EndTime;

            // No result is checked here. Only the unchanged EndTime shows that the other task was
            // ignored.
            DFe.AddEndNode(EventData("TaskName", @"\Microsoft\Windows\Other\Task")[0], Utc(3, 5, 0));
            Assert.Equal(before, DFe.element.EndTime);

            // The end time comes from the argument: 03:10 is set even though no time appears in
            // the node.
            DFe.AddEndNode(EventData("TaskName", ScheduledDefrag)[0], Utc(3, 10, 0));
            Assert.Equal(Utc(3, 10, 0), DFe.element.EndTime);
        }

        #endregion
    }
}
