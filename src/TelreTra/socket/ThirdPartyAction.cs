using System.Collections.Generic;

namespace TelreTra.socket
{
    /// <summary>
    /// The point files received from third parties.
    /// </summary>
    public static class ThirdPartyAction
    {
        public static List<ForwardData> ForwardDataPoints1 { get; set; } = new List<ForwardData>();
    }
}
