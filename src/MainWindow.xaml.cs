/*
 * Builds the report window that reads boot, shutdown, standby/resume, ReadyBoost and defrag
 * records from Windows event logs and draws one bar chart per source. button1 fills the five
 * record lists, Do_Correlation gives each record a shared column index and sets the column count
 * c_CorrCount, and then every chart is drawn. Each chart splits its canvas width into c_CorrCount
 * columns, so records with the same index line up vertically across charts, and the click handlers
 * map a mouse position back to that index. Checkboxes, radio buttons and resizing redraw from the
 * stored lists without rereading the logs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using WhatsMyBoot;

namespace WhatsMyBoot
{
    /// <summary>
    /// This is a report generator for The Seperate Event Logs that Contain Models Perf Stuff
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Parsed boot records, one per Diagnostics-Performance boot event; Do_Correlation writes
        /// each record's Correleation column index, which the boot-time and prefetch charts,
        /// BT_Click, PF_Click and the CSV export all read.
        /// </summary>
        List < ToBootElement > c_list_elToBoot = new List<ToBootElement>();
        /// <summary>
        /// Parsed shutdown records; each is positioned by its Correleation index in the shutdown
        /// chart and found again by ST_Click.
        /// </summary>
        List<ToShutdownElement> c_list_elToShutdown = new List<ToShutdownElement>();
        /// <summary>
        /// Parsed standby/resume records; each carries two indexes (CorreleationDown for the
        /// suspend start, CorreleationUp for the resume start), but both standby charts and both
        /// click handlers place and find them by CorreleationDown.
        /// </summary>
        List<ToStandbyResumeElement> c_list_elToStandby = new List<ToStandbyResumeElement>();
        /// <summary>
        /// Parsed ReadyBoost records; their Correleation index is also used to pair a ReadyBoost
        /// record with the boot in the same column for the detail window.
        /// </summary>
        List<RBElement> c_list_elRB = new List<RBElement>();
        /// <summary>
        /// Defrag runs, built by pairing start and end events in GenerateDefragData; only start
        /// times take part in column placement.
        /// </summary>
        List < DFElement > c_list_elDF = new List < DFElement >();


        /// <summary>
        /// Time windows (start/end pairs) kept in ascending order by AddToCE_List; a record's
        /// column index is its position among these windows, so Count is the number of chart
        /// columns.
        /// </summary>
        List<CorrelatedEvent> CE_List;
        /// <summary>
        /// Number of columns from the last Do_Correlation run; zero until button1 succeeds, and
        /// every redraw handler checks it so nothing is drawn from empty lists or divided by zero.
        /// </summary>
        int c_CorrCount = 0;
        /// <summary>
        /// Running count of exceptions swallowed while reading logs or drawing charts; it only
        /// grows, across every run.
        /// </summary>
        int c_ErrCount = 0;
        /// <summary>
        /// Messages of the swallowed exceptions, one per line, appended in the same places
        /// c_ErrCount is incremented.
        /// </summary>
        string c_ErrorDetail = "";



        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds an XPath filter over a named event log that keeps only records with the given
        /// event ID; for example EventId 100 gives "*[System/EventID=100]", which EventLogReader
        /// applies while reading.
        /// </summary>
        EventLogQuery CreateQuery4EventId(string Log, int EventId)
        {
            string queryString = "*[System/EventID=" + EventId.ToString() + "]";

            return new EventLogQuery(Log, PathType.LogName, queryString);
        }



        /// <summary>
        /// Main run: the five readers must fill their lists before Do_Correlation, because
        /// correlation builds its windows from them, and correlation must finish before drawing,
        /// because every bar's X position comes from the indexes it assigns.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each reader clears its list first and catches its own errors, so a missing or
                // unreadable log leaves that list empty and its chart shows a red message instead
                // of aborting the run.
                GenerateBootTimesData();
                GenerateShutdownTimesData();
                GenerateStandbyTimesData();
                GenerateReadyBoostData();
                GenerateDefragData();
                // Stores the column count for the later redraw and click handlers; zero here means
                // no records were read.
                c_CorrCount = Do_Correlation();
                BootTimeList.Visibility = Visibility.Hidden;
                GenerateDisplays();
            }
            catch (Exception ex)
            {
                // Only exceptions that escape the readers, correlation and drawing reach this box;
                // most are caught and counted further down.
                MessageBox.Show(ex.Message, "Error");
            }
        }

        /// <summary>
        /// Draws all seven charts with the current column count; each chart has its own try so one
        /// failing chart still lets the rest draw, and the failure is only counted and logged in
        /// c_ErrorDetail.
        /// </summary>
        private void GenerateDisplays()
        {
            try
            {
                GenerateBootTimeGraph(c_CorrCount);
            }
            catch (Exception ex)
            {
                 c_ErrCount++;
                 c_ErrorDetail += ex.Message + "\n";

            }
            try
            {
                GenerateBootPFGraph(c_CorrCount);
            }
            catch (Exception ex)
            {
                 c_ErrCount++;
                 c_ErrorDetail += ex.Message + "\n";

            }
            try
            {
                GenerateRBTimeGraph(c_CorrCount);
            }
            catch (Exception ex)
            {
                 c_ErrCount++;
                 c_ErrorDetail += ex.Message + "\n";

            }
            try
            {
                GenerateShutdownTimeGraph(c_CorrCount);
            }
            catch (Exception ex)
            {
                 c_ErrCount++;
                 c_ErrorDetail += ex.Message + "\n";

            }
            try
            {
                GenerateStandbyStartupTimeGraph(c_CorrCount);
            }
            catch (Exception ex)
            {
                 c_ErrCount++;
                 c_ErrorDetail += ex.Message + "\n";

            }
            try
            {
                GenerateStandbyShutdownTimeGraph(c_CorrCount);
            }
            catch (Exception ex)
            {
                 c_ErrCount++;
                 c_ErrorDetail += ex.Message + "\n";

            }
            try
            {
                GenerateDFTimeGraph(c_CorrCount);
            }
            catch (Exception ex)
            {
                 c_ErrCount++;
                 c_ErrorDetail += ex.Message + "\n";

            }
        }

        /// <summary>
        /// Draws stacked bars of boot phases: OS loader at the bottom, main path in the middle,
        /// post-boot on top, each shown only when its checkbox is ticked. The vertical scale is the
        /// largest sum of the ticked phases over all boots, so the tallest visible stack reaches
        /// the top margin.
        /// </summary>
        private void GenerateBootTimeGraph(int CorrCount)
        {
            // Removes the previous bars so a redraw after a checkbox change or resize does not
            // draw over old shapes.
            BootTimeCanvas.Children.Clear();

            // With no boot records, a red notice is drawn centred vertically (offset 12, about
            // half the 22-point text) and nothing else, including the scale label, is updated.
            if (c_list_elToBoot.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Could not read Diagnostic Boot Data from Event Log";
                textBlock.FontSize = 22;
                textBlock.Foreground = new SolidColorBrush(Colors.Red);
                Canvas.SetTop(textBlock, BootTimeCanvas.ActualHeight / 2 - 12);
                Canvas.SetLeft(textBlock, 5);
                BootTimeCanvas.Children.Add(textBlock);
                return;
            }

            // IsChecked is a nullable bool, so only an explicit false hides a phase; an
            // indeterminate checkbox still counts as ticked.
            bool bo = true;
            bool bm = true;
            bool bp = true;

            if (checkBoxBT_O.IsChecked == false)
                bo = false;
            if (checkBoxBT_M.IsChecked == false)
                bm = false;
            if (checkBoxBT_P.IsChecked == false)
                bp = false;

            // Finds the scale: for each boot it sums only the ticked phases. With phases 4000,
            // 10000 and 6000 and all ticked, that boot contributes 20000.
            ulong max_boot = 0;
            foreach (ToBootElement toBoot in c_list_elToBoot)
            {
                ulong times = 0;
                if (bo)
                    times += toBoot.element.OSLoaderDuration;
                if (bm)
                    times += toBoot.element.MainPathBootTime;
                if (bp)
                    times += toBoot.element.BootPostBootTime;
                if (times > max_boot)
                    max_boot = times;
            }

            // Zero happens when every phase is unticked or every value is zero; substituting 60
            // keeps the height divisions below finite.
            if (max_boot == 0)
                max_boot = 60;

            // Layout margins: 2 px on each side horizontally and 5 px top and bottom, so the
            // drawable area is ActualWidth−4 by ActualHeight−10.
            double boot_left = 2;
            double boot_bottom = 5;
            double boot_width = BootTimeCanvas.ActualWidth - 2 * boot_left;
            double boot_height = BootTimeCanvas.ActualHeight - 2 * boot_bottom;
            double boot_element_width = 0;
            // Column width is the usable width divided by the number of correlation windows; e.g.
            // ActualWidth 804 and 40 columns give 20 px per column, and a boot with Correleation 3
            // starts at 2 + 3×20 = 62.
            if (CorrCount != 0)
                boot_element_width = boot_width / CorrCount;
            foreach (ToBootElement toBoot in c_list_elToBoot)
            {
                // One tooltip is built per boot and shared by all its visible segments; if
                // building its text throws, the tooltip stays empty but the bars are still drawn.
                ToolTip to = new ToolTip();
                try
                {
                    TextBlock textBlockTime = new TextBlock();
                    TextBlock textBlockTime1 = new TextBlock();
                    TextBlock textBlockTime2 = new TextBlock();
                    TextBlock textBlockTime3 = new TextBlock();
                    TextBlock textBlockTime4 = new TextBlock();
                    TextBlock textBlockTime5 = new TextBlock();
                    TextBlock textBlockTime6 = new TextBlock();
                    TextBlock textBlockTime7 = new TextBlock();
                    TextBlock textBlockTime8 = new TextBlock();
                    TextBlock textBlockTime9 = new TextBlock();
                    TextBlock textBlockTime10 = new TextBlock();

                    // Tooltip heading shows when the boot ended; durations below are divided by
                    // 1000.0, the same scaling the "sec" label uses.
                    textBlockTime.Text = toBoot.element.BootEndTime.ToShortDateString() + " " + toBoot.element.BootEndTime.ToShortTimeString();
                    textBlockTime1.Text = "Boot Time=" + (toBoot.element.BootTime/1000.0).ToString() + " sec";
                    textBlockTime2.Text = "  OS Load=" + (toBoot.element.OSLoaderDuration/1000.0).ToString();
                    textBlockTime3.Text = " MainBoot=" + (toBoot.element.MainPathBootTime / 1000.0).ToString();
                    textBlockTime4.Text = " PostBoot=" + (toBoot.element.BootPostBootTime / 1000.0).ToString();
                    textBlockTime2.Foreground = (FindResource("r_GraphBT_FG1f") as SolidColorBrush);
                    textBlockTime3.Foreground = (FindResource("r_GraphBT_FG2f") as SolidColorBrush);
                    textBlockTime4.Foreground = (FindResource("r_GraphBT_FG3f") as SolidColorBrush);

                    // Phases are listed post-boot, main, OS load, matching the top-to-bottom order
                    // of the stacked segments, and each line uses its segment's fill brush.
                    StackPanel sp = new StackPanel();
                    sp.Orientation = Orientation.Vertical;
                    sp.Children.Add(textBlockTime);
                    sp.Children.Add(textBlockTime1);
                    sp.Children.Add(textBlockTime4);
                    sp.Children.Add(textBlockTime3);
                    sp.Children.Add(textBlockTime2);

                    // Each degradation or install flag on the record adds its own line only when
                    // set, so the tooltip grows with the number of flags.
                    if (toBoot.element.BootIsDegredation)
                    {
                        textBlockTime5.Text = "Boot Tagged as Degredation";
                        sp.Children.Add(textBlockTime5);
                    }
                    if (toBoot.element.BootIsStepDegredation)
                    {
                        textBlockTime6.Text = "Boot Tagged as Step Degredation";
                        sp.Children.Add(textBlockTime6);
                    }
                    if (toBoot.element.BootIsGradualDegredation)
                    {
                        textBlockTime7.Text = "Boot Tagged as Gradual Degredation";
                        sp.Children.Add(textBlockTime7);
                    }
                    if (toBoot.element.BootIsRootCauseIdentified)
                    {
                        textBlockTime8.Text = "Boot Tagged as Root Cause Identified";
                        sp.Children.Add(textBlockTime8);
                    }
                    if (toBoot.element.BootIsRebootAfterInstall)
                    {
                        textBlockTime9.Text = "Boot Tagged as after install";
                        sp.Children.Add(textBlockTime9);
                    }
                    textBlockTime10.Text = "Operational Level: ";
                    // Maps the event's Level to the standard Windows event level names; any other
                    // value, such as 0 or 5, is shown as the raw number.
                    switch (toBoot.element.Level)
                    {
                        case 1:
                            textBlockTime10.Text += "Critical";
                            break;
                        case 2:
                            textBlockTime10.Text += "Error";
                            break;
                        case 3:
                            textBlockTime10.Text += "Warning";
                            break;
                        case 4:
                            textBlockTime10.Text += "Information";
                            break;
                        default:
                            textBlockTime10.Text += toBoot.element.Level.ToString();
                            break;
                    }
                    sp.Children.Add(textBlockTime10);
                    to.Content = sp;
                }
                catch (Exception ex)
                {
                    c_ErrCount++;
                    c_ErrorDetail += ex.Message + "\n";

                }

                Rectangle rect1 = new Rectangle();
                Rectangle rect2 = new Rectangle();
                Rectangle rect3 = new Rectangle();

                Point point1 = new Point();
                Point point2 = new Point();
                Point point3 = new Point();

                // All three segments share the same X; only their Y differs.
                point1.X = boot_left + toBoot.element.Correleation * boot_element_width;
                point2.X = point1.X;
                point3.X = point1.X;
                // Heights scale each phase against max_boot; e.g. drawable height 100, max 20000
                // and OS loader 4000 give 20 px.
                double boot_1_height = boot_height * toBoot.element.OSLoaderDuration / max_boot;
                double boot_2_height = boot_height * toBoot.element.MainPathBootTime / max_boot;
                double boot_3_height = boot_height * toBoot.element.BootPostBootTime / max_boot;
                // Stacking starts at the bottom edge (5 + height) and each ticked phase moves the
                // top upward by its own height, so unticked phases leave no gap. With height 100
                // and phases 20, 50 and 30 px, tops come out at 85, 35 and 5.
                double boot_top = boot_bottom + boot_height;
                if (bo)
                {
                    boot_top -= boot_1_height;
                    point1.Y = boot_top;
                }
                if (bm)
                {
                    boot_top -= boot_2_height;
                    point2.Y = boot_top;
                }
                if (bp)
                {
                    boot_top -= boot_3_height;
                    point3.Y = boot_top;
                }


                // Bars take 80% of the column width, leaving a visible gap between neighbouring
                // columns.
                if (bo)
                {
                    rect1.Height = boot_1_height;
                    rect1.Width = 0.8 * boot_element_width;
                    rect1.Fill = (FindResource("r_GraphBT_FG1f") as SolidColorBrush);
                    rect1.Stroke = (FindResource("r_GraphBT_FG1s") as SolidColorBrush);
                    Canvas.SetLeft(rect1, point1.X);
                    Canvas.SetTop(rect1, point1.Y);
                    rect1.ToolTip = to;
                    BootTimeCanvas.Children.Add(rect1);
                }
                if (bm)
                {
                    rect2.Height = boot_2_height;
                    rect2.Width = 0.8 * boot_element_width;
                    rect2.Fill = (FindResource("r_GraphBT_FG2f") as SolidColorBrush);
                    rect2.Stroke = (FindResource("r_GraphBT_FG2s") as SolidColorBrush);
                    Canvas.SetLeft(rect2, point2.X);
                    Canvas.SetTop(rect2, point2.Y);
                    rect2.ToolTip = to;
                    BootTimeCanvas.Children.Add(rect2);
                }
                if (bp)
                {
                    rect3.Height = boot_3_height;
                    rect3.Width = 0.8 * boot_element_width;
                    rect3.Fill = (FindResource("r_GraphBT_FG3f") as SolidColorBrush);
                    rect3.Stroke = (FindResource("r_GraphBT_FG3s") as SolidColorBrush);
                    Canvas.SetLeft(rect3, point3.X);
                    Canvas.SetTop(rect3, point3.Y);
                    rect3.ToolTip = to;
                    BootTimeCanvas.Children.Add(rect3);
                }

            }



            // The upper scale label shows the chart maximum divided by 1000, the same units as the
            // tooltip durations.
            TextBlock tbx = new TextBlock();
            tbx.Text = (max_boot / 1000.0).ToString();
            Label_BT_HiVal.Content = tbx;


        }

        /// <summary>
        /// Draws one bar per boot showing either prefetch bytes or prefetch init time, chosen by
        /// radioButtonPF_B, scaled so the largest value fills the drawable height; afterwards it
        /// writes the high and low scale labels in matching units.
        /// </summary>
        private void GenerateBootPFGraph(int CorrCount)
        {
            PFTimeCanvas.Children.Clear();

            if (c_list_elToBoot.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Could not read Diagnostic Boot Data from Event Log";
                textBlock.FontSize = 22;
                textBlock.Foreground = new SolidColorBrush(Colors.Red);
                Canvas.SetTop(textBlock, PFTimeCanvas.ActualHeight / 2 - 12);
                Canvas.SetLeft(textBlock, 5);
                PFTimeCanvas.Children.Add(textBlock);
                return;
            }



            // Bytes mode unless the bytes radio button is explicitly unchecked; otherwise the
            // init-time field is plotted.
            bool bl_b = true;

            if (radioButtonPF_B.IsChecked == false)
                bl_b = false;

            ulong max_Pf = 0;

            foreach (ToBootElement toBoot in c_list_elToBoot)
            {
                if (bl_b)
                {
                    if (toBoot.element.BootPrefetchBytes > max_Pf)
                        max_Pf = toBoot.element.BootPrefetchBytes;
                }
                else
                {
                    if (toBoot.element.BootPrefetchInitTime > max_Pf)
                        max_Pf = toBoot.element.BootPrefetchInitTime;
                }
            }

            // A zero maximum (no prefetch data) gets a default of 100 for bytes or 60 for time so
            // the divisions below stay finite.
            if (max_Pf == 0)
            {
                if (bl_b)
                    max_Pf = 100;
                else
                    max_Pf = 60;
            }

            double Pf_left = 2;
            double Pf_bottom = 5;
            double Pf_width = PFTimeCanvas.ActualWidth - 2 * Pf_left;
            double Pf_height = PFTimeCanvas.ActualHeight - 2 * Pf_bottom;
            // Unlike the other charts this falls back to a 10 px column when there are no columns,
            // though the handlers only call it with a non-zero count.
            double Pf_element_width = 10;
            if (CorrCount != 0)
                Pf_element_width = Pf_width / CorrCount;
            foreach (ToBootElement toBoot in c_list_elToBoot)
            {
                Rectangle rect1 = new Rectangle();

                Point point1 = new Point();

                // Bars are placed by the boot's column index, the same mapping used by the
                // boot-time chart, so a boot's two bars line up vertically.
                point1.X = Pf_left + toBoot.element.Correleation * Pf_element_width;
                if (bl_b)
                {
                    // The bar's top is the bottom edge minus its scaled height; e.g. height 100,
                    // max 2,000,000 bytes and a 500,000-byte boot give a 25 px bar whose top is 5
                    // + 100 − 25 = 80.
                    point1.Y = Pf_bottom + Pf_height - Pf_height * toBoot.element.BootPrefetchBytes / max_Pf;
                }
                else
                {
                    point1.Y = Pf_bottom + Pf_height - Pf_height * toBoot.element.BootPrefetchInitTime / max_Pf;
                }

                double boot_element_width = 0.8 * Pf_element_width;
                double boot_1_height;
                if (bl_b)
                {
                    boot_1_height = Pf_height * toBoot.element.BootPrefetchBytes / max_Pf;
                }
                else
                {
                    boot_1_height = Pf_height * toBoot.element.BootPrefetchInitTime / max_Pf;
                }
                rect1.Height = boot_1_height;
                rect1.Width = boot_element_width;
                rect1.Fill = (FindResource("r_GraphPF_FG1f") as SolidColorBrush);
                rect1.Stroke = (FindResource("r_GraphPF_FG1s") as SolidColorBrush);
                Canvas.SetLeft(rect1, point1.X);
                Canvas.SetTop(rect1, point1.Y);

                ToolTip to = new ToolTip();
                TextBlock textBlockTime1 = new TextBlock();
                // The tooltip always shows both bytes and init time whichever mode is plotted; a
                // failure here leaves an empty tooltip but still adds the bar.
                try
                {
                    textBlockTime1.Text = toBoot.element.BootEndTime.ToShortDateString() + " " + toBoot.element.BootEndTime.ToShortTimeString() + "\n"
                        + toBoot.element.BootPrefetchBytes.ToString() + " bytes\n"
                        + (toBoot.element.BootPrefetchInitTime / 1000.0).ToString() + " PFTime";
                }
                catch (Exception ex)
                {
                    c_ErrCount++;
                    c_ErrorDetail += ex.Message + "\n";
                }
                to.Content = textBlockTime1;
                rect1.ToolTip = to;
                PFTimeCanvas.Children.Add(rect1);


            }

            // Scale labels are computed after the bars, so the unit reduction below changes only
            // the displayed number, not the bar heights.
            TextBlock textBlockHi = new TextBlock();
            TextBlock textBlockLo = new TextBlock();
            string unitString;
            // Bytes are reduced by 1024 at most twice with integer division; e.g. 3,500,000
            // becomes 3417 KB and then 3 MB, so the label shows "3MB".
            if (bl_b)
            {
                unitString = "bytes";
                if (max_Pf > 1024)
                {
                    max_Pf = max_Pf / 1024;
                    unitString = "KB";
                    if (max_Pf > 1024)
                    {
                        max_Pf = max_Pf / 1024;
                        unitString = "MB";
                    }
                }
            }
            else
            {
                unitString = "sec";
            }
            // In time mode the maximum is divided by 1000.0 and labelled in seconds; in bytes mode
            // the already reduced integer is shown as is.
            textBlockHi.Text = (bl_b ? max_Pf : max_Pf / 1000.0).ToString() + unitString;
            textBlockLo.Text = "0" + unitString;
            Label_PF_HiVal.Content = textBlockHi;
            Label_PF_LowVal.Content = textBlockLo;
        }

        /// <summary>
        /// Draws the ReadyBoost chart in one of ten modes picked by the radioButtonRB_* group. The
        /// else-if chains test the buttons in a fixed order and use the first one checked, once for
        /// the scale maximum, once for the labels and once per bar. Every mode draws one bar per
        /// record except the analysis mode, which stacks three segments.
        /// </summary>
        private void GenerateRBTimeGraph(int CorrCount)
        {
            RBTimeCanvas.Children.Clear();
            if (c_list_elRB.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Could not read ReadyBoot Data from Event Log";
                textBlock.FontSize = 22;
                textBlock.Foreground = new SolidColorBrush(Colors.Red);
                Canvas.SetTop(textBlock, RBTimeCanvas.ActualHeight / 2 - 12);
                Canvas.SetLeft(textBlock, 5);
                RBTimeCanvas.Children.Add(textBlock);
                return;
            }

            // Same margins as the other charts: 5 px top and bottom, 2 px on each side.
            double RBtop = 5;
            double RBleft = 2;
            double RBwidth = RBTimeCanvas.ActualWidth - 2 * RBleft;
            double RBheight = RBTimeCanvas.ActualHeight - 2 * RBtop;

            double RBelement_width = 0;
            if (CorrCount != 0)
                RBelement_width = RBwidth / CorrCount;

            double RBmax = 0;
            double RBdeltaVal = 0;

            // Each branch tracks the largest value of the selected quantity; in efficiency mode
            // the scale is a fixed 100%, so the loop stops at the first record.
            foreach (RBElement RBe in c_list_elRB)
            {
                if (radioButtonRB_Eff.IsChecked == true)
                {
                    RBmax = 100;
                    break;

                }
                else if (radioButtonRB_Hpct.IsChecked == true)
                {
                    // Ratio mode plots (IoRead − CacheHit) / Prefetch; e.g. reads 120, hits 60 and
                    // prefetch 80 give 0.75. Records with zero prefetch bytes are left out of the
                    // maximum.
                    if (RBe.element.RB_PrefetchBytes > 0)
                    {
                        double hpct = (double)(RBe.element.RB_IoReadBytes - RBe.element.RB_CacheHitBytes) / RBe.element.RB_PrefetchBytes;
                        if (hpct > RBmax)
                            RBmax = hpct;
                    }
                }
                else if (radioButtonRB_IoB.IsChecked == true)
                {
                    if (RBe.element.RB_IoReadBytes > RBmax)
                        RBmax = RBe.element.RB_IoReadBytes;
                }
                else if (radioButtonRB_IoC.IsChecked == true)
                {
                    if (RBe.element.RB_IoReadCount > RBmax)
                        RBmax = RBe.element.RB_IoReadCount;
                }
                else if (radioButtonRB_ChB.IsChecked == true)
                {
                    if (RBe.element.RB_CacheHitBytes > RBmax)
                        RBmax = RBe.element.RB_CacheHitBytes;
                }
                else if (radioButtonRB_ChC.IsChecked == true)
                {
                    if (RBe.element.RB_CacheHitCount > RBmax)
                        RBmax = RBe.element.RB_CacheHitCount;
                }
                else if (radioButtonRB_PfB.IsChecked == true)
                {
                    if (RBe.element.RB_PrefetchBytes > RBmax)
                        RBmax = RBe.element.RB_PrefetchBytes;
                }
                else if (radioButtonRB_PfC.IsChecked == true)
                {
                    if (RBe.element.RB_PrefetchReadCount > RBmax)
                        RBmax = RBe.element.RB_PrefetchReadCount;
                }
                else if (radioButtonRB_PfDt.IsChecked == true)
                {
                    if (RBe.element.RB_PrefetchDiskTimeUs > RBmax)
                        RBmax = RBe.element.RB_PrefetchDiskTimeUs;
                }
                else if (radioButtonRB_Anal.IsChecked == true)
                {
                    // In analysis mode the stack is hits + (prefetch − hits) + (reads − hits),
                    // which simplifies to reads + prefetch − hits, so the tallest stack sets the
                    // scale; e.g. 100, 80 and 60 MB give 120 MB.
                    if (RBe.element.RB_IoReadBytes + RBe.element.RB_PrefetchBytes - RBe.element.RB_CacheHitBytes > RBmax)
                        RBmax = RBe.element.RB_IoReadBytes + RBe.element.RB_PrefetchBytes - RBe.element.RB_CacheHitBytes;

                }

            }
            // A zero maximum becomes 10 so bar heights stay finite when every value is zero or no
            // mode is checked.
            if (RBmax == 0)
                RBmax = 10;

            // Labels follow the same mode order; count modes show bare integers, byte modes append
            // "bytes", and the analysis mode shows whole megabytes through integer division by
            // 1024×1024.
            if (radioButtonRB_Eff.IsChecked == true)
            {
                Label_RBLowVal.Content = "0 %";
                Label_RBHiVal.Content = "100%";
            }
            else if (radioButtonRB_Hpct.IsChecked == true)
            {
                Label_RBLowVal.Content = "0 to 1";
                Label_RBHiVal.Content = RBmax.ToString() + " to 1";
            }
            else if (radioButtonRB_IoB.IsChecked == true)
            {
                Label_RBLowVal.Content = "0 bytes";
                Label_RBHiVal.Content = ((ulong)RBmax).ToString() + " bytes";
            }
            else if (radioButtonRB_IoC.IsChecked == true)
            {
                Label_RBLowVal.Content = "0";
                Label_RBHiVal.Content = ((ulong)RBmax).ToString();
            }
            else if (radioButtonRB_ChB.IsChecked == true)
            {
                Label_RBLowVal.Content = "0 bytes";
                Label_RBHiVal.Content = ((ulong)RBmax).ToString() + " bytes";
            }
            else if (radioButtonRB_ChC.IsChecked == true)
            {
                Label_RBLowVal.Content = "0";
                Label_RBHiVal.Content = ((ulong)RBmax).ToString();
            }
            else if (radioButtonRB_PfB.IsChecked == true)
            {
                Label_RBLowVal.Content = "0 bytes";
                Label_RBHiVal.Content = ((ulong)RBmax).ToString() + " bytes";
            }
            else if (radioButtonRB_PfC.IsChecked == true)
            {
                Label_RBLowVal.Content = "0";
                Label_RBHiVal.Content = ((ulong)RBmax).ToString();
            }
            else if (radioButtonRB_PfDt.IsChecked == true)
            {
                Label_RBLowVal.Content = "0 uSecs";
                Label_RBHiVal.Content = ((ulong)RBmax).ToString() + " uSecs";
            }
            else if (radioButtonRB_Anal.IsChecked == true)
            {
                Label_RBLowVal.Content = "0 bytes";
                Label_RBHiVal.Content = (((ulong)RBmax) / (1024*1024)).ToString() + " MB";
            }


            // Per record: compute up to three segment heights for the chosen mode, stack them
            // upward from the bottom edge, and attach one tooltip shared by all segments.
            foreach (RBElement RBe in c_list_elRB)
            {
                Rectangle rectRBa = new Rectangle();
                Rectangle rectRBb = new Rectangle();
                Rectangle rectRBc = new Rectangle();

                Point pointA = new Point();
                Point pointB = new Point();
                Point pointC = new Point();

                pointA.X = RBleft + RBe.element.Correleation * RBelement_width;
                pointB.X = pointA.X;
                pointC.X = pointA.X;
                double height1 = 0;
                double height2 = 0;
                double height3 = 0;

                // Efficiency is hits as a percentage of prefetched bytes, capped at 100; e.g. 60
                // of 80 bytes gives 75%. Zero prefetch plots as 0.
                if (radioButtonRB_Eff.IsChecked == true)
                {
                    RBdeltaVal = 0;
                    if (RBe.element.RB_PrefetchBytes != 0)
                    {
                        RBdeltaVal = (100.0 * RBe.element.RB_CacheHitBytes / RBe.element.RB_PrefetchBytes);
                    }
                    if (RBdeltaVal > 100.0)
                        RBdeltaVal = 100.0;;
                    height1 = RBheight * RBdeltaVal / RBmax;
                }
                else if (radioButtonRB_Hpct.IsChecked == true)
                {
                    // Same ratio as the maximum pass, so the largest record reaches exactly full
                    // height.
                    RBdeltaVal = 0;
                    if (RBe.element.RB_PrefetchBytes != 0)
                    {
                        RBdeltaVal = (double)(RBe.element.RB_IoReadBytes - RBe.element.RB_CacheHitBytes) / RBe.element.RB_PrefetchBytes;
                    }
                    height1 = RBheight * RBdeltaVal / RBmax;
                }
                else if (radioButtonRB_IoB.IsChecked == true)
                {
                    height1 = RBheight * RBe.element.RB_IoReadBytes / RBmax;
                }
                else if (radioButtonRB_IoC.IsChecked == true)
                {
                    height1 = RBheight * RBe.element.RB_IoReadCount / RBmax;
                }
                else if (radioButtonRB_ChB.IsChecked == true)
                {
                    height1 = RBheight * RBe.element.RB_CacheHitBytes / RBmax;
                }
                else if (radioButtonRB_ChC.IsChecked == true)
                {
                    height1 = RBheight * RBe.element.RB_CacheHitCount / RBmax;
                }
                else if (radioButtonRB_PfB.IsChecked == true)
                {
                    height1 = RBheight * RBe.element.RB_PrefetchBytes / RBmax;
                }
                else if (radioButtonRB_PfC.IsChecked == true)
                {
                    height1 = RBheight * RBe.element.RB_PrefetchReadCount / RBmax;
                }
                else if (radioButtonRB_PfDt.IsChecked == true)
                {
                    height1 = RBheight * RBe.element.RB_PrefetchDiskTimeUs / RBmax;
                }
                else if (radioButtonRB_Anal.IsChecked == true)
                {
                    // Analysis segments, bottom to top: cache hits, prefetched bytes never hit,
                    // and reads that missed the cache. With 100 MB read, 80 MB prefetched and 60
                    // MB hit, they are 60, 20 and 40 MB.
                    height1 = RBheight * RBe.element.RB_CacheHitBytes / RBmax;
                    height2 = RBheight * (RBe.element.RB_PrefetchBytes - RBe.element.RB_CacheHitBytes) / RBmax;
                    height3 = RBheight * (RBe.element.RB_IoReadBytes - RBe.element.RB_CacheHitBytes) / RBmax;
                }



                // Segment B sits directly above A and C above B; outside analysis mode height2 and
                // height3 are 0, so B and C would collapse onto A's top.
                pointA.Y = RBtop + RBheight - height1;
                pointB.Y = pointA.Y - height2;
                pointC.Y = pointB.Y - height3;


                double width = 0.8 * RBelement_width;

                rectRBa.Height = height1;
                rectRBb.Height = height2;
                rectRBc.Height = height3;

                rectRBa.Width = width;
                rectRBb.Width = width;
                rectRBc.Width = width;

                rectRBa.Fill = (FindResource("r_GraphRB_FG1f") as SolidColorBrush);
                rectRBa.Stroke = (FindResource("r_GraphRB_FG1s") as SolidColorBrush);
                rectRBb.Fill = (FindResource("r_GraphRB_FG2f") as SolidColorBrush);
                rectRBb.Stroke = (FindResource("r_GraphRB_FG2s") as SolidColorBrush);
                rectRBc.Fill = (FindResource("r_GraphRB_FG3f") as SolidColorBrush);
                rectRBc.Stroke = (FindResource("r_GraphRB_FG3s") as SolidColorBrush);


                Canvas.SetLeft(rectRBa, pointA.X);
                Canvas.SetTop(rectRBa, pointA.Y);
                Canvas.SetLeft(rectRBb, pointB.X);
                Canvas.SetTop(rectRBb, pointB.Y);
                Canvas.SetLeft(rectRBc, pointC.X);
                Canvas.SetTop(rectRBc, pointC.Y);

                ToolTip to = new ToolTip();

                try
                {
                    // The analysis tooltip lists the three segments top-down in megabytes, each in
                    // its segment's colour; other modes show the event time and the raw byte
                    // counts in KB, using integer division.
                    if (radioButtonRB_Anal.IsChecked == true)
                    {
                        TextBlock textblockRBCa = new TextBlock();
                        TextBlock textblockRBCp = new TextBlock();
                        TextBlock textblockRBCh = new TextBlock();

                        textblockRBCa.Text = "Cache Miss=" + ((RBe.element.RB_IoReadBytes - RBe.element.RB_CacheHitBytes) / 1048576.0).ToString() + "MB";
                        textblockRBCp.Text = "Waisted PF=" + ((RBe.element.RB_PrefetchBytes - RBe.element.RB_CacheHitBytes) / 1048576.0).ToString() + "MB";
                        textblockRBCh.Text = "Cache Hits=" + (RBe.element.RB_CacheHitBytes / 1048576.0).ToString() + "MB";


                        textblockRBCa.Foreground = (FindResource("r_GraphRB_FG3f") as SolidColorBrush);
                        textblockRBCp.Foreground = (FindResource("r_GraphRB_FG2f") as SolidColorBrush);
                        textblockRBCh.Foreground = (FindResource("r_GraphRB_FG1f") as SolidColorBrush);

                        StackPanel sp = new StackPanel();
                        sp.Orientation = Orientation.Vertical;
                        sp.Children.Add(textblockRBCa);
                        sp.Children.Add(textblockRBCp);
                        sp.Children.Add(textblockRBCh);

                        to.Content = sp;
                    }
                    else
                    {
                        TextBlock textblockRB1 = new TextBlock();

                        textblockRB1.Text = RBe.element.EventTime.ToShortDateString() + " " + RBe.element.EventTime.ToShortTimeString() + "\nPfRd="
                            + (RBe.element.RB_PrefetchBytes / 1024).ToString() + "Kb IoRd=" + (RBe.element.RB_IoReadBytes / 1024).ToString() + "Kb Hits="
                            + (RBe.element.RB_CacheHitBytes / 1024).ToString() + "Kb  ";

                        to.Content = textblockRB1;
                    }
                }
                catch (Exception ex)
                {
                    c_ErrCount++;
                    c_ErrorDetail += ex.Message + "\n";
                }

                rectRBa.ToolTip = to;
                rectRBb.ToolTip = to;
                rectRBc.ToolTip = to;

                // Only the analysis mode adds the second and third rectangles; in other modes they
                // were built but stay off the canvas.
                RBTimeCanvas.Children.Add(rectRBa);
                if (radioButtonRB_Anal.IsChecked == true)
                {
                    RBTimeCanvas.Children.Add(rectRBb);
                    RBTimeCanvas.Children.Add(rectRBc);
                }



            }
        }

        /// <summary>
        /// Marks each defrag run with a full-height bar in the column of its start time; there is
        /// no scale, only presence and position.
        /// </summary>
        private void GenerateDFTimeGraph(int CorrCount)
        {
            DefragTimeCanvas.Children.Clear();

            if (c_list_elDF.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Could not read Defrag Data from Event Log";
                textBlock.FontSize = 22;
                textBlock.Foreground = new SolidColorBrush(Colors.Red);
                Canvas.SetTop(textBlock, DefragTimeCanvas.ActualHeight / 2 - 12);
                Canvas.SetLeft(textBlock, 5);
                DefragTimeCanvas.Children.Add(textBlock);
                return;
            }

            // Only 1 px top margin here, so the bar spans the canvas height minus 2.
            double DFtop = 1;
            double DFleft = 2;
            double DFwidth = DefragTimeCanvas.ActualWidth - 2 * DFleft;
            double DFheight = DefragTimeCanvas.ActualHeight - 2 * DFtop;

            double DFelement_width = 0;
            if (CorrCount != 0)
                DFelement_width = DFwidth / CorrCount;


            foreach (DFElement DFe in c_list_elDF)
            {
                Rectangle rectDF = new Rectangle();

                Point pointA = new Point();


                // Column placement uses the run's Correleation index, the window containing or
                // following its StartTime.
                pointA.X = DFleft + DFe.element.Correleation * DFelement_width;
                pointA.Y = DFtop;

                double width = 0.8 * DFelement_width;

                rectDF.Height = DFheight;

                rectDF.Width = width;


                rectDF.Fill = (FindResource("r_GraphDF_FG1f") as SolidColorBrush);
                rectDF.Stroke = (FindResource("r_GraphDF_FG1s") as SolidColorBrush);


                Canvas.SetLeft(rectDF, pointA.X);
                Canvas.SetTop(rectDF, pointA.Y);

                ToolTip to = new ToolTip();
                TextBlock textBlock = new TextBlock();
                // The tooltip shows only the start time; a formatting failure is counted and
                // leaves an empty tooltip.
                try
                {
                    textBlock.Text = "Defrag at " + DFe.element.StartTime.ToShortDateString() + " " + DFe.element.StartTime.ToShortTimeString();
                }
                catch (Exception ex)
                {
                    c_ErrCount++;
                    c_ErrorDetail += ex.Message + "\n";
                }

                to.Content = textBlock;
                rectDF.ToolTip = to;

                DefragTimeCanvas.Children.Add(rectDF);
            }


        }


        /// <summary>
        /// Draws one bar per shutdown, height proportional to ShutdownTime against the largest
        /// shutdown time; the tooltip breaks the total into its phases, labelled in milliseconds.
        /// </summary>
        private void GenerateShutdownTimeGraph(int CorrCount)
        {

            ShutdownTimeCanvas.Children.Clear();

            if (c_list_elToShutdown.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Could not read Shutdown Data from Event Log";
                textBlock.FontSize = 22;
                textBlock.Foreground = new SolidColorBrush(Colors.Red);
                Canvas.SetTop(textBlock, ShutdownTimeCanvas.ActualHeight / 2 - 12);
                Canvas.SetLeft(textBlock, 5);
                ShutdownTimeCanvas.Children.Add(textBlock);
                return;
            }
            double ST_top = 5;
            double ST_left = 2;
            double ST_width = ShutdownTimeCanvas.ActualWidth - 2 * ST_left;
            double ST_height = ShutdownTimeCanvas.ActualHeight - 2 * ST_top;

            double ST_element_width = 0;
            if (CorrCount != 0)
                ST_element_width = ST_width / CorrCount;

            // ST_max is a double, so the label below uses floating division: a longest shutdown of
            // 45500 gives "45.5".
            double ST_max = 0;

            foreach (ToShutdownElement ToST in c_list_elToShutdown)
            {
                if (ToST.element.ShutdownTime > ST_max)
                    ST_max = ToST.element.ShutdownTime;


            }
            // With no positive shutdown time the scale falls back to 60000, showing "60" on the
            // high label.
            if (ST_max == 0)
                ST_max = 60000;

            Label_ST_LowVal.Content = "0 sec";
            Label_ST_HiVal.Content = (ST_max / 1000).ToString();

            foreach (ToShutdownElement ToST in c_list_elToShutdown)
            {
                Rectangle rectST = new Rectangle();

                Point pointA = new Point();


                // The bar sits in the shutdown's column and rises from the bottom edge; its top is
                // the bottom minus the same scaled height given to the rectangle.
                pointA.X = ST_left + ToST.element.Correleation * ST_element_width;
                pointA.Y = ST_top + ST_height - ST_height * ToST.element.ShutdownTime / ST_max;

                double width = 0.8 * ST_element_width;
                double height = ST_height * ToST.element.ShutdownTime / ST_max;

                rectST.Height = height;

                rectST.Width = width;


                rectST.Fill = (FindResource("r_GraphST_FG1f") as SolidColorBrush);
                rectST.Stroke = (FindResource("r_GraphST_FG1s") as SolidColorBrush);


                Canvas.SetLeft(rectST, pointA.X);
                Canvas.SetTop(rectST, pointA.Y);

                ToolTip to = new ToolTip();
                TextBlock textBlock1 = new TextBlock();
                try
                {
                    // The tooltip lists the total, the start date and time, the end time, then
                    // each shutdown phase, one per line.
                    textBlock1.Text = ToST.element.ShutdownTime.ToString() + " ms\n"
                        + ToST.element.ShutdownStartTime.ToShortDateString() + ToST.element.ShutdownStartTime.ToShortTimeString() + " to "
                        + ToST.element.ShutdownEndTime.ToShortTimeString() + "\n"
                        + "Notifications: " + ToST.element.ShutdownPreShutdownNotificationsTime.ToString() + " ms\n"
                        + "User Session: " + ToST.element.ShutdownUserSessionTime.ToString() + " ms\n"
                        + "User Policy: " + ToST.element.ShutdownUserPolicyTime.ToString() + " ms\n"
                        + "User Profile: " + ToST.element.ShutdownUserProfilesTime.ToString() + " ms\n"
                        + "Services: " + ToST.element.ShutdownServicesTime.ToString() + " ms\n"
                        + "System Session: " + ToST.element.ShutdownSystemSessionsTime.ToString() + " ms\n"
                        + "Kernel: " + ToST.element.ShutdownKernelTime.ToString() + " ms\n";
                }
                catch (Exception ex)
                {
                    c_ErrCount++;
                    c_ErrorDetail += ex.Message + "\n";
                }
                to.Content = textBlock1;
                rectST.ToolTip = to;

                ShutdownTimeCanvas.Children.Add(rectST);
            }
        }

        /// <summary>
        /// Draws resume durations from standby or hibernate, one bar per record scaled against the
        /// largest StandbyResumeTotal, on ResumeTimeCanvas.
        /// </summary>
        private void GenerateStandbyStartupTimeGraph(int CorrCount)
        {

            ResumeTimeCanvas.Children.Clear();

            if (c_list_elToStandby.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Could not read Standby/Hibernate Data from Event Log";
                textBlock.FontSize = 22;
                textBlock.Foreground = new SolidColorBrush(Colors.Red);
                Canvas.SetTop(textBlock, ResumeTimeCanvas.ActualHeight / 2 - 12);
                Canvas.SetLeft(textBlock, 5);
                ResumeTimeCanvas.Children.Add(textBlock);
                return;
            }
            double ST_top = 5;
            double ST_left = 2;
            double ST_width = ResumeTimeCanvas.ActualWidth - 2 * ST_left;
            double ST_height = ResumeTimeCanvas.ActualHeight - 2 * ST_top;

            double ST_element_width = 0;
            if (CorrCount != 0)
                ST_element_width = ST_width / CorrCount;

            double ST_max = 0;

            foreach (ToStandbyResumeElement ToST in c_list_elToStandby)
            {
                // A zero maximum falls back to 60000, the same default as the shutdown chart.
                if (ToST.element.StandbyResumeTotal > ST_max)
                    ST_max = ToST.element.StandbyResumeTotal;


            }
            if (ST_max == 0)
                ST_max = 60000;

            Label_HYup_LowVal.Content = "0 sec";
            Label_HYup_HiVal.Content = (ST_max / 1000).ToString();

            foreach (ToStandbyResumeElement ToST in c_list_elToStandby)
            {
                Rectangle rectST = new Rectangle();

                Point pointA = new Point();


                // Resume bars are placed by CorreleationDown, the column of the suspend start, so
                // each resume bar lines up with its suspend bar in the standby-shutdown chart;
                // HYUp_Click matches on the same index.
                pointA.X = ST_left + ToST.element.CorreleationDown * ST_element_width;
                pointA.Y = ST_top + ST_height - ST_height * ToST.element.StandbyResumeTotal / ST_max;

                double width = 0.8 * ST_element_width;
                double height = ST_height * ToST.element.StandbyResumeTotal / ST_max;

                rectST.Height = height;

                rectST.Width = width;


                rectST.Fill = (FindResource("r_GraphHyUp_FG1f") as SolidColorBrush);
                rectST.Stroke = (FindResource("r_GraphHyUp_FG1s") as SolidColorBrush);


                Canvas.SetLeft(rectST, pointA.X);
                Canvas.SetTop(rectST, pointA.Y);

                ToolTip to = new ToolTip();
                TextBlock textBlock1 = new TextBlock();
                try
                {
                    // The tooltip lists the resume total, the resume start and end, the
                    // app/device/service counts, then the resume phases labelled in ms.
                    textBlock1.Text = ToST.element.StandbyResumeTotal.ToString() + " ms\n"
                        + ToST.element.ResumeStartTime.ToShortDateString() + " " + ToST.element.ResumeStartTime.ToShortTimeString() + " to "
                        + ToST.element.ResumeEndTime.ToShortTimeString() + "\n"
                        + "App/Device/Service Counts: " + ToST.element.StandbyAppCount.ToString()  + " "
                        + ToST.element.StandbyDevicesCount.ToString() + " " + ToST.element.StandbyServicesCount.ToString() + " \n"
                        + "S3 Bios Init: " + ToST.element.StandbyResumeS3BiosInitTime.ToString() + " ms\n"
                        + "Read Hiberfil: " + ToST.element.StandbyResumeHibernateRead.ToString() + " ms\n"
                        + "Resume Devices: " + ToST.element.StandbyResumeResumeDevices.ToString() + " ms\n";

                }
                catch (Exception ex)
                {
                    c_ErrCount++;
                    c_ErrorDetail += ex.Message + "\n";
                }
                to.Content = textBlock1;
                rectST.ToolTip = to;

                ResumeTimeCanvas.Children.Add(rectST);
            }
        }
        /// <summary>
        /// Draws suspend durations (StandbySuspendTotal) for the same records as the resume chart,
        /// using the same column mapping and the same 60000 fallback.
        /// </summary>
        private void GenerateStandbyShutdownTimeGraph(int CorrCount)
        {
            
            ToStHiberTimeCanvas.Children.Clear();

            if (c_list_elToStandby.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Could not read Standby/Hibernate Data from Event Log";
                textBlock.FontSize = 22;
                textBlock.Foreground = new SolidColorBrush(Colors.Red);
                Canvas.SetTop(textBlock, ToStHiberTimeCanvas.ActualHeight / 2 - 12);
                Canvas.SetLeft(textBlock, 5);
                ToStHiberTimeCanvas.Children.Add(textBlock);
                return;
            }
            double ST_top = 5;
            double ST_left = 2;
            double ST_width = ToStHiberTimeCanvas.ActualWidth - 2 * ST_left;
            double ST_height = ToStHiberTimeCanvas.ActualHeight - 2 * ST_top;

            double ST_element_width = 0;
            if (CorrCount != 0)
                ST_element_width = ST_width / CorrCount;

            double ST_max = 0;

            foreach (ToStandbyResumeElement ToST in c_list_elToStandby)
            {
                if (ToST.element.StandbySuspendTotal > ST_max)
                    ST_max = ToST.element.StandbySuspendTotal;


            }
            if (ST_max == 0)
                ST_max = 60000;

            Label_HYdown_LowVal.Content = "0 sec";
            Label_HYdown_HiVal.Content = (ST_max / 1000).ToString();

            foreach (ToStandbyResumeElement ToST in c_list_elToStandby)
            {
                Rectangle rectST = new Rectangle();

                Point pointA = new Point();


                // Placed by CorreleationDown like the resume chart, so the two standby charts
                // share columns.
                pointA.X = ST_left + ToST.element.CorreleationDown * ST_element_width;
                pointA.Y = ST_top + ST_height - ST_height * ToST.element.StandbySuspendTotal / ST_max;

                double width = 0.8 * ST_element_width;
                double height = ST_height * ToST.element.StandbySuspendTotal / ST_max;

                rectST.Height = height;

                rectST.Width = width;


                rectST.Fill = (FindResource("r_GraphHyDown_FG1f") as SolidColorBrush);
                rectST.Stroke = (FindResource("r_GraphHyDown_FG1s") as SolidColorBrush);


                Canvas.SetLeft(rectST, pointA.X);
                Canvas.SetTop(rectST, pointA.Y);

                ToolTip to = new ToolTip();
                TextBlock textBlock1 = new TextBlock();
                try
                {
                    // The tooltip gives the suspend total, the start and end, the counts, then
                    // each suspend phase in ms, one per line.
                    textBlock1.Text = ToST.element.StandbySuspendTotal.ToString() + " ms\n"
                        + ToST.element.StandbyStartTime.ToShortDateString() + " " + ToST.element.StandbyStartTime.ToShortTimeString() + " to "
                        + ToST.element.StandbyEndTime.ToShortTimeString() + "\n"
                        + "App/Device/Service Counts: " + ToST.element.StandbyAppCount.ToString()  + " "
                        + ToST.element.StandbyDevicesCount.ToString() + " " + ToST.element.StandbyServicesCount.ToString() + " \n"
                        + "Suspend ShowUI: " + ToST.element.StandbySuspendShowUI.ToString() + " ms\n"
                        + "Query Apps: " + ToST.element.StandbySuspendQueryApps.ToString() + " ms\n"
                        + "Suspend Apps: " + ToST.element.StandbySuspendApps.ToString() + " ms\n"
                        + "Query Services: " + ToST.element.StandbySuspendQueryServices.ToString() + " ms\n"
                        + "Suspend Services: " + ToST.element.StandbySuspendServices.ToString() + " ms\n"
                        + "Query Devices: " + ToST.element.StandbySuspendQueryDevices.ToString() + " ms\n"
                        + "Suspend Devices: " + ToST.element.StandbySuspendSuspendDevices.ToString() + " ms\n"
                        + "Suspend Winlogon: " + ToST.element.StandbySuspendWinlogon.ToString() + " ms\n"
                        + "Lock Pageable: " + ToST.element.StandbySuspendLockPageableSections.ToString() + " ms\n"
                        + "Pre-Sleep Callbacks: " + ToST.element.StandbySuspendPreSleepCallbacks.ToString() + " ms\n"
                        + "Prep Superfetch: " + ToST.element.StandbySuspendSuperfetchPageIn.ToString() + " ms\n"
                        + "Suspend Worker Threads: " + ToST.element.StandbySuspendSwapInWorkerThreads.ToString() + " ms\n"
                        + "Flush Files: " + ToST.element.StandbySuspendFlushVolumes.ToString() + " ms\n"
                        + "Write Hiberfil: " + ToST.element.StandbySuspendHibernateWrite.ToString() + " ms\n";

                }
                catch (Exception ex)
                {
                    c_ErrCount++;
                    c_ErrorDetail += ex.Message + "\n";
                }
                to.Content = textBlock1;
                rectST.ToolTip = to;

                ToStHiberTimeCanvas.Children.Add(rectST);
            }
        }


        /// <summary>
        /// Opens a DetailRecord for the boot under the mouse. The click's X is turned into a column
        /// number, the first boot with that column is taken, and the ReadyBoost record in the same
        /// column, if any, is passed with it.
        /// </summary>
        private void BT_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (c_CorrCount > 0)
                {
                    try
                    {
                        Point p = e.GetPosition(BootTimeCanvas);
                        // Column width here is the full canvas width divided by the column count;
                        // e.g. 800 px and 40 columns give 20, so a click at X 130 selects column
                        // 6.
                        double width = BootTimeCanvas.ActualWidth / c_CorrCount;
                        int corrNo = (int)((p.X - BootTimeCanvas.Margin.Left) / width);
                        // Counts boots until one matches the column; when none matches, iVal ends
                        // at Count, the indexer below throws, and the inner catch records it, so
                        // no window opens.
                        int iVal = 0;
                        foreach (ToBootElement toboot in c_list_elToBoot)
                        {
                            if (toboot.element.Correleation == corrNo)
                                break;
                            iVal++;
                        }
                        ToBootElement toBoot = c_list_elToBoot[iVal];
                        // Stays null when no ReadyBoost record shares the boot's column;
                        // DetailRecord receives the null as is.
                        RBElement RBel = null;
                        foreach (RBElement RB in c_list_elRB)
                        {
                            if (toBoot.element.Correleation == RB.element.Correleation)
                            {
                                RBel = RB;
                                break;
                            }
                        }

                        DetailRecord DR = new DetailRecord(toBoot, RBel);
                        DR.Show();
                    }
                    catch (Exception ex)
                    {
                        c_ErrCount++;
                        c_ErrorDetail += ex.Message + "\n";
                    }
                }
            }
            catch { }

        }

        /// <summary>
        /// Same lookup as BT_Click but measured on the prefetch canvas, so clicking a prefetch bar
        /// opens the same boot detail window.
        /// </summary>
        private void PF_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (c_CorrCount > 0)
                {
                    Point p = e.GetPosition(PFTimeCanvas);
                    try
                    {
                        {
                            double width = PFTimeCanvas.ActualWidth / c_CorrCount;
                            int corrNo = (int)((p.X - PFTimeCanvas.Margin.Left) / width);
                            int iVal = 0;
                            foreach (ToBootElement toboot in c_list_elToBoot)
                            {
                                if (toboot.element.Correleation == corrNo)
                                    break;
                                iVal++;
                            }
                            ToBootElement toBoot = c_list_elToBoot[iVal];
                            RBElement RBel = null;
                            foreach (RBElement RB in c_list_elRB)
                            {
                                if (toBoot.element.Correleation == RB.element.Correleation)
                                {
                                    RBel = RB;
                                    break;
                                }
                            }

                            DetailRecord DR = new DetailRecord(toBoot, RBel);
                            DR.Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        c_ErrCount++;
                        c_ErrorDetail += ex.Message + "\n";
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts from the ReadyBoost record in the clicked column and then finds the boot in the
        /// same column; toBoot stays null when none matches. If no ReadyBoost record has that
        /// column, reading RBel throws and the outer catch discards it, so nothing opens.
        /// </summary>
        private void RB_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (c_CorrCount > 0)
                {
                    ToBootElement toBoot = null;
                    RBElement RBel = null;
                    Point p = e.GetPosition(RBTimeCanvas);
                    double width = RBTimeCanvas.ActualWidth / c_CorrCount;
                    int corrNo = (int)((p.X - RBTimeCanvas.Margin.Left) / width);
                    int iVal = 0;
                    foreach (RBElement RB in c_list_elRB)
                    {
                        if (RB.element.Correleation == corrNo)
                        {
                            RBel = RB;
                            break;
                        }
                        iVal++;
                    }
                    foreach (ToBootElement toboot in c_list_elToBoot)
                    {
                        if (RBel.element.Correleation == toboot.element.Correleation)
                        {
                            toBoot = toboot;
                            break;
                        }
                    }

                    DetailRecord DR = new DetailRecord(toBoot, RBel);
                    DR.Show();
                }
            }
            catch { }
        }

        /// <summary>
        /// Opens a DetailRecordST for the first shutdown whose column matches the click; a click on
        /// an empty column does nothing.
        /// </summary>
        private void ST_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (c_CorrCount > 0)
                {
                    Point p = e.GetPosition(ShutdownTimeCanvas);
                    double width = ShutdownTimeCanvas.ActualWidth / c_CorrCount;
                    int corrNo = (int)((p.X - ShutdownTimeCanvas.Margin.Left) / width);
                    // Only the first match opens a window, so several shutdowns sharing a column
                    // show only the earliest one in list order.
                    foreach (ToShutdownElement dr in c_list_elToShutdown)
                    {
                        if (dr.element.Correleation == corrNo)
                        {
                            DetailRecordST DRST = new DetailRecordST(dr);
                            DRST.Show();
                            break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Opens a DetailRecordSB for the standby record whose suspend column matches the click on
        /// the suspend chart.
        /// </summary>
        private void HYDown_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (c_CorrCount > 0)
                {
                    Point p = e.GetPosition(ToStHiberTimeCanvas);
                    double width = ToStHiberTimeCanvas.ActualWidth / c_CorrCount;
                    int corrNo = (int)((p.X - ToStHiberTimeCanvas.Margin.Left) / width);
                    foreach (ToStandbyResumeElement dr in c_list_elToStandby)
                    {
                        if (dr.element.CorreleationDown == corrNo)
                        {
                            DetailRecordSB DRST = new DetailRecordSB(dr);
                            DRST.Show();
                            break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same lookup on the resume chart, also by CorreleationDown, which matches how the resume
        /// bars were placed; unlike the others it has no try block.
        /// </summary>
        private void HYUp_Click(object sender, MouseButtonEventArgs e)
        {
            if (c_CorrCount > 0)
            {
                Point p = e.GetPosition(ResumeTimeCanvas);
                double width = ResumeTimeCanvas.ActualWidth / c_CorrCount;
                int corrNo = (int)((p.X - ResumeTimeCanvas.Margin.Left) / width);
                foreach (ToStandbyResumeElement dr in c_list_elToStandby)
                {
                    if (dr.element.CorreleationDown == corrNo)
                    {
                        DetailRecordSB DRST = new DetailRecordSB(dr);
                        DRST.Show();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The six boot-phase checkbox handlers all just redraw the boot chart, which rereads every
        /// checkbox state; the count check skips drawing before the first run.
        /// </summary>
        private void checkBoxBT_P_Checked(object sender, RoutedEventArgs e)
        {
            if (c_CorrCount != 0)
                GenerateBootTimeGraph(c_CorrCount);
        }

        private void checkBoxBT_M_Checked(object sender, RoutedEventArgs e)
        {
            if (c_CorrCount != 0)
                GenerateBootTimeGraph(c_CorrCount);
        }

        private void checkBoxBT_O_Checked(object sender, RoutedEventArgs e)
        {
            if (c_CorrCount != 0)
                GenerateBootTimeGraph(c_CorrCount);
        }

        private void checkBoxBT_P_UnChecked(object sender, RoutedEventArgs e)
        {
            if (c_CorrCount != 0)
                GenerateBootTimeGraph(c_CorrCount);
        }

        private void checkBoxBT_M_UnChecked(object sender, RoutedEventArgs e)
        {
            if (c_CorrCount != 0)
                GenerateBootTimeGraph(c_CorrCount);
        }

        private void checkBoxBT_O_UnChecked(object sender, RoutedEventArgs e)
        {
            if (c_CorrCount != 0)
                GenerateBootTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// The two prefetch radio buttons are kept mutually exclusive by hand: checking one clears
        /// the other and unchecking one sets the other, so exactly one mode is chosen before the
        /// chart is redrawn.
        /// </summary>
        private void radioButtonPF_B_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonPF_T.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateBootPFGraph(c_CorrCount);
        }

        private void radioButtonPF_B_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonPF_T.IsChecked = true;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateBootPFGraph(c_CorrCount);
        }

        private void radioButtonPF_T_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonPF_B.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateBootPFGraph(c_CorrCount);
        }

        private void radioButtonPF_T_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonPF_B.IsChecked = true;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateBootPFGraph(c_CorrCount);
        }

        /// <summary>
        /// Each ReadyBoost mode handler clears the other nine buttons so only the chosen mode stays
        /// checked, then redraws; without this, the else-if chains would keep using whichever
        /// checked button comes first in their fixed order.
        /// </summary>
        private void radioButtonRB_Eff_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);

        }

        /// <summary>
        /// Selects the (reads − hits) / prefetch ratio mode.
        /// </summary>
        private void radioButtonRB_Hpct_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects raw I/O read bytes.
        /// </summary>
        private void radioButtonRB_IoB_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects I/O read count.
        /// </summary>
        private void radioButtonRB_IoC_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects cache-hit bytes.
        /// </summary>
        private void radioButtonRB_ChB_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects cache-hit count.
        /// </summary>
        private void radioButtonRB_ChC_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects prefetched bytes.
        /// </summary>
        private void radioButtonRB_PfB_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects prefetch read count.
        /// </summary>
        private void radioButtonRB_PfC_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects prefetch disk time, labelled in microseconds.
        /// </summary>
        private void radioButtonRB_PfDt_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_Anal.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);
        }

        /// <summary>
        /// Selects the three-segment analysis mode, the only one that draws stacked bars.
        /// </summary>
        private void radioButtonRB_Anal_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                radioButtonRB_Eff.IsChecked = false;
                radioButtonRB_Hpct.IsChecked = false;
                radioButtonRB_IoB.IsChecked = false;
                radioButtonRB_IoC.IsChecked = false;
                radioButtonRB_ChB.IsChecked = false;
                radioButtonRB_ChC.IsChecked = false;
                radioButtonRB_PfB.IsChecked = false;
                radioButtonRB_PfC.IsChecked = false;
                radioButtonRB_PfDt.IsChecked = false;
            }
            catch { }
            if (c_CorrCount != 0)
                GenerateRBTimeGraph(c_CorrCount);

        }

        /// <summary>
        /// Shows the about window modelessly.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            AboutBox1 about = new AboutBox1();
            about.Show();
        }

  




        /// <summary>
        /// Writes defrag, boot and ReadyBoost records to a CSV, one row per matching column,
        /// walking the three lists in order with one cursor each. If the file cannot be created, an
        /// error box is shown and nothing is written.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            StreamWriter sw;
            try
            {
                // A relative name, so the file lands in the process's current directory;
                // StreamWriter replaces any existing file of that name.
                sw = new StreamWriter("WhatsMyBootOutput.csv");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "CSV Error");
                return;
            }
            // The writer was created outside the using so that creation errors can be reported
            // separately; the using still closes it after the rows are written.
            using (sw)
            {
                // Eleven columns: counter, one defrag column, five boot columns and four
                // ReadyBoost columns; rows below leave placeholders for missing sources so the
                // columns stay aligned.
                string sbuild = "Counter, DFragEventTime, BootEventTimeStart, BootEventTimeEnd, OsLoaderUS, MainBootPathUS, PostBootUS, RBEventTime, IoReadBytes, PrefetchBytes, CacheHitBytes \n";
                sw.Write(sbuild);
                int iDF = 0;
                int iTB = 0;
                int iRB = 0;
                // The counter starts at −1 so records whose index was left at −1 are written
                // first; after a normal correlation every index is 0 or more, so the first pass
                // matches nothing and moves corr to 0.
                int corr = -1;
                // Each pass either consumes, from each list, the record under its cursor whose
                // index equals corr and writes one row, or, if none match, advances corr. Several
                // records of one list in the same column therefore produce several rows with the
                // same counter.
                while (iDF < c_list_elDF.Count || iTB < c_list_elToBoot.Count || iRB < c_list_elRB.Count)
                {
                    // Set when any source contributed to this row; a row with no data is dropped
                    // and used only to step to the next column.
                    bool elNoComma = false;
                    sbuild = corr.ToString() + ", ";
                    if (iDF < c_list_elDF.Count)
                    {
                        // A cursor moves only when its record matches the current column, so
                        // records are taken in list order and each appears once.
                        if (c_list_elDF[iDF].element.Correleation == corr)
                        {
                            sbuild += c_list_elDF[iDF].element.StartTime.ToShortDateString() + " " + c_list_elDF[iDF].element.StartTime.ToShortTimeString() + ", ";
                            iDF++;
                            elNoComma = true;
                        }
                        else
                            sbuild += " , ";
                    }
                    else
                        sbuild += " , ";
                    if (iTB < c_list_elToBoot.Count)
                    {
                        if (c_list_elToBoot[iTB].element.Correleation == corr)
                        {
                            sbuild += c_list_elToBoot[iTB].element.BootStartTime.ToShortDateString() + " " + c_list_elToBoot[iTB].element.BootStartTime.ToShortTimeString() + ", ";
                            sbuild += c_list_elToBoot[iTB].element.BootEndTime.ToShortDateString() + " " + c_list_elToBoot[iTB].element.BootEndTime.ToShortTimeString() + ", ";
                            sbuild += c_list_elToBoot[iTB].element.OSLoaderDuration.ToString() + ", ";
                            sbuild += c_list_elToBoot[iTB].element.MainPathBootTime.ToString() + ", ";
                            sbuild += c_list_elToBoot[iTB].element.BootPostBootTime.ToString() + ", ";
                            iTB++;
                            elNoComma = true;
                        }
                        else
                        {
                            // Five placeholders stand in for the boot start, end and three phase
                            // columns.
                            sbuild += " , ";
                            sbuild += " , ";
                            sbuild += " , ";
                            sbuild += " , ";
                            sbuild += " , ";
                        }
                    }
                    else
                    {
                        sbuild += " , ";
                        sbuild += " , ";
                        sbuild += " , ";
                        sbuild += " , ";
                        sbuild += " , ";
                    }
                    // The ReadyBoost block ends the row, so its last value has no trailing comma.
                    if (iRB < c_list_elRB.Count)
                    {
                        if (c_list_elRB[iRB].element.Correleation == corr)
                        {
                            sbuild += c_list_elRB[iRB].element.EventTime.ToShortDateString() + " " + c_list_elRB[iRB].element.EventTime.ToShortTimeString() + ", ";
                            sbuild += c_list_elRB[iRB].element.RB_IoReadBytes.ToString() + ", ";
                            sbuild += c_list_elRB[iRB].element.RB_PrefetchBytes.ToString() + ", ";
                            sbuild += c_list_elRB[iRB].element.RB_CacheHitBytes.ToString();
                            iRB++;
                            elNoComma = true;
                        }
                        else
                        {
                            // Placeholders for the four ReadyBoost columns, again without a
                            // trailing comma.
                            sbuild += ", ";
                            sbuild += ", ";
                            sbuild += ", ";
                            sbuild += " ";
                        }
                    }
                    else
                    {
                        sbuild += ", ";
                        sbuild += ", ";
                        sbuild += ", ";
                        sbuild += " ";
                    }
                    sbuild += "\n";
                    if (elNoComma)
                        sw.Write(sbuild);
                    else
                        corr++;
                }
            }
        }

        /// <summary>
        /// Recomputes the grid and canvas sizes from the window size and redraws, because bar
        /// positions are derived from each canvas's ActualWidth and ActualHeight when drawn.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double bitHeight = ActualHeight;
            double bitWidth = ActualWidth;
            double Basetop = 50;
            double Baseright = 0;
            double Baseleft = 165;
            double Basebottom = 46;
            double Baseminbottom = 0;
            // The height below a 50 px top band is split into six equal rows; e.g. an 800 px
            // window gives (800 − 50) / 6 = 125 per row.
            double newHeight = (bitHeight - Basetop - Baseright) / 6;
            double newCanWidth = bitWidth - Baseleft - Basebottom - Baseminbottom;
            // Chart height is the row height minus 28.3 for the row's other content, with a 10 px
            // floor; 125 becomes 96.7.
            double newGrphHeight = (bitHeight - Basetop - Baseright) / 6 - 28.3;
            if (newGrphHeight <= 0)
                newGrphHeight = 10;
            // Chart width leaves 165 + 46 px of fixed columns and another 25 px; a 1000 px window
            // gives 764.
            double newGrphWidth = bitWidth - Baseleft - Basebottom - Baseminbottom - 25;


            // Every cell in the six-row grid gets the same height.
            Cell00.Height = newHeight;
            Cell01.Height = newHeight;
            Cell02.Height = newHeight;
            Cell10.Height = newHeight;
            Cell11.Height = newHeight;
            Cell12.Height = newHeight;
            Cell20.Height = newHeight;
            Cell21.Height = newHeight;
            Cell22.Height = newHeight;
            Cell30.Height = newHeight;
            Cell31.Height = newHeight;
            Cell32.Height = newHeight;
            Cell40.Height = newHeight;
            Cell41.Height = newHeight;
            Cell42.Height = newHeight;
            Cell50.Height = newHeight;
            Cell51.Height = newHeight;
            Cell52.Height = newHeight;

            // Only the middle column of each row stretches with the window.
            Cell01.Width = newCanWidth;
            Cell11.Width = newCanWidth;
            Cell21.Width = newCanWidth;
            Cell31.Width = newCanWidth;
            Cell41.Width = newCanWidth;
            Cell51.Width = newCanWidth;
            Cell61.Width = newCanWidth;

            RBTimeCanvas.Height = newGrphHeight;
            PFTimeCanvas.Height = newGrphHeight;
            BootTimeCanvas.Height = newGrphHeight;
            ShutdownTimeCanvas.Height = newGrphHeight;
            ResumeTimeCanvas.Height = newGrphHeight;
            ToStHiberTimeCanvas.Height = newGrphHeight;

            RBTimeCanvas.Width = newGrphWidth;
            PFTimeCanvas.Width = newGrphWidth;
            BootTimeCanvas.Width = newGrphWidth;
            ShutdownTimeCanvas.Width = newGrphWidth;
            ToStHiberTimeCanvas.Width = newGrphWidth;
            ResumeTimeCanvas.Width = newGrphWidth;
            DefragTimeCanvas.Width = newGrphWidth;

            // Redraws only after a successful run; before that the lists are empty and there is
            // nothing to scale.
            if (c_CorrCount != 0)
                GenerateDisplays();
        }
    }
}
