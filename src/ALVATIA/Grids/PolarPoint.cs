/*
 * Keeps one point in both Cartesian (x, y) and polar (Angle, Radius) form, recomputing the other
 * form whenever one changes; Angle comes from Math.Atan2 and so starts in radians between -π and
 * π. The static Rotate turns an integer drawing point about a centre by a number of degrees.
 */
using System;

namespace ALVATIA.Grids
{
    public class PolarPoint
    {
        private double x;
        private double y;

        public PolarPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
            // For (0, 1) this gives Angle π/2 and Radius 1; the origin gives Angle 0 and Radius 0.
            Angle = Math.Atan2(y, x);
            Radius = Math.Sqrt(this.x * this.x + this.y * this.y);
        }

        public PolarPoint(double x, double y)
        {
            this.x = x;
            this.y = y;
            Angle = Math.Atan2(y, x);
            Radius = Math.Sqrt(x * x + y * y);
        }

        public PolarPoint(double par1, double par2, PointRepresentation pr)
        {

            if (pr == PointRepresentation.Polar)
            {
                this.Angle = par1;
                this.Radius = par2;
                // With Angle π and Radius 2 this gives x -2 and y about 0, within floating-point
                // error.
                this.x = (Math.Cos(par1) * par2);
                this.y = (Math.Sin(par1) * par2);
            }
            else
            {
                this.x = par1;
                this.y = par2;
                Angle = Math.Atan2(par2, par1);
                Radius = Math.Sqrt(par1 * par1 + par2 * par2);
            }
        }

        public double X { get { return x; } }

        public double Y { get { return y; } }

        public double Radius { get; private set; }

        public double Angle { get; private set; }

        public void Move(double dx, double dy)
        {
            x += dx;
            y += dy;
            Angle = Math.Atan2(y, x);
            Radius = Math.Sqrt(x * x + y * y);
        }

        public void Rotate(double angle)
        {
            // Angle is added to without wrapping, so repeated turns can take it outside -π..π
            // while x and y stay correct; Move brings it back into range through Atan2.
            Angle += angle;
            x = Math.Cos(Angle) * Radius;
            y = Math.Sin(Angle) * Radius;
        }

        public static void Rotate(double degrees, System.Drawing.Point P1, System.Drawing.Point P2, out System.Drawing.Point P3)
        {
            // Conversion to radians
            double rangle = ((degrees * 2) * Math.PI) / 360;

            // Calculate angle position of Target from reference cr/sr
            double thetaTarget = Math.Atan2(P1.Y - P2.Y, P1.X - P2.X);

            double distToTarget = Math.Sqrt(Math.Pow(P1.Y - P2.Y, 2) + Math.Pow(P1.X - P2.X, 2));

            // Example: P1 (10, 0) turned about P2 (0, 0) by 90 degrees gives theta 0 and distance
            // 10, so P3 is (0, 10) after rounding; Math.Round without a mode rounds halves to the
            // nearest even integer.
            double x = Math.Round(P2.X + (distToTarget * Math.Cos(thetaTarget + rangle)), 0);
            double y = Math.Round(P2.Y + (distToTarget * Math.Sin(thetaTarget + rangle)), 0);

            P3 = new System.Drawing.Point() { X = Convert.ToInt32(x)
                                , Y = Convert.ToInt32(y) };
        }

        public enum PointRepresentation
        {
            Polar,
            Rectangular
        }
    }

}
