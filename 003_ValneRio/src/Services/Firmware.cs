/*
 * Holds a firmware file's name, version and content, all as strings.
 */
using System;

namespace ValneRio.Services
{
    public class Firmware
    {
        public string FileName;
        public string Version;
        public string Data;
    }
}
