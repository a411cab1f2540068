/*
 * Builds a hardware fingerprint for the current Windows machine by reading CPU, system-product,
 * BIOS and disk identifiers through WMI and hashing them. Generate is the only entry point. It
 * calls GetDeviceInfo once per device class and joins the results between two fixed literals. It
 * returns the SHA-256 digest as uppercase hex. Repeated calls give the same value as long as the
 * WMI values and their enumeration order stay the same.
 */
using System;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace ExpressConverter
{
    /// <summary>
    /// Class to generate HWID finger print
    /// </summary>
    internal class FingerprintGenerator
    {
        /// <summary>
        /// Device types
        /// </summary>
        private enum DeviceType
        {
            MOTHERBOARD = 0,
            CPU = 1,
            BIOS = 2,
            HARDDRIVE = 3
        }

        /// <summary>
        /// Gets device info string by UUID (CPU, MOTHERBOARD, BIOS, HARDDRIVE)
        /// </summary>
        /// <param name="type">Device type</param>
        /// <returns>Device info string</returns>
        private static string GetDeviceInfo(DeviceType type)
        {
            string parameter = null!, classChoice = null!;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher();

            // Each device type maps to one WMI class and the single property read from it. The
            // default branch returns an empty string without querying.
            switch (type)
            {
                case DeviceType.MOTHERBOARD:
                    classChoice = "SELECT UUID FROM Win32_ComputerSystemProduct";
                    parameter = "UUID";
                    break;
                case DeviceType.CPU:
                    classChoice = "SELECT ProcessorId FROM Win32_Processor";
                    parameter = "ProcessorId";
                    break;
                case DeviceType.BIOS:
                    classChoice = "SELECT SerialNumber FROM Win32_BIOS";
                    parameter = "SerialNumber";
                    break;
                case DeviceType.HARDDRIVE:
                    classChoice = "SELECT SerialNumber FROM Win32_DiskDrive";
                    parameter = "SerialNumber";
                    break;
                default:
                    return "";
            }

            searcher.Query = new ObjectQuery(classChoice);
            ManagementObjectCollection objectCollection = searcher.Get();
            string strSerialNumber = string.Empty;

            // Each instance adds its value plus two spaces and CRLF, so several CPUs or disks give
            // several lines in WMI order. No instances give an empty string.
            foreach (ManagementObject currentObject in objectCollection.Cast<ManagementObject>())
            {
                if (type == DeviceType.HARDDRIVE)
                {
                    // Disk serials are right-padded to 20 characters, so a serial "ABC" becomes
                    // "ABC" followed by 17 spaces.
                    strSerialNumber += currentObject[parameter].ToString()?.PadRight(20);
                }
                else
                {
                    strSerialNumber += currentObject[parameter].ToString();
                }
                strSerialNumber += "  \r\n";
            }

            return strSerialNumber;
        }

        /// <summary>
        /// Generates fingerprint
        /// </summary>
        /// <returns>Generated FingerPrint</returns>
        public static string Generate()
        {
            var finger_print = "A67B85444";
            finger_print += GetDeviceInfo(DeviceType.CPU);
            string mbmsg = GetDeviceInfo(DeviceType.MOTHERBOARD);
            // The system-product UUID is used unless it is empty or equals the compared all-F
            // string. In those cases the BIOS and disk serials are hashed in its place.
            if (mbmsg != string.Empty && mbmsg != "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF\r\n")
                finger_print += mbmsg;
            else
            {
                finger_print += GetDeviceInfo(DeviceType.BIOS);
                finger_print += GetDeviceInfo(DeviceType.HARDDRIVE);
            }
            finger_print += "45TL..FRE";
            // BitConverter puts dashes between bytes. Removing them leaves 64 uppercase hex
            // characters for the 32-byte hash.
            return BitConverter.ToString(SHA256.HashData(Encoding.UTF8.GetBytes(finger_print))).Replace("-", string.Empty);
        }
    }
}
