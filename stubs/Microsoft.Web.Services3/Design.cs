// Stand-in for the policy classes of WSE 3.0's Microsoft.Web.Services3.Design namespace, which no
// package registry serves; only the members that the site calls.
using System.Collections.Generic;

namespace Microsoft.Web.Services3.Design
{
    public class PolicyAssertion
    {
    }

    public class Policy
    {
        private readonly List<PolicyAssertion> assertions;

        public Policy(PolicyAssertion[] assertions)
        {
            this.assertions = new List<PolicyAssertion>(assertions);
        }

        public IList<PolicyAssertion> Assertions { get { return assertions; } }
    }

    public class UsernameTokenProvider
    {
        public UsernameTokenProvider(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }
    }

    public class UsernameOverTransportAssertion : PolicyAssertion
    {
        public UsernameTokenProvider UsernameTokenProvider { get; set; }
        public string ServiceActor { get; set; }
    }
}
