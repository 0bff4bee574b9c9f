/*
 * Nests approval roles as named groups, each holding code and name pairs; a group's children
 * arrive through a private field and are read through Children.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALRITIA.Connection
{
    public class ApprovalRoleCollection
    {

        public List<ApprovalRoleList> RoleLists { get; set; }
    }

    public class ApprovalRoleList
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        public List<ApprovalRole> Children
        {
            get
            {
                // A field that has been set to null is replaced with an empty list before it is
                // returned, so Children is never null.
                _chidren = _chidren ?? new List<ApprovalRole>();
                return _chidren;
            }
        }

        [JsonProperty("children")]
        private List<ApprovalRole> _chidren = new List<ApprovalRole>();
    }

    public class ApprovalRole
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
