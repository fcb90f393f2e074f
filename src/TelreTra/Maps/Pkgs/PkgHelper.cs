using Newtonsoft.Json.Linq;
using OMN3.Map.Pkg;
using OMN3.Views;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using OMN3Cross;

namespace TelreTra.Maps.Pkgs
{
    public static class PkgHelper
    {
        /// <summary>
        /// Day-month-year with a four-digit year, so 5 March 2020 is "05-03-2020".
        /// </summary>
        public const string SourceDateFormat = "dd-MM-yyyy";
    }
}
