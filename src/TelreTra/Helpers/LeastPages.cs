using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using ALVATIA.Grids;

using Xamarin.Forms;

using TelreTra.Grids;
using TelreTra.OGrids;

namespace TelreTra.Helpers
{
    static class LeastPages // due to finding the least pages for a set of maps on one bag coverage
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void add_line_to_BBList(ref List<OPointRect> aBBList, ref Int32 aCurrentBB, Xamarin.Forms.Size aMaxBBSize, OPoint aPointInside, OPoint aPointOutside)
        {
			// A new box starts when there is no current box yet (index -1) or when the current box
			// has grown past the page size. A box can only overrun the limit through growth on an
			// earlier call, so an overrun is caught one line late.
			if (aCurrentBB == -1 || (aBBList[aCurrentBB].Width > aMaxBBSize.Width || aBBList[aCurrentBB].Height > aMaxBBSize.Height))
			{
				// need another Bounding box to accommodate this line
				OPointRect lRect = new OPointRect();

                // TR always takes the larger x and BL the smaller, so Width stays non-negative
                // whichever way the line runs.
                if (aPointOutside.X > aPointInside.X)
                {
					lRect.Right = aPointOutside.X;
					lRect.Left = aPointInside.X;
				}
                else
                {
					lRect.Right = aPointInside.X;
					lRect.Left = aPointOutside.X;
                }

                // For y the order is reversed: TR takes the smaller y and BL the larger, so y
                // grows downward here.
                if (aPointOutside.Y < aPointInside.Y)
                {
					lRect.Top = aPointOutside.Y;
					lRect.Bottom = aPointInside.Y;
				}
				else
				{
					lRect.Top = aPointInside.Y;
					lRect.Bottom = aPointOutside.Y;
				}

                // The new box is appended and becomes current, keeping aCurrentBB equal to the
                // last index of aBBList.
                aBBList.Add(lRect);
                aCurrentBB++;
			}
            else
            { // reorient the current box to include the point
                // Only the outside point is added, so the inside point must already lie within the
                // current box. The box only ever grows in one direction per axis on each call.
                var lBB = aBBList[aCurrentBB];
                if (aPointOutside.X > lBB.TR.X)
                    lBB.Right = aPointOutside.X;
                else if (aPointOutside.X < lBB.BL.X)
                    lBB.Left = aPointOutside.X;

                if (aPointOutside.Y < lBB.TR.Y)
                    lBB.Top = aPointOutside.Y;
                else if (aPointOutside.Y > lBB.BL.Y)
                    lBB.Bottom = aPointOutside.Y;
                aBBList[aCurrentBB] = lBB;
            }

            return;
        }

        /// <summary>
        /// aLengthAlong is written only when aPointInside lies in aBB. Otherwise the caller's value
        /// is left unchanged, so the caller must set it first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void find_intersection(OPointRect aBB, OPoint aPointInside, OPoint aPointOutside, ref Double aLengthAlong)
        {
            // check if the aPointInside is inside the MapTile
            if (aBB.Contains(aPointInside.X, aPointInside.Y))
            {
                // If the outside x lies strictly between the side edges, the line leaves through
                // the top or bottom. The length is then just the y difference, signed so that it
                // comes out positive in either case.
                if (aPointOutside.X < aBB.TR.X && aPointOutside.X > aBB.BL.X) // along the top or botton
                {
                    if (aPointOutside.Y > aBB.TR.Y) // along the top
                        aLengthAlong = aPointOutside.Y - aPointInside.Y;
                    else // along the bottom
                        aLengthAlong = -1.0 * (aPointOutside.Y - aPointInside.Y);
                }
                else // along the Sides
                { // will need to determine if going out of top, bottom or side

                    Double lx;
                    // lx is the x of the edge the outside point lies past. For example, with
                    // TR.X = 100 and an outside x of 130, lx = 100.
                    if (aPointOutside.X > aBB.TR.X) // along the right side
                        lx = aBB.TR.X;
                    else // along the left side
                        lx = aBB.BL.X;

                    // lx is the point where the line crosses the left or right maptile edge.
                    // The line reaches it a fraction (x1-lx)/(x1-x2) of the way along, so the
                    // length along the Line is ((x1-lx)/(x1-x2))* SQRT(((y1-y2)^2+(x1-x2)^2)
                    Double lLengthAlong = ((aPointInside.X - lx) /
                        (aPointInside.X - aPointOutside.X)) *
                        Math.Sqrt(Math.Pow(aPointInside.Y - aPointOutside.Y, 2) + Math.Pow(aPointInside.X - aPointOutside.X, 2));

                    // Half the diagonal is the cut-off. For a 300 by 400 box the diagonal is 500,
                    // so only lengths under 250 are kept.
                    Double lMapHyp = Math.Sqrt(Math.Pow(aBB.Width, 2) + Math.Pow(aBB.Height, 2)); // hypotenuse of tile

                    // if the length along is greater then the hypotenuse then its crossed the left or right sides
                    // and therefore this part of the polygon can be ignored
                    if (Math.Abs(lLengthAlong) < (lMapHyp / 2.0))
                    {
                        // If the length is not under half the diagonal, aLengthAlong is left
                        // untouched.
                        if (aPointOutside.Y > aBB.TR.Y) // along the top
                            aLengthAlong = aPointOutside.Y - aPointInside.Y;
                        else // along the bottom
                            aLengthAlong = -1.0 * (aPointOutside.Y - aPointInside.Y);
                    }
                }
            }

            // its outside or went around, so ignore it - we probably went around an entire tile if it went around
            return;
        }

        /// <summary>
        /// Whether the point lies in the box, edges included.
        /// </summary>
        private static bool Contains(this OPointRect aBB, float aX, float aY)
        {
            return aX >= aBB.BL.X && aX <= aBB.TR.X && aY >= aBB.TR.Y && aY <= aBB.BL.Y;
        }
	}
}
