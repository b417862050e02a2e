using System.Windows;

namespace excelapp
{
    public partial class App : Application
    {
    }
}
