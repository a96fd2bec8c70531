/*
 * Shows one standby and resume record in a window. The constructor copies the record's standby and
 * resume times and its app, service and device counts into labels, then has the record fill two
 * list boxes. Each label is set in its own try block that swallows exceptions, so a failed read
 * leaves only that label unchanged.
 */
using System.Windows;

namespace WhatsMyBoot 
{
    /// <summary>
    /// Interaction logic for DetailRecordSB.xaml
    /// </summary>
    public partial class DetailRecordSB : Window
    {
        ToStandbyResumeElement c_de;

        public DetailRecordSB(ToStandbyResumeElement de)
        {
            InitializeComponent();
            c_de = de;

            #region populate generic fields

            if (c_de != null)
            {

            #region Values
            try
            {
                // Each time shows as the short date, a space, then the short time, both in the
                // current culture's format.
                this.value_h1.Content = c_de.element.StandbyStartTime.ToShortDateString() + " " + c_de.element.StandbyStartTime.ToShortTimeString();
            }
            catch { }
            try
            {
                this.value_r1.Content = c_de.element.StandbyEndTime.ToShortDateString() + " " + c_de.element.StandbyEndTime.ToShortTimeString();
            }
            catch { }
            try
            {
                this.value_h2.Content = c_de.element.ResumeStartTime.ToShortDateString()   + " " + c_de.element.ResumeStartTime.ToShortTimeString();
            }
            catch { }
            try
            {
                this.value_r2.Content = c_de.element.ResumeEndTime.ToShortDateString() + " " + c_de.element.ResumeEndTime.ToShortTimeString();
            }
            catch { }
            try
            {
                this.value_a1.Content = c_de.element.StandbyAppCount.ToString();
            }
            catch { }
            try
            {
                this.value_s1.Content = c_de.element.StandbyServicesCount.ToString();
            }
            catch { }
            try
            {
                this.value_d1.Content = c_de.element.StandbyDevicesCount.ToString();
            }
            catch { }
            #endregion

                // The record fills both list boxes itself, after the labels are set and only when
                // the record is not null.
                c_de.FormatDetail(listBoxSBDown, listBoxSBUp);
            }
            #endregion
            
        }
    }
}
