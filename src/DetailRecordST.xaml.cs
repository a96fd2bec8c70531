/*
 * Shows one shutdown record in a window: the constructor writes the shutdown start and end times
 * into two labels, each guarded so a failure leaves that label unchanged, then has the record fill
 * one list box.
 */
using System.Windows;

namespace WhatsMyBoot 
{
    /// <summary>
    /// Interaction logic for DetailRecordST.xaml
    /// </summary>
    public partial class DetailRecordST : Window
    {
        ToShutdownElement c_de;

        public DetailRecordST(ToShutdownElement de)
        {
            InitializeComponent();
            c_de = de;

            #region populate generic fields

            // A null record leaves the labels and the list box untouched.
            if (c_de != null)
            {

            #region Values
            try
            {
                this.value_t1.Content = c_de.element.ShutdownStartTime.ToShortDateString()  + " " + c_de.element.ShutdownStartTime.ToShortTimeString();
            }
            catch { }
            try
            {
                this.value_t3.Content = c_de.element.ShutdownEndTime.ToShortDateString()    + " " + c_de.element.ShutdownEndTime.ToShortTimeString();
            }
            catch { }
            #endregion

                c_de.FormatDetail(listBoxDE);
            }
            #endregion
            
        }
    }
}
