/*
 * Gives the library an entry point that throws whenever it is started.
 */
namespace QuaraNo.Cms.RequestLogging;

public class Program
{
  public static void Main(string[] args)
  {
    throw new Exception("This assembly can't be started");
  }
}
