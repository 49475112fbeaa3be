/*
 * Keeps one shared static registry key and works on it through static methods. OpenSubKey or
 * CreateSubKey picks LocalMachine or CurrentUser from RootKeys, opens or creates the path, and on
 * success stores the key as the current one. SetValue, GetData, GetSubKeyNames and CloseSubKey
 * then all act on that stored key, so one of the two open methods must succeed first. Callers
 * share this state: each successful open replaces the key for everyone.
 */
using System;
using Microsoft.Win32;

namespace CoverListView
{
    class RegistryScanWrapper
    {
        /// <summary>
        /// Returns true only when the key exists and was opened. The one-argument overload opens it
        /// read-only, so writes need CreateSubKey. An unknown root, a missing key or one of the
        /// four caught exceptions leaves the current key unchanged.
        /// </summary>
        public static bool OpenSubKey(RootKeys root, string keyPath)  
        {
            RegistryKey rootKey; 
            RegistryKey key = null; 
            switch(root) 
            { 
                case RootKeys.HLM: 
                    rootKey = Registry.LocalMachine; 
                    break; 

                case RootKeys.HCU: 
                    rootKey = Registry.CurrentUser; 
                    break; 

                default: 
                    return false; 
            } 
 
            try 
            { 
                key = rootKey.OpenSubKey(keyPath); 

                //key not exist 
                if(key == null) 
                    return false; 
 
                m_currentRegistryKey = key; 
                return true; 
            } 
            catch(System.ArgumentNullException) 
            { 
            } 
            catch(System.ArgumentException) 
            { 
            } 
            catch(System.ObjectDisposedException) 
            { 
            } 
            catch(System.Security.SecurityException) 
            { 
            }  
 
            // Reached only after a caught exception, when key is still null, so this returns
            // false.
            return( null != key ); 
        }

        /// <summary>
        /// Opens the key for writing, creating it and any missing parents if absent.
        /// </summary>
        public static bool CreateSubKey(RootKeys root, string subkeypath) 
        { 
            RegistryKey key = null; 
            RegistryKey rootKey; 
 
            // Set root 
            switch(root) 
            { 
                case RootKeys.HLM: 
                    rootKey = Registry.LocalMachine; 
                    break; 
         
                case RootKeys.HCU: 
                    rootKey = Registry.CurrentUser; 
                    break; 
         
                default: 
                    return false; 
            }  

            try 
            { 
                // Create 
                key = rootKey.CreateSubKey(subkeypath); 
            } 
            catch(System.ArgumentNullException) 
            { 
            } 
            catch(System.ArgumentException) 
            { 
            } 
            catch(System.ObjectDisposedException) 
            { 
            } 
            catch(System.Security.SecurityException) 
            { 
            } 
 
            // Try success 
            if(key != null) 
            { 
                m_currentRegistryKey = key;         // Record current key 
                return true; 
            } 
            // Try fail 
            else 
                return false; 
        }


        /// <summary>
        /// Any of the four listed exceptions is swallowed, so a failed write gives the caller no
        /// signal.
        /// </summary>
        public static void SetValue(string name, object value, RegistryValueKind valuekind) 
        { 
            try 
            { 
                m_currentRegistryKey.SetValue(name, value, valuekind);
            }  
            catch(System.ArgumentNullException) 
            { 
            }  
            catch(System.ArgumentException) 
            { 
            } 
            catch(System.ObjectDisposedException) 
            { 
            } 
            catch(System.Security.SecurityException) 
            { 
            } 
        }

        /// <summary>
        /// The field still refers to the closed key afterwards; open or create again before further
        /// use.
        /// </summary>
        public static void CloseSubKey()
        {
            m_currentRegistryKey.Close();
        }

        public static string[] GetSubKeyNames()
        {
            return m_currentRegistryKey.GetSubKeyNames();
        }

        /// <summary>
        /// Returns defaultValue when the name is not present in the current key.
        /// </summary>
        public static object GetData(string name, string defaultValue)
        { 
            return m_currentRegistryKey.GetValue(name, defaultValue); 
        }

        static Microsoft.Win32.RegistryKey m_currentRegistryKey;
    }

    /// <summary>
    /// The switches map HLM to LocalMachine and HCU to CurrentUser; any other value makes both open
    /// methods return false.
    /// </summary>
    enum RootKeys
    {
        HLM = 0,
        HCU = 1
    }
}
