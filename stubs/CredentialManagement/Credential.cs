// Stand-in for the CredentialManagement library (a wrapper over the Windows Credential Manager), which
// can't be had here. Credentials are kept in a store inside this process; only the members the code calls.
using System;
using System.Collections.Generic;
using System.Security;

namespace CredentialManagement
{
    public enum PersistanceType
    {
        Session = 1,
        LocalComputer = 2,
        Enterprise = 3
    }

    public class Credential : IDisposable
    {
        private static readonly Dictionary<string, Credential> Store = new Dictionary<string, Credential>(StringComparer.OrdinalIgnoreCase);

        public string Target { get; set; }
        public string Username { get; set; }
        public SecureString SecurePassword { get; set; }
        public PersistanceType PersistanceType { get; set; }

        public bool Save()
        {
            if (string.IsNullOrEmpty(Target)) throw new InvalidOperationException("Target must be set");
            lock (Store)
                Store[Target] = new Credential { Target = Target, Username = Username, SecurePassword = SecurePassword?.Copy(), PersistanceType = PersistanceType };
            return true;
        }

        public bool Load()
        {
            lock (Store)
            {
                if (Target == null || !Store.TryGetValue(Target, out var saved)) return false;
                Username = saved.Username;
                SecurePassword = saved.SecurePassword?.Copy();
                PersistanceType = saved.PersistanceType;
                return true;
            }
        }

        public bool Delete()
        {
            lock (Store)
                return Target != null && Store.Remove(Target);
        }

        public void Dispose() { }
    }
}
