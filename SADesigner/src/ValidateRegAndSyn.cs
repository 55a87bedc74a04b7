/*
 * Checks that the per-user settings key holds a non-blank install-home value. Failing that, it
 * copies the value from the machine-wide key into the per-user key. ValidRegistryCheck opens both
 * keys, tests the user key first and then the machine key through PerformRegistryCheck. The
 * outcome is stored in RegCheck, and the name of any value found blank is kept in
 * KEYNAMEVALMISSING.
 */
using System;
using Microsoft.Win32;

namespace SADesigner
{
    #region ValidateRegAndSyn


    public class ValidateRegAndSyn
    {
        private RegistryCheckStatus _RegStatus;
        public RegistryCheckStatus RegCheck
        {
            get { return _RegStatus; }
        }
        private string _strKeyNameValueMissing;
        public string KEYNAMEVALMISSING
        {
            get { return _strKeyNameValueMissing; }
            set { _strKeyNameValueMissing = value; }
        }


        /// <summary>
        /// Writes KeyValue under KeyName in the user key, using the value kind the machine key
        /// stores for that name. Nothing is written if either key is null. Any exception is
        /// swallowed, for example when the name is absent from the machine key or the user key
        /// cannot be written.
        /// </summary>
        public void SetValue(RegistryKey CurrentUser, RegistryKey LocalMachineKey, string KeyName, string KeyValue)
        {
            try
            {
                if (LocalMachineKey != null)
                {
                    if (CurrentUser != null)
                    {
                        RegistryValueKind valueKind = LocalMachineKey.GetValueKind(KeyName);
                        CurrentUser.SetValue(KeyName, KeyValue, valueKind);
                    }
                }
            }
            catch (Exception)
            {
            }            
        }
        

       
        /// <summary>
        /// Returns the value's string form, or null when the key itself is null.
        /// </summary>
        public string GetValue(RegistryKey MachineKey, string KeyName)
        {
            string keyvalue = null;
            if (MachineKey != null)
            {
                keyvalue = MachineKey.GetValue(KeyName).ToString();
            }
            return keyvalue;
        }

        private void CopyRegistryToUserFromLocal(RegistryKey LocalMachine, RegistryKey CurrUser)
        {
            // When the user key did not exist, it is created, closed and reopened with read-write
            // access so that SetValue can write into it.
            if (CurrUser == null)
                         
            {
                CurrUser = Registry.CurrentUser.CreateSubKey("Software\\Elvator\\SAProcessIntegrator");
                CurrUser.Close();
          
                if (CurrUser != null)
                {
                    CurrUser = Registry.CurrentUser.OpenSubKey("Software\\Elvator\\SAProcessIntegrator", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
            }

            string keyvalue = GetValue(LocalMachine, "PROCESSINTEGRATOR_HOME");
            SetValue(CurrUser, LocalMachine, "PROCESSINTEGRATOR_HOME", keyvalue);
            if (LocalMachine != null)
            {
                LocalMachine.Close();
            }

            if (CurrUser != null)
            {
                CurrUser.Close();
            }
        }
        public void ValidRegistryCheck()
        {
            RegistryKey LocalMachineKey =  Registry.LocalMachine.OpenSubKey("Software\\Elvator\\SAProcessIntegrator");
            RegistryKey CurrentUser =  Registry.CurrentUser.OpenSubKey("Software\\Elvator\\SAProcessIntegrator", RegistryKeyPermissionCheck.ReadWriteSubTree);

            // The user key takes precedence: SUCCESS is set only when it already holds a non-blank
            // value. If instead the machine key passes, the value is copied, and RegCheck is left
            // unchanged.
            if (PerformRegistryCheck(CurrentUser) == false)
            {
                if (PerformRegistryCheck(LocalMachineKey) == true)
                {
                    CopyRegistryToUserFromLocal(LocalMachineKey, CurrentUser);
                }
                else
                {
                    // FAILURE is set when the machine key is missing or when either check recorded
                    // a blank value. If the machine key exists but has no such value at all,
                    // RegCheck keeps whatever it held before.
                    if (LocalMachineKey == null)
                    {
                        _RegStatus = RegistryCheckStatus.FAILURE;
                    }

                    if (_strKeyNameValueMissing == "PROCESSINTEGRATOR_HOME")
                    {
                        _RegStatus = RegistryCheckStatus.FAILURE;
                    }
                }
            }
            else
            {
                _RegStatus = RegistryCheckStatus.SUCCESS;
            }

            // The copy has closed both keys already; closing a closed key does nothing.
            if (LocalMachineKey != null)
            {
                LocalMachineKey.Close();
            }
            if (CurrentUser != null)
            {
                CurrentUser.Close();
            }
        }

        private bool PerformRegistryCheck(RegistryKey RegKey)
        {
            int k = 0;
          
            if (RegKey == null)
            {
                return false;
            }
            // Counts the value names exactly equal to the install-home name. A key holds at most
            // one value per name, so k ends as 0 or 1.
            string[] valNames = RegKey.GetValueNames();
            foreach (string st in valNames)
            {
                switch (st)
                {
                    case "PROCESSINTEGRATOR_HOME":
                        k++;
                        break;
                }
            }
            if(k == 1)
            {  
                // Because of the trim, a value made only of spaces counts as blank. For example, "
                // " becomes empty, the name is recorded and the method returns false.
                string stPath = RegKey.GetValue("PROCESSINTEGRATOR_HOME", string.Empty, RegistryValueOptions.None).ToString();
                stPath = stPath.Trim();
                if ((null == stPath) || (stPath.Length == 0))
                {
                    _strKeyNameValueMissing = "PROCESSINTEGRATOR_HOME";
                    return false;
                }
                return true;
            }
            return false;
        }
    
    
    }

    #endregion
}
