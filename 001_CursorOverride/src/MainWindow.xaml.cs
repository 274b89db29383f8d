using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace CursorOverride
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", SetLastError = false)]
        public static extern bool AttachConsole(int processId);
  
        public void WriteToConsole(string message)
        {
            // -1 attaches to the parent process's console, so the window program can print to the
            // console that launched it.
            AttachConsole(-1);        // kernel call to attach to console 
            Console.WriteLine(message);
        }

        public MainWindow()
        {
            InitializeComponent();
            string[] args = Environment.GetCommandLineArgs();
            string pos = "";
            string fileName = "";

            System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
            // 20 ms gives about 50 position updates per second.
            myTimer.Interval = 20;


            // Element 0 is the program path, so 3 means exactly an image name and a position.
            if (args.Length != 3)
            {
                WriteToConsole("\nIncorrect Number of Arguments! Specify Command Arguments:\n\nVolumeOverride imageFileName position\n\nWhere position is either 'left' , 'middle', or 'right'");
                // Kill ends the process at once, so the rest of the constructor never runs with
                // bad arguments.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            else
            {
                fileName = args[1];
                pos = args[2];
                WriteToConsole(args[2]);
                switch (pos)
                {
                    case "left":
                        myTimer.Tick += new EventHandler(HandleTimerLeft);

                        break;
                    case "right":
                        myTimer.Tick += new EventHandler(HandleTimerRight);
                        break;
                    case "middle":
                        myTimer.Tick += new EventHandler(HandleTimerMiddle);
                        break;
                    // Centres on both axes, while "middle" centres only horizontally.
                    case "center":
                        myTimer.Tick += new EventHandler(HandleTimerCenter);
                        break;
                    default:
                        WriteToConsole("\nIncorrect position Argument! \n'Position' must be 'left' , 'middle', or 'right'");
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                        break;
                }

            }

            // The relative path is looked up under an "images" folder, e.g. "arrow.png" becomes
            // "images/arrow.png".
            BitmapImage src = new BitmapImage(new Uri(String.Format("images/{0}", fileName), UriKind.Relative));
 
            // A zero width is taken as an unreadable picture.
            if (src.Width == 0.0)
            {
                WriteToConsole("Invalid Image!");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            Width = src.Width;
            Height = src.Height;


            cursorImgHolder.Width = src.Width;
            cursorImgHolder.Height = src.Height;
            cursorImgHolder.Source = src;

            myTimer.Start();
            Left = 0;
            Top = 0;

            Deactivated += Window_Deactivated;
        }

        /// <summary>
        /// Whenever another window takes focus, the overlay puts itself back on top and takes focus
        /// again.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            Topmost = true;
            Activate();
        }

        void HandleTimerRight(Object source, System.EventArgs e)
        {

            Left = MouseOperations.GetCursorPosition().X;
            Top= MouseOperations.GetCursorPosition().Y;

        }


        void HandleTimerLeft(Object source, System.EventArgs e)
        {

            // Puts the right edge on the pointer, e.g. X 500 and Width 64 give Left 436.
            Left = MouseOperations.GetCursorPosition().X - Width;
            Top = MouseOperations.GetCursorPosition().Y;

        }

        void HandleTimerMiddle(Object source, System.EventArgs e)
        {

            Left = MouseOperations.GetCursorPosition().X - Width / 2;
            // One pixel below the pointer; e.g. X 500 and Width 64 give Left 468.
            Top = MouseOperations.GetCursorPosition().Y +1;

        }

        void HandleTimerCenter(Object source, System.EventArgs e)
        {

            Left = MouseOperations.GetCursorPosition().X - Width / 2;
            // E.g. a 64x32 image at pointer (500, 300) gets Left 468 and Top 284.
            Top = MouseOperations.GetCursorPosition().Y - Height / 2;

        }
    }
}
