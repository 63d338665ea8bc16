/*
 * Pairs a destination point with a source point in two public fields.
 */
using System.Drawing;

namespace PrisaVel
{
   public struct CopyPoint
   {
      public Point ToPoint;
      public Point FromPoint;
      public CopyPoint(Point To, Point From)
      {
         ToPoint = To; FromPoint = From;
      }
   }
}
