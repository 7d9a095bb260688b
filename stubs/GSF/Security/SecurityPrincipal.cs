// Stand-in for GSF.Security's security principal: the user that the sign-in gave the request,
// with that user's roles.
using System;
using System.Linq;
using System.Security.Principal;

namespace GSF.Security
{
    public class SecurityPrincipal : IPrincipal
    {
        private readonly string[] m_roles;

        public SecurityPrincipal(IIdentity identity, params string[] roles)
        {
            Identity = identity;
            m_roles = roles;
        }

        public IIdentity Identity { get; }

        /// <summary>
        /// True when the user holds any role of a comma-separated list, e.g. "Administrator, Engineer".
        /// </summary>
        public bool IsInRole(string role) =>
            role.Split(',').Select(name => name.Trim()).Any(name => m_roles.Contains(name, StringComparer.OrdinalIgnoreCase));
    }
}
