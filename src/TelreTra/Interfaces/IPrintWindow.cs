/*
 * Window contract that also reports its print boxes as pixel rectangles and whether it has been
 * instantiated.
 */
using ALVATIA.Grids;
using System.Collections.Generic;
using System.ComponentModel;

namespace TelreTra.Interfaces
{
   public interface IPrintWindow
   {
      void Show();

      void Close();

      void Refresh();

      void Window_Closing(object sender, CancelEventArgs e);

      List<PixelRect> PrintBoxes();

      bool Instantiated();
   }
}
