/*
 * Holds one read-benchmark (prefetch) event. AddNode is called once per event-data XML node and
 * fills the counters by their Name attribute. FormatDetail later renders them as text rows in a
 * list box, adding derived miss and ratio values. Helper methods scale byte values to bytes, KB or
 * MB and disk time to seconds.
 */
using System ;

using System.Xml;
using System.Windows.Controls;

namespace WhatsMyBoot
{
    // shell to hold prefetch/boot data
    public class RBElement
    {
        public ReadBenchmarkEvent element;

        /// <summary>
        /// Every counter starts at zero, EventTime at tick 0 and Correleation at -1. AddNode never
        /// sets EventTime.
        /// </summary>
        public RBElement ()
        {
            element.RB_IoReadBytes = 0 ;
            element.RB_CacheHitBytes = 0 ;
            element.RB_PrefetchBytes = 0 ;
            element.RB_CacheHitPercentage = 0.0 ;
            element.RB_IoReadCount = 0 ;
            element.RB_CacheHitCount = 0 ;
            element.RB_PrefetchReadCount = 0 ;
            element.RB_PrefetchDiskTimeUs = 0;
            element.EventTime = new DateTime(0);
            element.Correleation = -1;
        }

        /// <summary>
        /// Nodes other than a Data element with exactly one Name attribute are ignored, and so are
        /// unknown names. For a known name the text is parsed with Convert, which throws on text
        /// that is not a number or does not fit the field's type. Only the percentage uses the
        /// invariant culture; the integer fields use the current culture.
        /// </summary>
        public void AddNode(XmlNode n)
        {
            if (n.Name.Equals("Data") && n.Attributes.Count == 1 )
            {
                if (n.Attributes[0].Name.Equals("Name") ) 
                {
                    string sName = n.Attributes[0].Value;

                    if (sName == "RB_IoReadBytes")
                    {
                        element.RB_IoReadBytes = Convert.ToUInt64(n.InnerText) ;
                        return;
                    }
                    if (sName == "RB_CacheHitBytes")
                    {
                        element.RB_CacheHitBytes = Convert.ToUInt64(n.InnerText);
                        return;
                    }
                    if (sName == "RB_PrefetchBytes")
                    {
                        element.RB_PrefetchBytes = Convert.ToUInt64(n.InnerText);
                        return;
                    }
                    if (sName == "RB_CacheHitPercentage")
                    {
                        element.RB_CacheHitPercentage = Convert.ToDouble(n.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        return;
                    }
                    if (sName == "RB_IoReadCount")
                    {
                        element.RB_IoReadCount = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "RB_CacheHitCount")
                    {
                        element.RB_CacheHitCount = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "RB_PrefetchReadCount")
                    {
                        element.RB_PrefetchReadCount = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                    if (sName == "RB_PrefetchDiskTimeUs")
                    {
                        element.RB_PrefetchDiskTimeUs = Convert.ToUInt32(n.InnerText);
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Rows are added in a fixed order: byte figures, a blank line, counts, another blank, then
        /// disk time. The list box is not cleared first.
        /// </summary>
        public void FormatDetail(ListBox lb)
        {
            /*  Prefetch records:  Bytes, Counts, Time
            */
            lb.Items.Add(TB("PrefetchBytes      ", BS(element.RB_PrefetchBytes)));
            lb.Items.Add(TB("IoReadBytes        ", BS(element.RB_IoReadBytes)));
            lb.Items.Add(TB("CacheHitBytes      ", BS(element.RB_CacheHitBytes)));
            lb.Items.Add(TB("CacheMissBytes     ", BS(element.RB_IoReadBytes - element.RB_CacheHitBytes)));

            // Share of prefetched bytes served from cache, left at 0 when nothing was prefetched.
            // For example, 512 hit bytes of 1024 prefetched gives 50%.
            double dPct = 0;
            if (element.RB_PrefetchBytes > 0)
                dPct = element.RB_CacheHitBytes * 100.0 / element.RB_PrefetchBytes;
            lb.Items.Add(TB("CachePctUsed       ", dPct.ToString() + "%"));

            // Cache-miss bytes per prefetched byte: IoReadBytes 3072, CacheHitBytes 1024 and
            // PrefetchBytes 1024 give "2 to 1".
            dPct = 0;
            if (element.RB_PrefetchBytes > 0)
                dPct = (double)(element.RB_IoReadBytes - element.RB_CacheHitBytes) / element.RB_PrefetchBytes;
            lb.Items.Add(TB("MissToPrefetchRatio", dPct.ToString() + " to 1"));

            lb.Items.Add(TB("", ""));

            /*  Counts
             */
            lb.Items.Add(TB("PrefetchReadCount  ", element.RB_PrefetchReadCount.ToString()));
            lb.Items.Add(TB("IoReadCount        ", element.RB_IoReadCount.ToString()));
            lb.Items.Add(TB("CacheHitCount      ", element.RB_CacheHitCount.ToString()));
            lb.Items.Add(TB("CacheMissCount     ", (element.RB_IoReadCount - element.RB_CacheHitCount).ToString()));

            // RB_CacheHitPercentage is shown times 100, so a stored 0.5 displays as 50%.
            lb.Items.Add(TB("CacheHitPct        ", (100.0 * element.RB_CacheHitPercentage).ToString() + "%"));

            lb.Items.Add(TB("", ""));
            lb.Items.Add(TB("PrefetchDiskTime ", USEC(element.RB_PrefetchDiskTimeUs)));
        }

        /// <summary>
        /// Joins label and value with one space. TB("", "") gives the blank separator rows.
        /// </summary>
        TextBlock TB(string Label, string Value)
        {
            TextBlock tb = new TextBlock() ;
            tb.Text = Label + " " + Value;
            return tb;
        }

        /// <summary>
        /// Scales only past 1024 and truncates toward zero. 1024 stays "1024 bytes", 1536 gives "1
        /// KB", 1048576 gives "1024 KB" and 3145728 gives "3 MB".
        /// </summary>
        string BS(ulong value)
        {
            string sz;
            if (value > 1024)
            {
                double d = value / 1024.0;
                if (d > 1024)
                {
                    d = d / 1024.0;
                    sz = ((ulong)d).ToString() + " MB";
                }
                else
                {
                    sz = ((ulong)d).ToString() + " KB";
                }
            }
            else
            {
                sz = (value).ToString() + " bytes";
            }

            return sz;
        }

        /// <summary>
        /// Microseconds to seconds: 2500000 gives "2.5 sec".
        /// </summary>
        string USEC(ulong value)
        {
            return (value / 1000000.0).ToString() + " sec";
        }

    }
}
