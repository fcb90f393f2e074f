/*
 * Keeps a zoom value with a grid of long offsets and writes or reads both as raw binary: the zoom
 * as a four-byte float, then each offset as eight bytes, x outer and y inner, so a 3 by 2 grid
 * takes 52 bytes.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace TelreTra.Maps
{
    public class GBO
    {
        public long[,] offsets = null;
        public float zoom;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GBO(float zoom, int xMax, int yMax)
        {
            this.offsets = new long[xMax, yMax];
            this.zoom = zoom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GBO() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(BinaryWriter w)
        {
            w.Write(zoom);

            for (int x = 0; x < this.offsets.GetLength(0); x++)
                for (int y = 0; y < this.offsets.GetLength(1); y++)
                    w.Write(this.offsets[x, y]);
        }

        /// <summary>
        /// The stream records no grid size, so offsets must already have the dimensions used when
        /// saving; after the parameterless constructor it is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(BinaryReader r)
        {
            zoom = r.ReadSingle();
            for (int x = 0; x < this.offsets.GetLength(0); x++)
                for (int y = 0; y < this.offsets.GetLength(1); y++)
                    this.offsets[x, y] = r.ReadInt64();
        }
    }
}
