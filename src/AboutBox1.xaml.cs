/*
 * Opens an about window and, once its XAML controls exist, labels it with the running assembly's
 * version.
 */
using System.Reflection;
using System.Windows;

namespace WhatsMyBoot 
{
    /// <summary>
    /// Interaction logic for AboutBox1.xaml
    /// </summary>
    public partial class AboutBox1 : Window
    {
        public AboutBox1()
        {
            InitializeComponent();

            // Runs after InitializeComponent, which creates value_version.
            this.value_version.Content = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
