/*
 * Collects the Data values of one shutdown record from XML nodes and shows them as TextBlocks in a
 * WPF ListBox. The ToShutdownElement constructor sets defaults, AddNode is then called once per
 * node to parse recognised Name values into the public element struct, and FormatDetail appends a
 * row per listed value. Parsing follows the boot counterpart except that matching is a chain of if
 * tests that return on the first hit, and durations are shown as stored with an ms suffix instead
 * of being converted to seconds.
 */
using System ;

using System.Xml;
using System.Windows.Controls;

namespace WhatsMyBoot
{
    /// <summary>
    /// Mutable value type built from auto-properties; copying it copies every value, and its
    /// DateTime members default to DateTime.MinValue.
    /// </summary>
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
        /// <summary>
        /// The only signed duration in the record; AddNode parses it with Convert.ToInt32, so
        /// negative text such as -250 is accepted but nothing outside the 32-bit signed range.
        /// </summary>
        public long ShutdowntimeChange { get; set; }

        // constructor
        public _ToShutdownElement(long Level)
            : this()
        {
            // The : this() call zero-fills every property first, so a struct built this way has
            // all values at their defaults except Level.
            this.Level = Level;
        }
    }

    // shell to hold shutdown/boot data
    public class ToShutdownElement
    {
        /// <summary>
        /// Exposed as a field so assignments like element.Level = 3 modify this object's struct;
        /// through a property such assignments would target a temporary copy and not compile.
        /// </summary>
        public _ToShutdownElement element;

        /// <summary>
        /// Level starts at 0 here and Correleation at -1; AddNode replaces Level on every call, and
        /// nothing in this class changes Correleation.
        /// </summary>
        public ToShutdownElement ()
        {
		    element.ShutdownTsVersion = 0;
            element.ShutdownStartTime = new DateTime( 0 ); 
            element.ShutdownEndTime = new DateTime( 0 );
            element.ShutdownTime = 0;
            element.ShutdownUserSessionTime = 0;
            element.ShutdownUserPolicyTime = 0;
            element.ShutdownUserProfilesTime = 0;
            element.ShutdownSystemSessionsTime = 0;
            element.ShutdownPreShutdownNotificationsTime = 0;
            element.ShutdownServicesTime = 0;
            element.ShutdownKernelTime = 0;
            element.ShutdownRootCauseStepImprovementBits = 0;
            element.ShutdownRootCauseGradualImprovementBits = 0;
            element.ShutdownRootCauseStepDegredationBits = 0;
            element.ShutdownRootCauseGradualDegredationBits = 0;
            element.ShutdownIsDegredation = false;
            element.ShutdowntimeChange = 0;
            element.Level = 0;
            element.Correleation = -1;
        }

        /// <summary>
        /// Feeds one XML node into the record. Only Data nodes with exactly one attribute named
        /// Name are considered, and the first matching Name test assigns its field and returns;
        /// unknown names fall through every test and change nothing besides Level. Numeric and
        /// boolean parse errors propagate to the caller, while unparsable dates are swallowed.
        /// </summary>
        public void AddNode(XmlNode n, long Level)
        {
            // Set before any test, so every call, including one for an ignored node, overwrites
            // Level.
            element.Level = Level;

            // The && stops before Attributes is read whenever the node name is not Data.
            if (n.Name.Equals("Data") && n.Attributes.Count == 1 )
            {
                if (n.Attributes[0].Name.Equals("Name") ) 
                {
                    string sName = n.Attributes[0].Value;

                    if (sName == "ShutdownTsVersion")
                    {
                        element.ShutdownTsVersion = Convert.ToUInt32(n.InnerText) ;
                        return;
                    }
                    // When the date text fails to parse, the catch swallows the error and control
                    // continues through the remaining tests, none of which can match this name, so
                    // the method ends with the field unchanged.
                    if (sName == "ShutdownStartTime") try  { 
                        element.ShutdownStartTime = Convert.ToDateTime(n.InnerText);
                        return; 
                    } catch { }
                    if (sName == "ShutdownEndTime") try  { 
                        element.ShutdownEndTime = Convert.ToDateTime(n.InnerText);
                        return; 
                    } catch { }
                    if (sName == "ShutdownTime")
                    {
                        // Convert.ToUInt32 limits these values to 0 through 4294967295; larger or
                        // negative text throws OverflowException out of this method.
                        element.ShutdownTime = Convert.ToUInt32(n.InnerText) ;
                        return;
                    }
                    if (sName == "ShutdownUserSessionTime")
                    {
                        element.ShutdownUserSessionTime = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownUserPolicyTime")
                    {
                        element.ShutdownUserPolicyTime = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownUserProfilesTime")
                    {
                        element.ShutdownUserProfilesTime = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownSystemSessionsTime")
                    {
                        element.ShutdownSystemSessionsTime = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownPreShutdownNotificationsTime")
                    {
                        element.ShutdownPreShutdownNotificationsTime = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownServicesTime")
                    {
                        element.ShutdownServicesTime = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownKernelTime")
                    {
                        element.ShutdownKernelTime = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownRootCauseStepImprovementBits")
                    {
                        element.ShutdownRootCauseStepImprovementBits = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownRootCauseGradualImprovementBits")
                    {
                        element.ShutdownRootCauseGradualImprovementBits = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    // The tested names use the Degradation spelling while the properties they fill
                    // use Degredation.
                    if (sName == "ShutdownRootCauseStepDegradationBits")
                    {
                        element.ShutdownRootCauseStepDegredationBits = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownRootCauseGradualDegradationBits")
                    {
                        element.ShutdownRootCauseGradualDegredationBits = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownIsDegradation")
                    {
                        // Accepts True or False in any case; any other text throws FormatException
                        // to the caller.
                        element.ShutdownIsDegredation = Convert.ToBoolean(n.InnerText);
                        return;
                    }
                    if (sName == "ShutdownTimeChange")
                    {
                        element.ShutdowntimeChange = Convert.ToInt32(n.InnerText);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends one TextBlock per value to the ListBox without clearing it; durations are
        /// printed as stored with an ms suffix, and the version, start and end times and
        /// ShutdowntimeChange are not listed. Any exception is swallowed, keeping rows added before
        /// it.
        /// </summary>
        public void FormatDetail(ListBox lb)
        {
            try
            {
                /*  Shutdown records
                    */
                lb.Items.Add(TB("Total Time                      ", element.ShutdownTime.ToString() + " ms"));
                lb.Items.Add(TB("User Session Time               ", element.ShutdownUserSessionTime.ToString() + " ms"));
                lb.Items.Add(TB("User Policy Time                ", element.ShutdownUserPolicyTime.ToString() + " ms"));
                lb.Items.Add(TB("User Profile Time               ", element.ShutdownUserProfilesTime.ToString() + " ms"));
                lb.Items.Add(TB("System Session Time             ", element.ShutdownSystemSessionsTime.ToString() + " ms"));
                lb.Items.Add(TB("Notifications Time              ", element.ShutdownPreShutdownNotificationsTime.ToString() + " ms"));
                lb.Items.Add(TB("Services Time                   ", element.ShutdownServicesTime.ToString() + " ms"));
                lb.Items.Add(TB("Kernel Time                     ", element.ShutdownKernelTime.ToString() + " ms"));
                lb.Items.Add(TB("RootCauseStepImprovementBits    ", element.ShutdownRootCauseStepImprovementBits.ToString()));
                lb.Items.Add(TB("RootCauseGradualImprovementBits ", element.ShutdownRootCauseGradualImprovementBits.ToString()));
                lb.Items.Add(TB("RootCauseStepDegredationBits    ", element.ShutdownRootCauseStepDegredationBits.ToString()));
                lb.Items.Add(TB("RootCauseGradualDegredationBits ", element.ShutdownRootCauseGradualDegredationBits.ToString()));
                lb.Items.Add(TB("IsDegredation                   ", element.ShutdownIsDegredation.ToString()));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Joins label and value with one space into a new TextBlock; the padded labels align
        /// values only under a fixed-width font.
        /// </summary>
        TextBlock TB(string Label, string Value)
        {
            TextBlock tb = new TextBlock();
            tb.Text = Label + " " + Value;
            return tb;
        }
    }

}
