/*
 * Holds a rectangle value type and a Slot class that names a tile store by GridId, records its
 * size and SlotStatus, and prints as its GridId.
 */
using TelreTra.Map.Slots;

namespace TelreTra.Map
{
    struct Rect
    {
        double left;
        double right;
        double top;
        double bottom;
        public double Left {
            set {
            }
        }
        public double Right {
            set {
            }
        }
        public double Top {
            set {
            }
        }
        public double Bottom {
            set {
            }
        }
        /// <summary>
        /// Chaining to this() zeroes all four fields before the body runs.
        /// </summary>
        public Rect(double l, double r, double t, double b) : this() {
        }
    }

    public class Slot
    {
        long size;
        long sizeOnDisk;
        bool download;
        /// <summary>
        /// Reads and writes the size field directly with no range check, so a negative value is
        /// kept as given.
        /// </summary>
        public long Size {
            get => size;
            set {
                size = value;
            }
        }
        public long SizeOnDisk {
            set {
            }
        }
        public bool Download {
            set {
            }
        }
        /// <summary>
        /// The name of the tile store, a quadkey, without its extension.
        /// </summary>
        public string GridId { get; set; }
        public SlotStatus SlotStatus { get; set; }
        public Slot() {
        }
        /// <summary>
        /// Returns null until GridId is set.
        /// </summary>
        public override string ToString() => GridId;
    }

}
