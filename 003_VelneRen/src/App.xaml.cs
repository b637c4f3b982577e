using System.Windows;
namespace VelneRen
{
    public partial class App : Application
    {
    }
}
