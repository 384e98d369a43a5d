/*
 * Runs code under another Windows account. The constructor logs that account on through LogonUser
 * and keeps a WindowsIdentity built from the logon token. Impersonate then switches the thread to
 * that identity, and Undo switches back. Each step wraps any failure in an exception with its own
 * message.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace CourseRegistration.Helpers
{
  /// <summary>
  /// The values follow the Win32 LOGON32_LOGON_* constants that LogonUser expects as its logon
  /// type.
  /// </summary>
  public enum LogonSessionType : uint
  {
    ProviderDefault = 0,
    Interactive = 2,
    Network = 3,
    Batch = 4,
    Service = 5,
    Unlock = 7,
    NetworkCleartext = 8,
    NewCredentials = 9
  }

  public class Impersonator
  {
    /// <summary>
    /// SetLastError lets Marshal.GetLastWin32Error report why a logon failed.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern bool LogonUser(
      String lpszUsername,
      String lpszDomain,
      String lpszPassword,
      LogonSessionType dwLogonType,
      LogonProvider dwLogonProvider,
      ref IntPtr phToken);

    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    public extern static bool CloseHandle(IntPtr handle);

    private WindowsIdentity impersonateIdentity;
    private WindowsImpersonationContext impersonatedUser;

    /// <summary>
    /// Passed to LogonUser as the provider; the constructor always uses Default.
    /// </summary>
    public enum LogonProvider : uint
    {
      Default = 0x00,
      WinNT35 = 0x01,
      WinNT40 = 0x02,
      WinNT50 = 0x03
    }

    /// <summary>
    /// The finally block closes a non-zero token whether or not building the identity succeeded.
    /// </summary>
    public Impersonator(string domain, string login, string password, LogonSessionType sessionType)
    {
      IntPtr logonToken = IntPtr.Zero;
      try
      {
        bool returnValue = LogonUser(login, domain, password, sessionType, LogonProvider.Default, ref logonToken);
        impersonateIdentity = new System.Security.Principal.WindowsIdentity(logonToken);
      }
      catch (Exception ex) { throw new Exception("Error while authenticating impersonated user.", ex); }
      finally { if (logonToken != System.IntPtr.Zero) CloseHandle(logonToken); }
    }

    /// <summary>
    /// Call only after construction succeeds, and call it before Undo.
    /// </summary>
    public void Impersonate()
    {
      try
      {
        impersonatedUser = impersonateIdentity.Impersonate();
      }
      catch (Exception ex) { throw new Exception("Error while switching to impersonated user context.", ex); }
    }

    /// <summary>
    /// Called without a prior Impersonate, the context is null and the wrapped exception is thrown.
    /// </summary>
    public void Undo()
    {
      try
      {
        impersonatedUser.Undo();
      }
      catch (Exception ex) { throw new Exception("Error while switching to original user context.", ex); }
    }
  }
}
