using System;

namespace WhatsMyBoot
{
    public struct _ToShutdownElement
    {
        public long Level { get; set; }
        public long Correleation { get; set; }

        public ulong ShutdownTsVersion { get; set; }
        public DateTime ShutdownStartTime { get; set; }
        public DateTime ShutdownEndTime { get; set; }
        public ulong ShutdownTime { get; set; }
        public ulong ShutdownUserSessionTime { get; set; }
        public ulong ShutdownUserPolicyTime { get; set; }
        public ulong ShutdownUserProfilesTime { get; set; }
        public ulong ShutdownSystemSessionsTime { get; set; }
        public ulong ShutdownPreShutdownNotificationsTime { get; set; }
        public ulong ShutdownServicesTime { get; set; }
        public ulong ShutdownKernelTime { get; set; }
        public ulong ShutdownRootCauseStepImprovementBits { get; set; }
        public ulong ShutdownRootCauseGradualImprovementBits { get; set; }
        public ulong ShutdownRootCauseStepDegredationBits { get; set; }
        public ulong ShutdownRootCauseGradualDegredationBits { get; set; }
        public bool ShutdownIsDegredation { get; set; }
        public long ShutdowntimeChange { get; set; }

        // constructor
        public _ToShutdownElement(long Level)
            : this()
        {
            this.Level = Level;
        }
    }
}
