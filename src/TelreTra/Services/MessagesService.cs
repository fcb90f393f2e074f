/*
 * Holds a static instance field and a read-only string map, and exposes a virtual Load for
 * subclasses to override.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TelreTra.Interfaces;

namespace TelreTra.Services
{
    public class MessagesService
    {
        private static MessagesService _instance;
        private readonly Dictionary<string, string> _stringResource;

        public virtual void Load()
        {

        }
    }
}
