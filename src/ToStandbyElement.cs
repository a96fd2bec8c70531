/*
 * Holds, with no logic, suspend and resume values as unsigned totals and per-phase numbers, most
 * of them paired with a signed change value, plus root-cause bit values, three flags, a level and
 * two correlation numbers.
 */
using System;

namespace WhatsMyBoot
{
    public struct _ToStandbyElement
    {
        public UInt64 StandbyTsVersion;
        public UInt64 StandbyAppCount;
        public UInt64 StandbyServicesCount;
        public UInt64 StandbyDevicesCount;
        public DateTime StandbyStartTime;
        public DateTime StandbyEndTime;
        public UInt64 StandbySuspendTotal;
        /// <summary>
        /// Change values are signed Int64 and may hold negative numbers, while the totals they sit
        /// beside are unsigned.
        /// </summary>
        public Int64 StandbySuspendTotalChange;
        public UInt64 StandbySuspendQueryApps;
        public Int64 StandbySuspendQueryAppsChange;
        public UInt64 StandbySuspendQueryServices;
        public Int64 StandbySuspendQueryServicesChange;
        public UInt64 StandbySuspendApps;
        public Int64 StandbySuspendAppsChange;
        public UInt64 StandbySuspendServices;
        public Int64 StandbySuspendServicesChange;
        public UInt64 StandbySuspendShowUI;
        public Int64 StandbySuspendShowUIChange;
        public UInt64 StandbySuspendSuperfetchPageIn;
        public Int64 StandbySuspendSuperfetchPageInChange;
        public UInt64 StandbySuspendWinlogon;
        public Int64 StandbySuspendWinlogonChange;
        public UInt64 StandbySuspendLockPageableSections;
        public Int64 StandbySuspendLockPageableSectionsChange;
        public UInt64 StandbySuspendPreSleepCallbacks;
        public Int64 StandbySuspendPreSleepCallbacksChange;
        public UInt64 StandbySuspendSwapInWorkerThreads;
        public Int64 StandbySuspendSwapInWorkerThreadsChange;
        public UInt64 StandbySuspendQueryDevices;
        public Int64 StandbySuspendQueryDevicesChange;
        public UInt64 StandbySuspendFlushVolumes;
        public Int64 StandbySuspendFlushVolumesChange;
        public UInt64 StandbySuspendSuspendDevices;
        public Int64 StandbySuspendSuspendDevicesChange;
        public UInt64 StandbySuspendHibernateWrite;
        public Int64 StandbySuspendHibernateChange;

        public DateTime ResumeStartTime;
        public DateTime ResumeEndTime;
        public UInt64 StandbyResumeTotal;
        public UInt64 StandbyResumeHibernateRead;
        public Int64 StandbyResumeHibernateReadChange;
        public UInt64 StandbyResumeS3BiosInitTime;
        public Int64 StandbyResumeS3BiosInitTimeChange;
        public UInt64 StandbyResumeResumeDevices;
        public Int64 StandbyResumeResumeDevicesChange;
        public UInt64 StandbyRootCauseDegredationGradual;
        public UInt64 StandbyRootCauseImprovementGradual;
        public UInt64 StandbyRootCauseDegredationStep;
        public UInt64 StandbyRootCauseImprovementStep;
        public bool StandbyIsDegredation;
        public bool StandbyIsTroubleshooterLaunched;
        public bool StandbyIsRootCauseIdentified;

        public Int64 Level;
        /// <summary>
        /// Two separate correlation numbers take the place of the single Correleation field the
        /// boot and shutdown records carry; a new struct has both at 0, not the -1 that those
        /// records' constructors set.
        /// </summary>
        public Int64 CorreleationDown;
        public Int64 CorreleationUp;
    }
}
