using System;
using System.Security.AccessControl;
using System.Security.Permissions;
using Microsoft.Win32;

namespace Disable_smb2_cache
{
    class Program
    {
        static void Main(string[] args)
        {
                string RW_USERS = Environment.UserDomainName + "\\" + Environment.UserName;
                RegistrySecurity rs = new RegistrySecurity();
                rs.AddAccessRule(new RegistryAccessRule(RW_USERS, RegistryRights.SetValue | RegistryRights.CreateSubKey | RegistryRights.ReadPermissions | RegistryRights.ChangePermissions, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Deny));

            try { 
     
                //key Rdr
                RegistryKey rdr = Registry.LocalMachine.CreateSubKey(
                    @"System\CurrentControlSet\Services\LanmanWorkstation\Parameters",
                    RegistryKeyPermissionCheck.Default,
                    rs);


                rdr.SetValue("FileInfoCacheLifetime", 0);
                rdr.SetValue("FileNotFoundCacheLifetime", 0);
                rdr.SetValue("DirectoryCacheLifetime", 0);

                //key MRXSMB
                RegistryKey MRXSMB = Registry.LocalMachine.CreateSubKey(
                    @"System\CurrentControlSet\Services\MRXSmb\Parameters",
                    RegistryKeyPermissionCheck.Default,
                    rs);
                MRXSMB.SetValue("OplocksDisabled", 1);

                //key mxlsmb
                RegistryKey mxlsmb = Registry.LocalMachine.CreateSubKey(
                    @"System\CurrentControlSet\Services\LanmanWorkstation\Parameters",
                    RegistryKeyPermissionCheck.Default,
                    rs);


                mxlsmb.SetValue("EnableOplocks", 0);
                mxlsmb.SetValue("EnableOpLockForceClose", 1);
                mxlsmb.SetValue("UtilizeNTCaching", 0);

                RegistryKey Lmserver = Registry.LocalMachine.CreateSubKey(
                    @"System\CurrentControlSet\Services\Rdr\Parameters",
                    RegistryKeyPermissionCheck.Default,
                    rs);
                Lmserver.SetValue("UseWriteBehind", 0);

                RegistryKey Lmserver2 = Registry.LocalMachine.CreateSubKey(
                    @"System\CurrentControlSet\Services\LanmanServer\Parameters",
                    RegistryKeyPermissionCheck.Default,
                    rs);
                Lmserver2.SetValue("EnableOplocks", 0);

            }
            catch
            {
                Console.WriteLine("\n\nYou must run this application as administrator.\n\nRight Click and select 'Run as administrator'.");
                Console.ReadLine();
            }

        }
    }
}
