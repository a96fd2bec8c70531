/*
 * Records when the scheduled defragmentation task ran. Callers pass event-data XML nodes and their
 * timestamps to AddStartNode and AddEndNode. A node naming the task path sets the start or end
 * time of the held entry.
 */
using System ;

using System.Xml;

namespace WhatsMyBoot
{
    // shell to hold disk-fragmentation data
    public class DFElement
    {
        public TimeRangeEntry element;

        /// <summary>
        /// Both times begin at the same instant, so an entry that never matches has zero length.
        /// Correleation begins at -1.
        /// </summary>
        public DFElement()
        {
            element.StartTime = System.DateTime.Now ;
            element.EndTime = System.DateTime.Now ;
            element.Correleation = -1;
        }

        /// <summary>
        /// Returns true only for a Data element whose single attribute is Name="TaskName" and whose
        /// text is exactly the defrag task path, compared case-sensitively.
        /// </summary>
        public bool AddStartNode(XmlNode n, DateTime time)
        {
            if (n.Name.Equals("Data") && n.Attributes.Count == 1)
            {
                if (n.Attributes[0].Name.Equals("Name"))
                {
                    string sName = n.Attributes[0].Value;

                    if (sName == "TaskName" && n.InnerText.Equals(@"\Microsoft\Windows\Defrag\ScheduledDefrag" ) )
                    {
                        element.StartTime = time;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same test as AddStartNode, but it sets EndTime and reports nothing, so the caller cannot
        /// tell whether the node matched.
        /// </summary>
        public void AddEndNode(XmlNode n, DateTime time)
        {
            if (n.Name.Equals("Data") && n.Attributes.Count == 1)
            {
                if (n.Attributes[0].Name.Equals("Name"))
                {
                    string sName = n.Attributes[0].Value;

                    if (sName == "TaskName" && n.InnerText.Equals(@"\Microsoft\Windows\Defrag\ScheduledDefrag"))
                    {
                        element.EndTime = time;
                    }
                }
            }
        }
    }


}
