/*
 * Holds integer X and Y coordinates; the parameterless constructor sets both to 0.
 */
namespace Dorvero.Core.Config.Library
{
 public class Point
 {
  public int X;
  public int Y;

  public Point()
  : this(0, 0)
  {
  }

  public Point(int x, int y)
  {
   X = x;
   Y = y;
  }
 }
}
