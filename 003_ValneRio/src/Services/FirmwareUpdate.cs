/*
 * Describes an available firmware update: whether it is new, its version, its checksum and its
 * release notes.
 */
using System;

namespace ValneRio.Services
{
    public class FirmwareUpdate
    {
        public bool IsNew;
        public string Version;
        public string Checksum;
        public string ReleaseNotes;
    }
}
