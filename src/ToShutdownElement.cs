using System;
using System.Windows.Controls;
using System.Windows;

namespace WhatsMyBoot
{
    public struct _ToShutdownElement
    {
        public UInt64 ShutdownTsVersion;
        public DateTime ShutdownStartTime;
        public DateTime ShutdownEndTime;
        public UInt64 ShutdownTime;
        public UInt64 ShutdownUserSessionTime;
        public UInt64 ShutdownUserPolicyTime;
        public UInt64 ShutdownUserProfilesTime;
        public UInt64 ShutdownSystemSessionsTime;
        public UInt64 ShutdownPreShutdownNotificationsTime;
        public UInt64 ShutdownServicesTime;
        public UInt64 ShutdownKernelTime;
        public UInt64 ShutdownRootCauseStepImprovementBits;
        public UInt64 ShutdownRootCauseGradualImprovementBits;
        public UInt64 ShutdownRootCauseStepDegredationBits;
        public UInt64 ShutdownRootCauseGradualDegredationBits;
        public bool ShutdownIsDegredation;
        public UInt64 ShutdowntimeChange;
        public Int64 Level;
        public Int64 Correleation;
    }
}
