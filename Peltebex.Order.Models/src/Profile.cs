/*
 * Customer profile: ProfileBase carries only the id, and Profile adds given name, family name and
 * email.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class ProfileBase
    {
        /// <summary>
        /// EmitDefaultValue false leaves ProfileId out when it is null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ProfileId { get; set; }
    }

    [Serializable]
    [DataContract]
    public class Profile : ProfileBase
    {
        [DataMember]
        public string GivenName { get; set; }

        [DataMember]
        public string FamilyName { get; set; }

        [DataMember]
        public string Email { get; set; }
    }
}
