/*
 * Runs the Dynamic_Clock_Switch program against a fake WMI repository and checks what it writes to
 * the registry: each case writes one MSFT_PhysicalDisk class file, invokes the program's entry
 * point, and expects "checked" to be 1 and "SSDHDD" to match the case.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace chkenv.Tests
{
    public class ProgramTests
    {
        private const string KeyPath = @"SOFTWARE\CALTETIX\CheckStorageCapacity";

        [Theory]
        [InlineData("DeviceID=0;Model=HDD;MediaType=3;SpindleSpeed=7200\n\nDeviceID=1;Model=SSD;MediaType=4;SpindleSpeed=0\n", 1)]
        [InlineData("DeviceID=0;Model=HDD;MediaType=3;SpindleSpeed=fast\nDeviceID=1;MediaType=0\nModel=X;MediaType=SSD\nMediaType=3\n", 0)]
        public void MainRecordsWhetherAnyDiskIsAnSsd(string disks, int ssd)
        {
            // A random folder keeps each case's repository separate.
            var repository = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var storage = Path.Combine(repository, "root", "microsoft", "windows", "storage");
            Directory.CreateDirectory(storage);
            File.WriteAllText(Path.Combine(storage, "MSFT_PhysicalDisk"), disks);
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", repository);
            // Passing false means a missing key is not an error; clearing it makes the asserted
            // values come from this run.
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath, false);
            try
            {
                // The entry point is static, so the target is null, and it receives an empty
                // argument array.
                Assembly.Load("Dynamic_Clock_Switch").EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                // The repository is removed even when the program throws, but the registry key is
                // left in place.
                Directory.Delete(repository, true);
            }
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                Assert.Equal(1, key.GetValue("checked"));
                Assert.Equal(ssd, key.GetValue("SSDHDD"));
            }
        }
    }
}
