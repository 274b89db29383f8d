using System.Windows;

namespace CursorOverride
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
 public partial class App : Application
    {
    }
}
