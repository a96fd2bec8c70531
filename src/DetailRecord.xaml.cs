/*
 * Detail window for one time period that fills labels and two list boxes from an optional boot
 * record and an optional prefetch record. A null record is shown as a single placeholder line in
 * its list box instead.
 */
using System.Windows;
using System.Windows.Controls;

namespace WhatsMyBoot
{
    /// <summary>
    /// Interaction logic for DetailRecord.xaml
    /// </summary>
    public partial class DetailRecord : Window
    {
        ToBootElement c_de;
        RBElement c_rb;

        public DetailRecord(ToBootElement de, RBElement rb)
        {
            InitializeComponent();

            c_de = de;
            c_rb = rb;

            /*  Populate Boot-Record data
             */
            if (c_de != null)
            {
                // Any exception while formatting the date leaves the label with its initial
                // content, and the rest of the window still fills.
                try
                {
                    value_t1.Content = c_de.element.BootStartTime.ToShortDateString() + " " + c_de.element.BootStartTime.ToShortTimeString();
                }
                catch
                {
                }

                try
                {
                    value_t3.Content = c_de.element.BootEndTime.ToShortDateString() + " " + c_de.element.BootEndTime.ToShortTimeString();
                }
                catch
                {
                }

                // Durations are divided by 1000.0 and labelled seconds, so a stored 12345 appears
                // as "12.345 sec".
                value_os.Content = (c_de.element.OSLoaderDuration / 1000.0).ToString() + " sec";
                value_mb.Content = (c_de.element.MainPathBootTime / 1000.0).ToString() + " sec";
                value_pb.Content = (c_de.element.BootPostBootTime / 1000.0).ToString() + " sec";

                // The boot record adds its own detail rows to the list box.
                c_de.FormatDetail(listBoxDE);
            }
            else
            {
                TextBlock tb = new TextBlock();
                tb.Text = "No Record for this time period";
                listBoxDE.Items.Add(tb);
            }

            /*  Populate Boot Pref/RB data
             */
            if (c_rb != null)
            {
                // As with the boot labels, a failure here leaves value_t2 unchanged.
                try
                {
                    value_t2.Content = c_rb.element.EventTime.ToShortDateString() + " " + c_rb.element.EventTime.ToShortTimeString();
                }
                catch
                {
                }

                // The prefetch record appends its rows through RBElement.FormatDetail.
                c_rb.FormatDetail(listBoxRB);
            }
            else
            {
                TextBlock tb = new TextBlock();
                tb.Text = "No Record for this time period";
                listBoxRB.Items.Add(tb);
            }
        }
    }
}
