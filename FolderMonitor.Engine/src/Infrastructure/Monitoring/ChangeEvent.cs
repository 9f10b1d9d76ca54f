/*
 * Holds a processing flag and the local time the object was created.
 */
using System;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    internal class ChangeEvent
    {
        public bool IsProcessing;
        public DateTime EventTime = DateTime.Now;
    }
}
