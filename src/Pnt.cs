// Pnt: small geometry types. Point2D is a cell position (x, y).

public static class Pnt
{
	public class Point2D
	{
		public int x;
		public int y;

		public Point2D(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
