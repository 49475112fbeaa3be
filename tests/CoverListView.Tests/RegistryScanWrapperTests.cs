/*
 * Writes a string value under a test key in HKCU through RegistryScanWrapper, then reopens the key
 * to read it back along with an absent value. It also checks that a missing subkey fails to open,
 * and always deletes the key tree.
 */
using Microsoft.Win32;
using Xunit;

namespace CoverListView.Tests
{
    /// <summary>
    /// ItemView keeps the sort column and direction under HKCU through RegistryScanWrapper and
    /// reads them back at start.
    /// </summary>
    public class RegistryScanWrapperTests
    {
        [Fact]
        public void AValueWrittenToAKeyIsReadBack()
        {
            string keyPath = "Software\\CoverListView.Tests";
            try
            {
                Assert.True(RegistryScanWrapper.CreateSubKey(RootKeys.HCU, keyPath));
                RegistryScanWrapper.SetValue("SortColumn", "Title", RegistryValueKind.String);
                // SetValue and GetData name no key, so they work on the key the wrapper has open.
                RegistryScanWrapper.CloseSubKey();

                Assert.True(RegistryScanWrapper.OpenSubKey(RootKeys.HCU, keyPath));
                Assert.Equal("Title", RegistryScanWrapper.GetData("SortColumn", "Album"));
                // An absent value gives back the default passed in.
                Assert.Equal("Ascending", RegistryScanWrapper.GetData("SortDirection", "Ascending"));
                RegistryScanWrapper.CloseSubKey();

                Assert.False(RegistryScanWrapper.OpenSubKey(RootKeys.HCU, keyPath + "\\Missing"));
            }
            finally
            {
                // With false, a key that is already gone raises no error.
                Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
            }
        }
    }
}
