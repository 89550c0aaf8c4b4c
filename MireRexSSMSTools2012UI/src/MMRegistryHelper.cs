/*
 * Keeps one writable registry key open for the object's lifetime and stores or fetches named
 * values in it. The constructor opens or creates the parent and add-in subkeys, then closes both
 * keys except the add-in one. setValue picks the registry value kind from the runtime type of the
 * data, and getValue returns the stored object for the kinds it handles.
 */
using System;
using Microsoft.Win32;

namespace MireRex_SSMS_Tools_2012_UI
{
    /// <summary>
    /// Reads and writes values in a per-add-in subkey under HKLM\SOFTWARE\MireRex, named after the
    /// UI passed to the constructor.
    /// </summary>
    public class MMRegistryHelper
    {
        /// <summary>
        /// This key is opened for writing as a field initializer, so it is already open when the
        /// constructor body runs and uses it.
        /// </summary>
        Microsoft.Win32.RegistryKey LocalMachineSoftware = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
        Microsoft.Win32.RegistryKey MireRex;
        Microsoft.Win32.RegistryKey currentApplication;

        /// <summary>
        /// The constructor first tries to open each key with write access and creates it only when
        /// the open returns null, so an existing subkey and its values are reused, not replaced.
        /// </summary>
        public MMRegistryHelper(string UIName)
        {
            MireRex = LocalMachineSoftware.OpenSubKey("MireRex", true); 
            if(MireRex == null)
            {
                MireRex = LocalMachineSoftware.CreateSubKey("MireRex");
            }
                        
            currentApplication = MireRex.OpenSubKey(UIName, true);
            if (currentApplication == null)
            {
                currentApplication = MireRex.CreateSubKey(UIName);
            }
            // Only the add-in subkey is used from here on.
            MireRex.Close();
            LocalMachineSoftware.Close();
        }

        public void setValue(string valueID, Object dataRegistry)
        {
            // Dispatches on the full type name, so a value of any other type, such as an int or
            // bool, matches no case and nothing is written.
            switch(dataRegistry.GetType().ToString())
            {
                case("System.String"):
                    currentApplication.SetValue(valueID, dataRegistry, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case ("System.String[]"):
                    currentApplication.SetValue(valueID, dataRegistry, Microsoft.Win32.RegistryValueKind.MultiString);
                    break;
                // The registry API's Binary kind expects a byte array, so a single Byte is stored
                // as an array of one.
                case("System.Byte"):
                    currentApplication.SetValue(valueID, new Byte[] { (Byte)dataRegistry }, Microsoft.Win32.RegistryValueKind.Binary);
                    break;
                case ("System.Byte[]"):
                    currentApplication.SetValue(valueID, dataRegistry, Microsoft.Win32.RegistryValueKind.Binary);
                    break;
            }
        }
      
        /// <summary>
        /// Returns null when the value is missing, because GetValueKind then throws and the catch
        /// absorbs it. It also returns null for ExpandString or any other kind not listed. Binary
        /// comes back as byte[], MultiString as string[] and String as string.
        /// </summary>
        public Object getValue(string valueID)
        {
            Object keyValue = null;
            try
            {
                switch (currentApplication.GetValueKind(valueID))
                {
                    case (RegistryValueKind.Binary):
                        keyValue = currentApplication.GetValue(valueID);
                        break;
                    case (RegistryValueKind.MultiString):
                        keyValue = currentApplication.GetValue(valueID);
                        break;
                    case (RegistryValueKind.String):
                        keyValue = currentApplication.GetValue(valueID);
                        break;
                    case (RegistryValueKind.ExpandString):
                        break;
                }
            }
            catch (System.Exception)
            {
            }
            return keyValue;
        }

     }
}
