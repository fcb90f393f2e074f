/*
 * Static class in the OMN3.Utils namespace that declares no members.
 */
using OMN3.Services;
using TelreTra.Interfaces;
using TelreTra.Utils;
using System.Runtime.CompilerServices;

namespace OMN3.Utils
{
    public static class ResourceLoader
    {
    }
}
