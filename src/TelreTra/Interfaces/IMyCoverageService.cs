/*
 * Answers coverage questions by map type id and lists the map type ids found at a WGS84 point,
 * alongside an awaitable InitAsync and a Reset.
 */
using OMN3.Map;
using OMN3.macOS.Map;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelreTra.Interfaces
{
    public interface IMyCoverageService
    {
        Task InitAsync();

        bool HasFullCoverage(int mapTypeId);

        List<int> MapTypeIdsAtLocation(wgs84Pt wgps84);

        /// <summary>
        /// Coverage
        /// </summary>
        Coverage Coverage(int mapTypeId);

        void Reset();
    }
}
